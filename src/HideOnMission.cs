/*
 * One frame after start, destroys the object unless the player is in a base or a town.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HideOnMission : MonoBehaviour {

 public virtual IEnumerator  Start (){
  yield return null;
  if(!Player.IsInBaseOrTown())Destroy(gameObject);
 }
}
