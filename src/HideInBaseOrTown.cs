/*
 * One frame after start, deactivates the object if the player is in a base or a town.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HideInBaseOrTown : MonoBehaviour {

 public virtual IEnumerator  Start (){
  yield return null;
  if(Player.IsInBaseOrTown())gameObject.SetActive(false);
 }
}
