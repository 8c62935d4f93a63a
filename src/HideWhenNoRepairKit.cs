/*
 * One frame after start, destroys the object if the player is in a base or a town.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HideWhenNoRepairKit : MonoBehaviour {

 public virtual IEnumerator  Start (){
  yield return null;
  if(Player.IsInBaseOrTown())Destroy(gameObject);
 }
}
