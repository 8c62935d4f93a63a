/*
 * Shows Player.gold in a TextMesh and rewrites the text only when the value differs from the last
 * one shown.
 */
using UnityEngine;

[System.Serializable]
public class Gold : MonoBehaviour {
 private TextMesh text;
 private int gold;

 public virtual void  Awake (){
  text=(TextMesh)GetComponent(typeof(TextMesh));
 }

 public virtual void  Start (){
  text.text=string.Empty+Player.gold;
  gold=Player.gold;
 }

 public virtual void  Update (){
  if(gold!=Player.gold){
   text.text=string.Empty+Player.gold;
   gold=Player.gold;
  }
 }
}
