/*
 * A billboard health bar for the fort. It waits below the scene, then after 2.9 seconds moves 55
 * units above the object named Fort. Every 0.1 seconds it writes the fort's HP fraction to
 * _progress and faces the camera. It destroys itself in town or once the fort is dead.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Fort_Info : MonoBehaviour {
 private Fort fort;
 private float time;

 public virtual void  Awake (){
  // The first refresh is held until about 3 seconds, just after Start has found the fort.
  time=Time.time+3;
  renderer.material.SetFloat("_progress",1);
  Vector3 p=transform.position;
  p.y=-100;
  transform.position=p;
 }

 public virtual IEnumerator  Start (){
  if(Player.IsInTown()){
   Destroy(gameObject);
   yield break;
  }
  yield return new WaitForSeconds(2.9f);
  GameObject fortGO=GameObject.Find("Fort");
  transform.position=fortGO.transform.position+55.0f*Vector3.up;
  fort=(Fort)fortGO.GetComponent(typeof(Fort));
 }

 public virtual void  Update (){
  if(time<=Time.time){
   time=Time.time+0.1f;
   if(fort&&fort.IsAlive()){
    renderer.material.SetFloat("_progress",fort.GetHPp());
    transform.LookAt(CameraMovement.t);
   }
   if(fort&&!fort.IsAlive())Destroy(gameObject);
  }
 }
}
