/*
 * Every half second, hides the renderer and any BoxCollider while Player.task matches one of the
 * listed tasks, and shows them otherwise.
 */
using UnityEngine;

[System.Serializable]
public class HideWhenTasks : MonoBehaviour {
 public eTask[] task;
 private Vector3 scale;
 private BoxCollider box;
 private float time;
 private bool show;

 public virtual void  Awake (){
  scale=transform.localScale;
  box=(BoxCollider)GetComponent(typeof(BoxCollider));
 }

 public virtual void  Update (){
  // time starts at 0, so the first check runs once Time.time passes 0.5.
  if(time+0.5<Time.time){
   time=Time.time;
   show=true;
   int i=0;
   while(i<task.Length){
    {
     if(Player.task==(int)task[i]){
      show=false;
      break;
     }
    }
    i++;
   }
   renderer.enabled=show;
   if(box)box.enabled=show;
  }
 }
}
