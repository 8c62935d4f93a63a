/*
 * On each enable, hides the renderer if the current ship's type blocks the chosen upgrade, and
 * shows it otherwise.
 */
using UnityEngine;

[System.Serializable]
public class HideWhenBlockedUpgrade : MonoBehaviour {
 public eUpgrade upgrade;

 public virtual void  OnEnable (){
  Manifest mf=ShipControl.GetShip().manifest;
  renderer.enabled=!ShipData.Get(mf.typeID).HasBlockedUpgrade(upgrade);
 }
}
