/*
 * Deactivates the object one frame after start if the player is in a base.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HideInBase : MonoBehaviour {

 public virtual IEnumerator  Start (){
  yield return null;
  if(Player.IsInBase())gameObject.SetActive(false);
 }
}
