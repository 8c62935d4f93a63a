/*
 * Gives this renderer the player's home-party flag material each time it is enabled.
 */
using UnityEngine;

[System.Serializable]
public class FlagHomeParty : MonoBehaviour {

 public virtual void  OnEnable (){
  renderer.material=Party.GetFlagMaterial(Player.homeParty);
 }
}
