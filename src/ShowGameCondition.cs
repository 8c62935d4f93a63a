using UnityEngine;
using System.Collections.Generic;

[System.Serializable()]
	public class GameConditionResult {
	
	public string param;
	public bool result;
		
	public GameConditionResult () {
		param=string.Empty;
	}
}


[System.Serializable()]
	public class ShowGameCondition : MonoBehaviour {
	
	public bool showInBase;
	public bool showInTown;
	public bool showInMission;
	
	public bool showOnlyIfShipyardAvailable;
	public bool showOnlyIfWarehouseAvailable;
	public bool showOnlyIfMoreShipsAvailable;
	public bool showOnlyIfMoreManifestsAvailable;	
	public bool showOnlyIfDamagedCurrentShip;
	public bool showOnlyIfHaveShip;
	public GameObject showOnlyIfCallbackObject;
	public string showOnlyIfCallbackFunction;
	public string showOnlyIfCallbackParam;
	public bool showOnlyIfMultiplayerEnabled;
	public bool notShowInMultiplayer;
		
	public eTask showIfTaskGreaterOrEqual;
	
	public float checkDelaySec;
	
	protected float lastCheckTime;
	protected bool currEnabled;
	protected List<BoxCollider> disabledColliders;
	protected List<Renderer> disabledRenderers;
	
	private bool firstCheck;

//  Constructor 
//
	public ShowGameCondition () {
	
		showOnlyIfCallbackFunction=string.Empty;
		showOnlyIfCallbackParam=string.Empty;
		// Starts as enabled so the first hide call actually disables components.
		currEnabled = true;
		disabledColliders = new List<BoxCollider>();
		disabledRenderers = new List<Renderer>();
				
		firstCheck=true;
	}
	
//  Start 
//
	public  void Start () {
	
		// set next check time
		lastCheckTime = Time.time + checkDelaySec;
	}
	
/////////////////////////////////////////////////////////////////////////
//  IsDamagedCurrentShip()
/////////////////////////////////////////////////////////////////////////
	public  bool IsDamagedCurrentShip() {

		if(!ShipControl.GetShip())return false;

		// get current manifest
		Manifest man = ShipControl.GetShip().manifest;
		Debug.Log(gameObject.name);

		// check damage level		
		return(man.IsShipDamaged());
	}
	
//  UpdateShow
//
	public  void UpdateShow () {
		
			// fast exit
			if(showInBase && Player.IsInBase() 
			 || showInTown && Player.IsInTown() 
			 || showInMission && !Player.IsInBaseOrTown()
			) 
			if(!notShowInMultiplayer || !MultiplayerGame.instance) 
			
			if( !showOnlyIfShipyardAvailable || Player.GetShipyardManifestInThisBase()!=null)
			if( !showOnlyIfWarehouseAvailable || Player.GetWarehouseManifestInThisBase()!=null)
			if( !showOnlyIfMoreShipsAvailable || Player.GetNumberOfCreatedShipsInThisArea()>1)
			if( !showOnlyIfMoreManifestsAvailable || Player.GetNumberOfManifestsInThisArea()>1)
			if( !showOnlyIfDamagedCurrentShip || IsDamagedCurrentShip())
			if( !showOnlyIfHaveShip || (ShipControl.GetShip()&& ShipControl.GetShip().IsAlive()))
			if( !showOnlyIfCallbackObject || CheckShowOnlyIfCallback())
			if( !showOnlyIfMultiplayerEnabled || GameConfig.isMultiplayerEnabled)
			
			if( (int)showIfTaskGreaterOrEqual <= Player.task) {
				EnableCollidersAndRenderers(true);
				return;
			}
				
		// first frame data?
		if(firstCheck) { 
			EnableCollidersAndRenderers(false);
			return;
		}
		
		// world has been changed: hidden until the condition holds again
		EnableCollidersAndRenderers(false);
	}
	
//  CheckShowOnlyIfCallback
//
	public  bool CheckShowOnlyIfCallback () {
	
		GameConditionResult res = new GameConditionResult();
		
		// set condition
		res.param=showOnlyIfCallbackParam;
		res.result=false;
		
		// get it
		showOnlyIfCallbackObject.SendMessage(showOnlyIfCallbackFunction, res, SendMessageOptions.DontRequireReceiver);
		
		return(res.result);
	}
	
//  EnableCollidersAndRenderers
//
	private  void  EnableCollidersAndRenderers (bool enable) {
		// colliders first
		// Repeated calls with the same state do nothing, so the saved lists are not overwritten.
		if(enable==currEnabled)return; // no state change
		
		// set new state
		currEnabled = enable;
		
		// disable object?
		if(!enable) {
			// clear saved data
			disabledColliders.Clear();
			
			// local components 
			foreach(BoxCollider box in GetComponents(typeof(BoxCollider))) {
				if(!box.enabled) continue; // stays off when shown again
				box.enabled=false;
				disabledColliders.Add(box);
			}
			
			// included objects
			foreach(BoxCollider box in GetComponentsInChildren(typeof(BoxCollider), true)) {
				if(!box.enabled) continue; // stays off when shown again
				box.enabled=false;
				disabledColliders.Add(box);
			}
			
			// renderers				
			disabledRenderers.Clear();
			
			// locals
			foreach(Renderer rend in GetComponents(typeof(Renderer))) {
				if(!rend.enabled) continue; // stays off when shown again
				rend.enabled=false;
				disabledRenderers.Add(rend);
			}
			
			// childs
			foreach(Renderer rend in GetComponentsInChildren(typeof(Renderer), true)) {
				if(!rend.enabled) continue; // stays off when shown again
				rend.enabled=false;
				disabledRenderers.Add(rend);
			}
			
						
		} else {
			
			// colliders
			for(int i=0; i<disabledColliders.Count; i++)
			if(disabledColliders[i])disabledColliders[i].enabled=true;
			
			disabledColliders.Clear();
			
			// renderers
			for(int i=0; i<disabledRenderers.Count; i++)
			if(disabledRenderers[i])disabledRenderers[i].enabled=true;
			
			disabledRenderers.Clear();
		}

	}
		
//  Update
//
	public  void Update () {
		
		// first frame clear map data
		if(firstCheck) {
		
			// wait a little to create map
			if(Time.time >= lastCheckTime) {
				UpdateShow();
				firstCheck=false;
			}
			return;
		}
		
		// should be visible all time?
		if(showIfTaskGreaterOrEqual>0 ||
			showOnlyIfShipyardAvailable ||
			showOnlyIfWarehouseAvailable ||
			showOnlyIfMoreShipsAvailable ||
			showOnlyIfMoreManifestsAvailable ||			
			showOnlyIfDamagedCurrentShip ||
			showOnlyIfHaveShip ||
			showOnlyIfCallbackObject ||
			showOnlyIfMultiplayerEnabled
		) {
			
			// delayed update
			if((Time.time - lastCheckTime) > 0.2f) {
				
				// release time
				lastCheckTime = Time.time;
				
				// check condition
				UpdateShow();
			}
		}
	}
}
