/*
 * Places one fort per area. Seeding Random with Player.area makes the position, yaw, height scale
 * and template choice the same every time that area is loaded. The pivot and the template forts
 * are hidden, and a copy of the chosen template is created at the pivot and named Fort.
 */
using UnityEngine;

[System.Serializable]
public class FortGenerator : MonoBehaviour {
 public Transform pivot;
 public GameObject[] fort;

 public virtual float  R ( float a  , float b  ){
  return Random.Range(a,b);
 }

 public virtual void  Init (){
  pivot.gameObject.SetActive(false);
  int i=0;
  while(i<fort.Length){
   {
    fort[i].SetActive(false);
   }
   i++;
  }
  Random.seed=Player.area;
  var pos=new Vector3(R(-500,500),R(-8,-4),R(600,700));
  transform.position=pos;
  transform.Rotate(0,Random.Range(0,360),0);
  float newScale=3;
  // Height scale repeats every four areas, for example area 5 gives 0.9+0.7*1 = 1.6.
  float newScaleH=0.9f+0.7f*(Player.area%4);
  transform.localScale=new Vector3(newScale,newScaleH,newScale);
  var go=(GameObject)Instantiate(fort[Player.area%fort.Length],pivot.position,pivot.rotation);
  go.name="Fort";
  go.SetActive(true);
 }
}
