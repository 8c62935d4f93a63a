/*
 * A bobbing floating barrel. A player-party ship touching it picks up random civil cargo, and a
 * cannonball hitting it detonates the ball. Both outcomes end in End, which destroys the barrel.
 * Prefab loads the Barrel_Trap resource once and caches it statically.
 */
using UnityEngine;

[System.Serializable]
public class FloatingCrate : MonoBehaviour {
 public float damage=10;
 [System.NonSerialized]
 public static GameObject prefab;
 public GameObject fx;
 private float offset=5;

 public static GameObject Prefab (){
  if(!prefab)prefab=(GameObject)Resources.Load("Barrel_Trap");
  return prefab;
 }

 public virtual void  Start (){
  fx.SetActive(false);
  transform.Rotate(Random.Range(-30f,30f),Random.Range(-30f,30f),Random.Range(-30f,30f));
  offset=Random.Range(0f,3f);
  fx.SetActive(true);
  rigidbody.isKinematic=false;
 }

 public virtual void  Hit (){
  End();
 }

 public virtual void  End (){
  Destroy(gameObject);
 }

 public virtual void  Update (){
  Vector3 p=transform.position;
  // Height swings between -0.2 and 0 with a period of about 3.5 seconds, and the random offset
  // keeps barrels out of phase with each other.
  p.y=-.1f+.1f*Mathf.Sin(1.8f*Time.time+offset);
  transform.position=p;
  p=fx.transform.position;
  // The fx child stays pinned at height 0.1 while the barrel bobs below it.
  p.y=.1f;
  fx.transform.position=p;
 }

 public virtual void  OnTriggerEnter (Collider other){
  Ship_Collision sc=(Ship_Collision)other.gameObject.GetComponent(typeof(Ship_Collision));
  if(sc){
   Ship ship=sc.GetShip();
   if(ship&&(ship.party==Player.party)){
    eCargo cargo=Cargo.GetRandomCivilCargo();
    // Random.Range with int bounds excludes the maximum, so this gives 1 or 2, which is then
    // clamped to the hold's free space.
    int amount=1+Random.Range(0,2);
    int maxAmount=ship.manifest.hold.GetFreeSpaceFor(cargo);
    if(maxAmount<1)Message.Show(Trl.Get("tNoSpaceForMoreCargo"));
    else{
     amount=Mathf.Min(amount,maxAmount);
     ship.manifest.hold.Add(cargo,amount);
     Window_PickupCargo.Show(cargo,amount);
    }
    // The barrel is removed even when the hold was full and nothing was added.
    End();
   }
  }else{
   CannonBall cb=(CannonBall)other.gameObject.GetComponent(typeof(CannonBall));
   if(cb){
    cb.Bum();
    End();
   }
  }
 }
}
