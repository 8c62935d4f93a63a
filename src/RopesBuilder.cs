/*
 * Turns registered ropes into two meshes. The static mesh is built once at RegisterEnd, and the
 * dynamic mesh is rebuilt each LateUpdate. AddRope hides the renderers of both end transforms and
 * appends the rope to the chosen array. Compute turns each rope into two thin quads. When
 * CameraMovement.LOD is true for the builder's position, both meshes are hidden and the dynamic
 * one is not rebuilt.
 */
using UnityEngine;
using System;
[System.Serializable]
public class RopesBuilder : MonoBehaviour {
public GameObject ropePrefab;
public GameObject readyRopesDynamic;
public GameObject readyRopesStatic;
public bool isReady;
public Rope[] ropesStatic;
public Rope[] ropesDynamic;
public void  Awake (  ){
isReady=false;
}public void  RegisterStart (  ){
isReady=false;
// Each rope set gets its own instance of ropePrefab, created only if absent and parented here;
// Compute needs that instance to carry a MeshFilter.
if(!readyRopesDynamic)readyRopesDynamic = (GameObject)Instantiate (ropePrefab, transform.position, Quaternion.identity);
if(!readyRopesStatic)readyRopesStatic = (GameObject)Instantiate (ropePrefab, transform.position, Quaternion.identity);
readyRopesDynamic.name="x";
readyRopesStatic.name="x";
readyRopesDynamic.transform.parent=transform;
readyRopesStatic.transform.parent=transform;
ropesStatic=null;
ropesDynamic=null;
}public void  RegisterEnd (  ){
isReady=true;
Compute(ropesStatic,readyRopesStatic);
}public void  LateUpdate (  ){
if(!isReady) return;
if(CameraMovement.LOD(transform.position)){
	readyRopesDynamic.renderer.enabled=false;
	readyRopesStatic.renderer.enabled=false;
} else {
	readyRopesDynamic.renderer.enabled=true;
	readyRopesStatic.renderer.enabled=true;
	Compute(ropesDynamic,readyRopesDynamic);
}
}
public void  AddRope ( Transform  from , Transform  to , float  width , bool  dynamic  ){
// A rope from a transform to itself is ignored; each call grows the chosen array by one.
if(from==to) return;
from.renderer.enabled=false;
to.renderer.enabled=false;
Rope[] ropes=null;
if(dynamic) ropes=ropesDynamic; else ropes=ropesStatic;
if(ropes==null) ropes=new Rope[1];
else {
var tmp=ropes;ropes=new Rope[tmp.Length+1];
for (int i=0;i<tmp.Length;i++)ropes[i]=tmp[i];
}
var newRope=new Rope();newRope.init(from,to,width);
ropes[ropes.Length-1]=newRope;
if(dynamic) ropesDynamic=ropes; else ropesStatic=ropes;
}void  Compute ( Rope [] ropes , GameObject  go  ){
if(ropes==null) return;
Vector3[] vertices = new Vector3[ropes.Length * 6];
int[] triangles = new int[ropes.Length * 12];
Vector2[] uvs = new Vector2[ropes.Length * 6];
for (int i=0;i<ropes.Length;i++){
ropes[i].UpdatePos(transform.position);


Vector3 dir=ropes[i].from-ropes[i].to;

// Crossing dir with dir+x gives a vector perpendicular to dir that is zero when dir is parallel to
// x: dir (1,0,0) falls back to a cross with (1,0,-1), giving side (0,width,0).
Vector3 side=Vector3.Cross(dir,dir+new Vector3(1,0,0)).normalized*ropes[i].width;
if(side==Vector3.zero)
	side=Vector3.Cross(dir,dir+new Vector3(0,0,-1)).normalized*ropes[i].width;
Vector3 up=Vector3.Cross(side,dir).normalized*ropes[i].width;

int i6=i*6;
vertices[i6+0]=ropes[i].from;vertices[i6+1]=ropes[i].from+side;vertices[i6+2]=ropes[i].from+up;
vertices[i6+3]=ropes[i].to;vertices[i6+4]=ropes[i].to+side;vertices[i6+5]=ropes[i].to+up;

float p2p=Vector3.Magnitude(ropes[i].from-ropes[i].to);

uvs[i6+0]=new Vector2(0,0);
uvs[i6+1]=new Vector2(0,1);
uvs[i6+2]=new Vector2(0,1);
// U runs from 0 to the rope length, so texture coordinates scale with world length.
uvs[i6+3]=new Vector2(p2p,0);
uvs[i6+4]=new Vector2(p2p,1);
uvs[i6+5]=new Vector2(p2p,1);


int i12=i*12;
// Triangles 0-1-4 and 0-4-3 form the quad along side; 0-3-2 and 2-3-5 form the quad along up.
triangles[i12]    =i6+0;
triangles[i12+1]=i6+1;
triangles[i12+2]=i6+4;
triangles[i12+3]=i6+0;
triangles[i12+4]=i6+4;
triangles[i12+5]=i6+3;
triangles[i12+6]=i6+0;
triangles[i12+7]=i6+3;
triangles[i12+8]=i6+2;
triangles[i12+9]=i6+2;
triangles[i12+10]=i6+3;
triangles[i12+11]=i6+5;
}
var mesh=((MeshFilter)go.GetComponent(typeof(MeshFilter))).mesh;
((MeshFilter)go.GetComponent(typeof(MeshFilter))).mesh=null;
mesh.Clear();
mesh.vertices = vertices;
mesh.triangles = triangles;
mesh.uv = uvs;
mesh.RecalculateNormals();
((MeshFilter)go.GetComponent(typeof(MeshFilter))).mesh = mesh;
go.transform.rotation=Quaternion.identity;
}
}
