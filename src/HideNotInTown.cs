/*
 * Destroys the object at start unless the player is in a town.
 */
using UnityEngine;

[System.Serializable]
public class HideNotInTown : MonoBehaviour {

 public virtual void  Start (){
  if(!Player.IsInTown())Destroy(gameObject);
 }
}
