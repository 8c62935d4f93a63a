/*
 * Once per second, hides every building object, then shows the ones indexed by the typeID of each
 * manifest in this base.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BuildingsManager : MonoBehaviour {
	public eBuilding[] type;
	public GameObject[] building;
	int time;
	
	public virtual void Update ()
	{
		if(time <= Time.time) {
			time = (int)(Time.time+1);
			foreach(GameObject go in building)
				go.SetActive(false);
			foreach(Manifest m in Player.GetBuildingsInThisBase())
				if(m != null)
					building[m.typeID].SetActive(true);
		}
	}
}
