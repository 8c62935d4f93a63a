/*
 * A destructible fort with 200 hit points and CannonFort children. Start waits one second, removes
 * the removeGO objects, collects the cannons, and in town destroys them all. Hit subtracts damage
 * and either hits one random cannon or starts Die. Die removes the remaining cannons, spawns an
 * explosion that is destroyed after 5.8 seconds and, one second later, a smoke object tilted to
 * x=270.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Fort : MonoBehaviour {
 private int HP=200;
 public GameObject[] removeGO;
 private bool exist=true;
 private CannonFort[] cannons;
 public Transform explPivot;
 public GameObject expl;
 public GameObject smoke;

 public virtual IEnumerator  Start (){
  explPivot.renderer.enabled=false;
  yield return new WaitForSeconds(1);
  int i=0;
  while(i<removeGO.Length){
   {
    Destroy(removeGO[i]);
   }
   i++;
  }
  Component[] can=GetComponentsInChildren(typeof(CannonFort));
  cannons=new CannonFort[can.Length];
  for(i=0;i<can.Length;i++)cannons[i]=(CannonFort)can[i];
  if(Player.IsInTown()){
   i=0;
   while(i<cannons.Length){
    {
     Destroy(cannons[i].gameObject);
    }
    i++;
   }
  }
 }

 public virtual bool  IsAlive (){
  return exist;
 }

 public virtual float  GetHPp (){
  // Returns remaining health as a fraction, for example HP 150 gives 0.75.
  return HP*1.0f/200;
 }

 public virtual void  Hit ( float damage  ){
  if(!exist)return;
  HP=(int)(HP-damage);
  if(HP<1)StartCoroutine(Die());
  else{
   int i=Random.Range(0,cannons.Length);
   // Cannons destroyed earlier leave null entries, which are skipped here.
   if(cannons[i])cannons[i].Hit();
  }
 }

 public virtual IEnumerator  Die (){
  // Keeps a second lethal hit from running the destruction twice.
  if(!exist)yield break;
  exist=false;
  HP=0;
  int i=0;
  while(i<cannons.Length){
   {
    if(cannons[i])Destroy(cannons[i].gameObject);
   }
   i++;
  }
  Destroy((GameObject)Instantiate(expl,explPivot.position,explPivot.rotation),5.8f);
  yield return new WaitForSeconds(1);
  GameObject go=(GameObject)Instantiate(smoke,transform.position,transform.rotation);
  Vector3 euler=go.transform.eulerAngles;
  euler.x=270;
  go.transform.eulerAngles=euler;
 }
}
