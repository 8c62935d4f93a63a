using UnityEngine;

[System.Serializable]
public class HouseGeneratorEditor : MonoBehaviour {

 /// <summary>
 /// Has no members beyond an empty Main.
 /// </summary>
 public virtual void  Main (){
 }
}
