/*
 * Component whose Start and Update are both empty.
 */
using UnityEngine;

[System.Serializable]
public class Hull : MonoBehaviour {

 public virtual void  Start (){
 }

 public virtual void  Update (){
 }
}
