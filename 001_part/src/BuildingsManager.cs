using System;
using UnityEngine;

[System.Serializable]
public class BuildingsManager : MonoBehaviour {
	public eBuilding[] type;
	public GameObject[] building;
	int time;
	
	public BuildingsManager() {
	}
	
	public virtual void Update ()
	{
		if(time <= Time.time) {
			time = (int)(Time.time+1);
			GameObject[] buildings = building;
			int i = 0;
			// Every building is hidden first so removed ones disappear; building must be indexed
			// by typeID.
			for(int p = buildings.Length;i < p;++i)
				buildings[i].SetActive(false);
			Manifest[] arr = Player.GetBuildingsInThisBase();
			int j = 0;
			for(int k = arr.Length;j < k;++j)
				if(arr[j] != null)
					building[arr[j].typeID].SetActive(true);
		}
	}
}
