/*
 * Drives a flag's look and motion. Base and town flags take the material of the current area's
 * location owner. Other flags walk up their parents to find a Ship, and Update then follows that
 * ship's party and sail condition. Every third frame the flag turns toward Weather.windDir. While
 * the static updateFlags is set, each Flag's Update starts a coroutine that reapplies the
 * home-party material in town, and the first coroutine to finish clears the flag after one frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Flag : MonoBehaviour {
 public bool changeMaterial=true;
 public bool changeMaterial2=true;
 public bool town;
 public bool @base;
 private Ship ship;
 [System.NonSerialized]
 public static bool updateFlags;
 private int counter;
 private eParty party=eParty.num;
 private int lastState=-1;

 public virtual void  Awake (){
  gameObject.name="x";
  // A flag that is neither a base nor a town flag and has changeMaterial off still gets
  // changeMaterial2, so Update keeps recoloring it to match its ship.
  if((!changeMaterial)&&(!@base)&&(!town))changeMaterial2=true;
 }

 public virtual IEnumerator  Start (){
  if(@base){
   Location location =Map.GetLocation(Player.area);
   renderer.material=Party.GetFlagMaterial(location.GetParty());
   renderer.material.SetTextureOffset("_AlphaTex",new Vector2(0,-.01f));
  }else if(town){
   renderer.material=Party.GetFlagMaterial(Map.GetLocation(Player.area).party);
   renderer.material.SetTextureOffset("_AlphaTex",new Vector2(0,-.01f));
  }else{
   Transform t=transform;
   // Stops at the first ancestor holding a Ship. If none is found, ship stays null and Update
   // skips both the sail-state and party-material steps.
   while(t&&(!ship)){
    t=t.parent;
    if(t)ship=(Ship)t.GetComponent(typeof(Ship));
   }
   if(!t||!ship){
    yield break;
   }
  }
  yield return null;
 }

 public virtual IEnumerator  UpdateFlags (){
  if(Player.IsInTown())renderer.material=Party.GetFlagMaterial(Player.homeParty);
  yield return null;
  updateFlags=false;
 }

 public virtual void  Update (){
  if(updateFlags)StartCoroutine(UpdateFlags());
  counter++;
  if(counter<3)return;
  counter=0;
  float z=Vector3.Dot(transform.forward,Weather.windDir);
  float x=Vector3.Dot(-transform.right,Weather.windDir);
  // When the wind lies behind the flag's right side, the turn is forced to full rate in the
  // direction given by the sign of z, for example x=-0.3 and z=0.2 give z=1.
  if((x<0)&&(z<0))z=-1;
  else if((x<0)&&(z>=0))z=1;
  transform.Rotate(0,z*Time.deltaTime*500,0);
  if(ship){
   float a=ship.SailCondition();
   int state;
   // Buckets SailCondition into quarters, for example 0.6 gives state 1 and 0.1 gives state 3. The
   // state times 0.25 becomes the horizontal _AlphaTex offset.
   if(a>.75f)state=0;
   else if(a>.5f)state=1;
   else if(a>.25f)state=2;
   else state=3;
   if(state!=lastState){
    renderer.material.SetTextureOffset("_AlphaTex",new Vector2(state*.25f,-.01f));
    lastState=state;
   }
  }
  if((!changeMaterial)&&(!changeMaterial2))return;
  // party starts at eParty.num, so the first Update with a ship always assigns a material, and
  // later frames reassign it only when the ship's party changes.
  if(ship&&(party!=ship.party)){
   party=ship.party;
   if(ship.party==eParty.player){
    if(Player.IsInTown())renderer.material=Party.GetFlagMaterial(Player.homeParty);
    else if(changeMaterial)renderer.material=Party.GetFlagMaterial(party);
    else if(changeMaterial2)renderer.material=Party.GetFlagMaterial(Player.homeParty);
   }else renderer.material=Party.GetFlagMaterial(party);
   // A newly assigned material loses the earlier offset, so the last sail state is applied again.
   renderer.material.SetTextureOffset("_AlphaTex",new Vector2(lastState*.25f,-.01f));
  }
 }
}
