/*
 * Builds a procedural house from meshes loaded under Resources/House into static arrays shared by
 * all instances. Init draws from the global Random, so SetSeed and NextSeed set Random.seed first
 * and the same seed rebuilds the same house. It adds a base, then doors and windows on the sides
 * chosen by the bit flags in side (1 for +z, 2 for +x, 4 for -z, 8 for -x), then a random number
 * of floors with walls, balconies or window rows per side, and finally a roof. Every piece is
 * parented under the first piece created, root.
 */
using UnityEngine;

[System.Serializable]
public class HouseGenerator : MonoBehaviour {
 public GameObject block;
 public GameObject blockBase;
 public GameObject blockWall;
 public int seed;
 [System.NonSerialized]
 public static Mesh[] @base;
 [System.NonSerialized]
 public static Mesh[] floor;
 [System.NonSerialized]
 public static Mesh[] roof;
 [System.NonSerialized]
 public static Mesh[] balcony_short;
 [System.NonSerialized]
 public static Mesh[] balcony_long;
 [System.NonSerialized]
 public static Mesh[] chimney;
 [System.NonSerialized]
 public static Mesh[] door;
 [System.NonSerialized]
 public static Mesh[] window;
 [System.NonSerialized]
 public static Mesh[] wall_long;
 [System.NonSerialized]
 public static Mesh[] wall_short;
 public GameObject root;
 public int side=1;
 public float scale=1.0f;
 public float scaleH=1.0f;
 public int floorMin;
 public int floorMax=3;
 public bool doors=true;
 public bool balcony=true;

 public virtual void  Start (){
 }

 public virtual void  SetSeed ( int s  ){
  seed=s;
  Random.seed=s;
  Init();
 }

 public virtual void  NextSeed (){
  seed++;
  Random.seed=seed;
  Init();
 }

 public virtual void  LoadMeshes (){
  // The mesh arrays are static, so only the first generator to run loads them.
  if(@base!=null)return;
  @base=LoadM("base");
  floor=LoadM("floor");
  roof=LoadM("roof");
  balcony_short=LoadM("balcony_short");
  balcony_long=LoadM("balcony_long");
  chimney=LoadM("chimney");
  door=LoadM("door");
  window=LoadM("window");
  wall_long=LoadM("wall_long");
  wall_short=LoadM("wall_short");
 }

 public virtual Mesh[] LoadM ( string mName  ){
  // Tries p_house_<name>_0 up to _31 and stops at the first missing index. If _0 through _4 exist,
  // the result holds exactly 5 meshes.
  Mesh[] m=new Mesh[32];
  int i=0;
  while(i<32){
   {
    m[i]=Resources.Load("House/p_house_"+mName+"_"+i)as Mesh;
    if(m[i]==null){
     break;
    }
   }
   i++;
  }
  Mesh[] mm=new Mesh[i];
  int j=0;
  while(j<i){
   {
    mm[j]=m[j];
   }
   j++;
  }
  return mm;
 }

 public virtual Mesh M ( Mesh[] m  ){
  return m[Random.Range(0,m.Length)];
 }

 public virtual void  SetMesh ( GameObject go  , Mesh m  ){
  ((MeshFilter)go.GetComponent(typeof(MeshFilter))).mesh=m;
 }

 public virtual void  Add ( Mesh[] m  , Vector3 pos  , Quaternion rot  , float scale  ){
  Add(M(m),pos,rot,scale);
 }

 public virtual void  Add ( Mesh m  , Vector3 pos  , Quaternion rot  , float scale  ){
  GameObject part=(GameObject)Instantiate(block,pos,rot);
  // Height always uses scaleH, so doors and windows added with scale 1 are still stretched
  // vertically on taller houses.
  part.transform.localScale=new Vector3(scale,scaleH,scale);
  // The first piece created becomes root. Because Init adds the base first, the base holds every
  // other piece.
  if(root)part.transform.parent=root.transform;
  else{
   part.transform.parent=transform;
   root=part;
  }
  SetMesh(part,m);
  part.SetActive(true);
 }

 public virtual void  AddBase ( Mesh[] m  , Vector3 pos  , Quaternion rot  , float scale  ){
  GameObject part=(GameObject)Instantiate(blockBase,pos,rot);
  part.transform.localScale=new Vector3(scale,scaleH,scale);
  if(root)part.transform.parent=root.transform;
  else{
   part.transform.parent=transform;
   root=part;
  }
  SetMesh(part,M(m));
  part.SetActive(true);
 }

 public virtual void  AddWall ( Mesh m  , Vector3 pos  , Quaternion rot  , float scale  ){
  GameObject part=(GameObject)Instantiate(blockWall,pos,rot);
  part.transform.localScale=new Vector3(scale,scaleH,scale);
  if(root)part.transform.parent=root.transform;
  else{
   part.transform.parent=transform;
   root=part;
  }
  SetMesh(part,m);
  part.SetActive(true);
 }

 /// <summary>
 /// Random.Range with int bounds excludes the maximum, so R(2) gives 0 or 1 and works as a coin
 /// flip.
 /// </summary>
 public virtual int R ( int i  ){
  return Random.Range(0,i);
 }

 public virtual float R ( float i  ){
  return Random.Range(0,i);
 }

 public virtual float R ( float a  , float b  ){
  return Random.Range(a,b);
 }

 public virtual void  Init (){
  LoadMeshes();
  // DestroyImmediate removes the previous house within this call, before the new pieces are
  // parented.
  if(root)DestroyImmediate(root);
  root=null;
  Quaternion rotX=Quaternion.LookRotation(transform.forward);
  Quaternion rotZ=Quaternion.LookRotation(transform.right);
  Quaternion rotX_=Quaternion.LookRotation(-transform.forward);
  Quaternion rotZ_=Quaternion.LookRotation(-transform.right);
  Vector3 pos=transform.position;
  var h=3;
  // scaleH grows at half the rate of scale and never drops below 1, for example scale 3 gives 2
  // and scale 0.5 gives 1.
  scaleH=Mathf.Max(1,(scale-1)/2+1);
  var floorH=3;
  AddBase(@base,pos,rotX,scale);
  float doorX;
  if((side&1)>0){
   doorX=1.5f;
   // The door sits at x ±1.5 chosen at random, and the window takes the opposite x, so doorX -1.5
   // puts the window at +1.5*scale.
   if(R(2)>0)doorX*=-1;
   if(doors)Add(door,pos+scale*new Vector3(doorX,0,5),rotX,1);
   Add(window,pos+new Vector3(scale*-doorX,0.9f,scale*5),rotX,1);
  }
  if((side&4)>0){
   doorX=1.5f;
   if(R(2)>0)doorX*=-1;
   if(doors)Add(door,pos+scale*new Vector3(doorX,0,-5),rotX_,1);
   Add(window,pos+new Vector3(scale*-doorX,0.9f,scale*-5),rotX_,1);
  }
  if((side&2)>0){
   if(doors)Add(door,pos+scale*new Vector3(3.5f,0,0),rotZ,1);
   Add(window,pos+new Vector3(scale*3.5f,0.9f,-3),rotZ,1);
   Add(window,pos+new Vector3(scale*3.5f,0.9f,3),rotZ,1);
  }
  if((side&8)>0){
   if(doors)Add(door,pos+scale*new Vector3(-3.5f,0,0),rotZ_,1);
   Add(window,pos+new Vector3(scale*-3.5f,0.9f,-3),rotZ_,1);
   Add(window,pos+new Vector3(scale*-3.5f,0.9f,3),rotZ_,1);
  }
  // The first floor starts 3.5*scaleH above the base, and each further floor adds 3*scaleH.
  pos.y+=(h+0.5f)*scaleH;
  // The upper bound is inclusive, so floorMin 0 and floorMax 3 give 0 to 3 floors.
  var floorCount=Random.Range(floorMin,floorMax+1);
  var floorMesh=M(floor);
  var i=0;
  while(i<floorCount){
   {
    // Floors 0 and 1 share the first drawn mesh, and every floor from the third on draws a new
    // one.
    if(i>1)floorMesh=M(floor);
    AddWall(floorMesh,pos,rotX,scale);
    if((side&1)>0)MakeFloorShort(floorH,pos,rotX,scale,5);
    if((side&2)>0)MakeFloorLong(floorH,pos,rotZ,scale,3.5f);
    if((side&4)>0)MakeFloorShort(floorH,pos,rotX_,scale,-5);
    if((side&8)>0)MakeFloorLong(floorH,pos,rotZ_,scale,-3.5f);
    pos.y+=h*scaleH;
   }
   i++;
  }
  int rn=roof.Length;
  // A house with no floors picks its roof only from the first three roof meshes.
  if(floorCount<1)rn=3;
  rn=R(rn);
  if(R(2)>0)Add(roof[rn],pos,rotX,scale);
  else Add(roof[rn],pos,rotX_,scale);
  Destroy(block);
  Destroy(blockBase);
  Destroy(blockWall);
 }

 public virtual void  MakeFloorShort ( float h  , Vector3 pos  , Quaternion rot  , float scale  , float w  ){
  // Out of 100 draws, only 20 gives a plain wall. Draws below 65 give a balcony when balconies are
  // allowed, and everything else gives windows. One mesh is shared by either three windows at x 0
  // and ±2 or two at ±1.5.
  var rn=R(100);
  if(rn==20)Add(wall_short,pos+scale*new Vector3(0,0,w),rot,scale);
  else if((rn<65)&&balcony)Add(balcony_short,pos+scale*new Vector3(0,0,w),rot,scale);
  else{
   var m=M(window);
   if(R(2)>0){
    Add(m,pos+new Vector3(0,0.8f,scale*w),rot,1);
    Add(m,pos+new Vector3(scale*2,0.8f,scale*w),rot,1);
    Add(m,pos+new Vector3(scale*-2,0.8f,scale*w),rot,1);
   }else{
    Add(m,pos+new Vector3(scale*1.5f,0.8f,scale*w),rot,1);
    Add(m,pos+new Vector3(scale*-1.5f,0.8f,scale*w),rot,1);
   }
  }
 }

 public virtual void  MakeFloorLong ( float h  , Vector3 pos  , Quaternion rot  , float scale  , float w  ){
  var rn=R(100);
  // Draws 0 to 19 give a plain wall. Draws 20 to 59 give a balcony when allowed, and otherwise a
  // row of four windows at z ±1.25 and ±3.75 times scale.
  if(rn<20)Add(wall_long,pos+scale*new Vector3(w,0,0),rot,scale);
  else if((rn<60)&&balcony)Add(balcony_long,pos+scale*new Vector3(w,0,0),rot,scale);
  else{
   var m=M(window);
   Add(m,pos+new Vector3(scale*w,0.8f,scale*3.75f),rot,1);
   Add(m,pos+new Vector3(scale*w,0.8f,scale*1.25f),rot,1);
   Add(m,pos+new Vector3(scale*w,0.8f,scale*-1.25f),rot,1);
   Add(m,pos+new Vector3(scale*w,0.8f,scale*-3.75f),rot,1);
  }
 }
}
