/*
 * Destroys the object at start unless the player is in a base.
 */
using UnityEngine;

[System.Serializable]
public class HideNotInBase : MonoBehaviour {

 public virtual void  Start (){
  if(!Player.IsInBase())Destroy(gameObject);
 }

 public virtual void  Update (){
 }
}
