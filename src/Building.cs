/*
 * Shows one building slot of the current base. Once a second it polls the player's manifest for
 * its type. If the building exists, it shows the model, the level label, the collider and a
 * progress bar. The bar shows warehouse fill, or weekly production progress if showProgress is
 * set. Without a manifest, everything is hidden.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Building : MonoBehaviour {
	public eBuilding type;
	public GameObject building;
	public GameObject place;
	public Renderer progress;
	public bool showProgress;
	public TextMesh level;
	int time;
	BoxCollider box;
	
	public Building() {
		showProgress = true;
	}
	
	public virtual void Awake ()
	{
		// Truncated to whole seconds, so the first poll runs on the first frame that reaches that
		// time.
		time = (int)(Time.time+0.1f);
		box = (BoxCollider)GetComponent(typeof(BoxCollider));
	}
	
	public virtual IEnumerator Start ()
	{
		level.color = new Color(0.5f, 1f, 0.5f, 1);
		yield return new WaitForSeconds(1);
		// After one second the sphere collider is removed and the placeholder is hidden.
		UnityEngine.Object.Destroy(GetComponent(typeof(SphereCollider)) as SphereCollider);
		place.SetActive(false);
	}
	
	public virtual void Update ()
	{
		if(showProgress) progress.transform.LookAt(CameraMovement.t);
		if(time <= Time.time){
			time = (int)(Time.time+1);
			Manifest m = Player.GetBuildingManifestInThisBase(type);
			if(m != null) {
				building.SetActive(true);
				place.SetActive(false);
				if(type == eBuilding.Warehouse) {
					progress.gameObject.SetActive(true);
					// The shader's _progress gets the warehouse fill ratio, from 0 to 1.
					progress.material.SetFloat("_progress", (float)m.hold.GetTotalWeight() / m.hold.GetSize());
				} else if(showProgress) {
					progress.gameObject.SetActive(true);
					// Converts the Progress percentage to the 0–1 range.
					progress.material.SetFloat("_progress", 0.01f * BData.Progress(m));
				} else 
					progress.gameObject.SetActive(false);
				level.gameObject.SetActive(true);
				level.text = "" + m.b_level;
				box.enabled = true;
			} else {
				eBuilding prev = BData.PrevRequired(type);
				// Both branches hide the model, placeholder, bar, label and collider, whatever the
				// prerequisite's state.
				if(prev == eBuilding.num || Player.GetBuildingManifestInThisBase(prev) != null) {
					building.SetActive(false);
					progress.gameObject.SetActive(false);
					place.SetActive(false);
					level.gameObject.SetActive(false);
					box.enabled = false;
				} else {
					building.SetActive(false);
					place.SetActive(false);
					progress.gameObject.SetActive(false);
					level.gameObject.SetActive(false);
					box.enabled = false;
				}
			}
		}
	}
}
