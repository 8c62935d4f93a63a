/*
 * Awake stores this object in a static field. IsVisible returns its active state, or false when
 * none is stored or it has been destroyed.
 */
using UnityEngine;

[System.Serializable]
public class IngameUI : MonoBehaviour {
 [System.NonSerialized]
 public static GameObject go;

 public virtual void  Awake (){
  go=gameObject;
 }

 public static bool IsVisible (){
  return go?go.activeSelf:false;
 }
}
