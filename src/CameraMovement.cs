/*
 * Drives the game camera every LateUpdate, choosing among a town view, a spyglass view, a look
 * through the ship, and an orbiting free view. A detached pivot (pointsGO) eases toward the
 * followed ship or town, and the camera copies the pose of freeCameraPos, which is driven by
 * freeCameraRotator: the rotator's uniform scale acts as zoom distance and its pitch holds the
 * view angle. The static fields t, town, zoomFrom and zoomTo are shared with other classes: LOD
 * tests and cannonballs read t, and setting town or both zoom targets switches the mode. Awake
 * assigns t, so LOD calls need it to have run first.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class CameraMovement: MonoBehaviour {
	public bool freeCamera = true;
	public Transform cubemap;
	public GameObject pointsGO;
	public Transform freeCameraRotator;
	public Transform freeCameraPos;
	public Transform[] point;
	public float delay = 0.9f;

	/// <summary>
	/// Index into point, stepped with wrap-around by NextCamera.
	/// </summary>
	int index;

	/// <summary>
	/// Zoom multiplier: used as the rotator's uniform scale and as the pivot's height offset
	/// (zoom*5); below the ship's minZoom the look-through mode takes over.
	/// </summary>
	float zoom = 1; //final zoom point
	/// <summary>
	/// Rotator pitch in degrees while lookDown is set, kept in 0..50; dragging below 0 hands the
	/// rest of the motion to view2.
	/// </summary>
	float view = 25;
	/// <summary>
	/// Pitch of freeCameraPos while looking up, kept in -30..0.
	/// </summary>
	float view2;
	[NonSerialized]
	public static Transform town;
	[NonSerialized]
	public static Transform zoomFrom;
	[NonSerialized]
	public static Transform zoomTo;

	[NonSerialized]
	public static Transform t;

	/// <summary>
	/// Chooses whether vertical drag edits view (rotator) or view2 (camera position).
	/// </summary>
	bool lookDown = true;
	bool move;
	Transform follow;

	static public float lodDist = 300f;

	static public float zoomSpyglass = 0.5f;

	static public bool moveEnabled = true;

	/// <summary>
	/// True when pos is farther than 100 + 100*quality from the camera, compared as squared lengths
	/// to avoid a square root; quality 0.5 gives 150 units. Always false while a spyglass target is
	/// set.
	/// </summary>
	public static bool LOD(Vector3 pos) {
		if(zoomTo)	return false;

		Vector3 v = pos - t.position;
		float dist = 100 + 100*MUI_data.GetFloat(eSlider.GameQuality);
		if(v.sqrMagnitude <= dist*dist) {
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Same test with a fixed radius of 0.3*lodDist: the default 300 gives 90 units.
	/// </summary>
	public static bool LOD2(Vector3 pos) {
		if(zoomTo)	return false;

		Vector3 v = pos - t.position;
		float dist = lodDist*0.3f;
		if(v.sqrMagnitude <= dist*dist) {
			return false;
		} else {
			return true;
		}
	}

	public float zoomMax = 2.5f;

	/// <summary>
	/// Unparenting the pivot lets only the lerps in LateUpdate move it, not a former parent.
	/// </summary>
	public void Awake() {
		t = transform;
		pointsGO.transform.parent = null;
		myCamera = (Camera)gameObject.GetComponent(typeof(Camera));
	}
	/// <summary>
	/// Hides the marker renderers and applies the starting pitch of 25; after one frame and 5
	/// seconds it starts the world reset, but only outside base or town and outside multiplayer.
	/// </summary>
	public IEnumerator Start() {
		//turn off grid
		foreach (Transform p in point) {
			p.GetComponent<Renderer>().enabled = false;
		}
		//correct rotator
		Vector3 angles = freeCameraRotator.localEulerAngles;
		angles.x = view;
		freeCameraRotator.localEulerAngles = angles;
		freeCameraRotator.GetComponent<Renderer>().enabled = false;
		freeCameraPos.GetComponent<Renderer>().enabled = false;

		yield return null;
		yield return new WaitForSeconds(5);
		if(!Player.IsInBaseOrTown() && !MultiplayerGame.instance) StartCoroutine(ResetWorldToZero());
	}
	private Camera myCamera;
	/// <summary>
	/// Waits 50 frames, then checks every 5 seconds, skipping quality at or below 0.2 and at or
	/// above 0.9. Positions are truncated toward zero in 350-unit steps: x = 349 gives 0 and no
	/// shift, x = -700 gives -2 and every root is moved by +700 on x. Only root transforms are
	/// moved; children follow their parents.
	/// </summary>
	public IEnumerator ResetWorldToZero() {
		int step = 350;

		for (int i=0; i < 50; i++) {
			yield return null;
		}
		while(true) {
			yield return new WaitForSeconds(5);
			float quality = MUI_data.GetFloat(eSlider.GameQuality);
			if(quality <= 0.2f || quality >= 0.9f) continue;

			int tx = (int)(transform.position.x/step);
			int tz = (int)(transform.position.z/step);

			if(tx != 0 || tz != 0) {
				Vector3 offset = new Vector3(-transform.position.x, 0, -transform.position.z);
				Transform[] tran = (Transform[])FindObjectsOfType(typeof(Transform));
				foreach(Transform tr in tran) {
					if(tr.parent == null)
						tr.position = tr.position + offset;
				}
			}
		}
	}

	/// <summary>
	/// Positive a steps forward with modulo wrap; any other value steps back, wrapping 0 to the
	/// last point.
	/// </summary>
	public void NextCamera(int a) {
		if(a > 0) {
			index = (index+1)%point.Length;
		} else {
			if(index != 0) {
				index--;
			} else {
				index = point.Length-1;
			}
		}
	}

	/// <summary>
	/// In multiplayer, once the local player has lost their ships, the camera follows an enemy ship
	/// (localEnemy); otherwise it follows the player's own ship's camera centre. With no ship
	/// nothing moves.
	/// </summary>
	public void LateUpdate() {		
		Ship ship = null;
		Transform shipTr = null;
		bool localEnemy = false; //ship for localenemy player
		if(MultiplayerGame.instance && MultiplayerGame.instance.IsLocalPlayerLostShips()) {
			ship = MultiplayerGame.instance.GetOtherTeamShipToFollow();
			if(!ship)	return;
			shipTr = ship.transform;
			localEnemy = true;
		} else {
			ship = ShipControl.GetShip();
			if(!ship)	return;
			shipTr = ShipControl.GetShipCameraCenter();
		}

		// The town view takes priority over every ship mode.
		if(town) {
			TownCamera();
			return;
		}
		
		if(!ship) return;

		//custom cam dist:
		float minZoom = 0.51f*ship.sizeV.z/35;


		// minZoom above scales with ship length: sizeV.z of 70 gives 1.02. The cubemap tracks the
		// camera position so it stays centred on it.
		cubemap.transform.position = transform.position;

		if(follow != shipTr)	follow = shipTr;
		Vector3 followPos = follow.position + Vector3.up*(zoom*5);
		
		float distance = (pointsGO.transform.position - followPos).sqrMagnitude;
		// distance is squared. At deltaTime 0.02 and squared distance 100 the factor is 0.062,
		// raised to the 0.1 floor; at zero distance 10/0 is infinite and clamps to 1, snapping.
		float timeSmooth = Mathf.Clamp(Time.deltaTime*(3f + 10/distance), 0.1f, 1);
		
		// With time nearly stopped the pivot snaps instead of lerping; a zero deltaTime leaves it
		// in place.
		if(Time.timeScale < 0.1f) {
			pointsGO.transform.position = followPos;
		} else {
			if(Time.deltaTime > 0)	pointsGO.transform.position = Vector3.Lerp(pointsGO.transform.position, followPos, timeSmooth);
		}
		pointsGO.transform.rotation = Quaternion.Lerp(pointsGO.transform.rotation, follow.rotation, Time.deltaTime);

		//kostil
		if(zoom < minZoom) {
			// While following an enemy ship the look-through view is blocked.
			if(localEnemy) zoom = minZoom;
		}
		//kostil2
		float dragScale = 100f/Screen.height;
		
		//local enemy
		if(zoomFrom && zoomTo && !localEnemy) {
			// Spyglass mode: the camera sits at zoomFrom and aims 6 units above zoomTo.
			Vector3 pos = zoomFrom.position;
			transform.position = pos;
			transform.LookAt(zoomTo.position + Vector3.up*6);
			// zoomSpyglass 0 gives FOV 60 and 1 gives 3.
			myCamera.fieldOfView = 60 - zoomSpyglass*57;
			if(MUI_Input.zoom) {
				zoomSpyglass = Mathf.Clamp(zoomSpyglass + MUI_Input.zoomVal*0.1f, 0, 1);
				
			}
			// Narrows the viewport horizontally: at 1920x1080, xz is 840/3840*0.8 = 0.175, leaving
			// a width of 0.65.
			float xz = (Screen.width - Screen.height) / (2f*Screen.width)*0.8f;
			myCamera.rect = new Rect(xz, 0, 1-xz*2, 1);
		} else if (zoom < minZoom && !localEnemy) {
			ShipControl.Instance().UpdateLooker(transform.forward);
			transform.Rotate(0, ship.turnSpeed*Time.deltaTime, 0, Space.World);
			transform.position = ShipControl.Instance().Looker().position;
			if(MUI_Input.drag && moveEnabled && !LockGameInput.IsLockedCamera()) {
				transform.Rotate(0, MUI_Input.vDrag.x*dragScale, 0, Space.World);
				transform.Rotate(-MUI_Input.vDrag.y*dragScale, 0, 0);
			}
			
			// The lower bound minZoom - 0.1 lets zoom stay below minZoom; zooming out past minZoom
			// returns to the orbit view.
			if(MUI_Input.zoom && moveEnabled && !LockGameInput.IsLockedCamera())
				zoom = Mathf.Clamp(zoom - MUI_Input.zoomVal*0.2f, minZoom - 0.1f, 3);
			myCamera.rect = new Rect(0,0,1,1);
			myCamera.fieldOfView = 60;
		} else {
			myCamera.fieldOfView = 60;
			myCamera.rect = new Rect(0,0,1,1);
			if(MUI_Input.drag && moveEnabled && !LockGameInput.IsLockedCamera()) {
				// Drags with the pointer in the bottom-right quarter of the screen are ignored.
				if(Input.mousePosition.x >= Screen.width*0.75f && (Input.mousePosition.y <= Screen.height*0.25f)) {
				} else {
					freeCameraRotator.Rotate(0, MUI_Input.vDrag.x*dragScale, 0,Space.World);
					
					if(Player.IsInTown()) {
						// dict is 1 + dot(forward, -Z), between 0 and 2: facing +Z caps zoom at
						// minZoom, facing sideways at 3, facing -Z at 6 - minZoom.
						float dict = 1+Vector3.Dot(freeCameraRotator.forward, -Vector3.forward);
						zoomMax = minZoom + dict*(3f - minZoom);
						if(zoom >= zoomMax) {
							zoom = zoomMax;
							freeCameraRotator.localScale = new Vector3(zoom, zoom, zoom);
						}
					} else {
						zoomMax = 3f;
					}
					
					// Pitch crosses between view and view2 at 0 so the full range runs from 50
					// down to -30.
					if(lookDown) {
						view -= MUI_Input.vDrag.y*dragScale;//move view, camera a little bit
						if(view > 50) view = 50;
						if(view < 0) {
							view2 = view;
							view = 0;
							lookDown = false;
						}
						Vector3 angles = freeCameraRotator.localEulerAngles;
						angles.x = view;
						freeCameraRotator.localEulerAngles = angles;
					} else {
						view2 -= MUI_Input.vDrag.y*dragScale;
						if(view2 < -30) view2 = -30;
						if(view2 > 0) {
							view = view2;
							view2 = 0;
							lookDown = true;
						}
						Vector3 angles = freeCameraPos.localEulerAngles;
						angles.x = view2;
						freeCameraPos.localEulerAngles = angles;
					}
				}
			}
			if(MUI_Input.zoom && moveEnabled && !LockGameInput.IsLockedCamera()) {
				// Zoom may drop to minZoom - 0.1, which switches to the look-through mode on the
				// next frame.
				zoom = Mathf.Clamp(zoom - MUI_Input.zoomVal*0.2f, minZoom - 0.1f, zoomMax);//max cam setting
				if(zoom < minZoom) {
					if(localEnemy) zoom = minZoom;
				}
				freeCameraRotator.localScale = new Vector3(zoom, zoom, zoom);
				if(zoom < minZoom) ShipControl.Instance().LunetaLooker(ship.transform.right);
			}
			// The camera copies the free-orbit transform only after the rotator and zoom are
			// updated.
			transform.position = freeCameraPos.position;
			transform.rotation = freeCameraPos.rotation;
		}
	}

	/// <summary>
	/// Town or base camera: zoom is limited to 1..2.5, view2 and lookDown are reset so the orbit
	/// resumes looking down, and pitch is clamped to 25..80. The pivot uses a fixed 3*deltaTime
	/// factor with a 0.1 floor.
	/// </summary>
	public void TownCamera() {
		float minZoom = 1;
		float maxZoom = 2.5f;
		//camera for town or tutorial base
		if(follow != town)	follow = town;
		view2 = 0;
		lookDown = true;
		float distance = (pointsGO.transform.position - follow.position).sqrMagnitude;
		float timeSmooth = Mathf.Clamp(Time.deltaTime*3f, 0.1f, 1);
		pointsGO.transform.position = Vector3.Lerp(pointsGO.transform.position, follow.position, timeSmooth);
		pointsGO.transform.rotation = Quaternion.Lerp(pointsGO.transform.rotation, follow.rotation, Time.deltaTime);
		//minimal zoom = 1
		if(zoom < minZoom) {
			zoom = minZoom;
			freeCameraRotator.localScale = new Vector3(zoom, zoom, zoom);
		}
		//maximal zoom = 2.5
		if(zoom > maxZoom) {
			zoom = minZoom;
			freeCameraRotator.localScale = new Vector3(zoom, zoom, zoom);
		}
		float dragScale = 100f/Screen.height;
		myCamera.fieldOfView = 60;
		myCamera.rect = new Rect(0,0,1,1);

		if(MUI_Input.drag && moveEnabled && !LockGameInput.IsLockedCamera()) {
			// Drags with the pointer in the right quarter of the screen are ignored.
			if(Input.mousePosition.x >= Screen.width*0.75f) {
			} else {
				freeCameraRotator.Rotate(0, MUI_Input.vDrag.x*dragScale, 0,Space.World);
				view -= MUI_Input.vDrag.y*dragScale;//move view, camera a little bit
				view = Mathf.Clamp(view, 25, 80);
				Vector3 angles = freeCameraRotator.localEulerAngles;
				angles.x = view;
				freeCameraRotator.localEulerAngles = angles;
			}
		}
		
		if(MUI_Input.zoom && moveEnabled && !LockGameInput.IsLockedCamera()) {
			zoom = Mathf.Clamp(zoom - MUI_Input.zoomVal*0.2f, minZoom, maxZoom);
			freeCameraRotator.localScale = new Vector3(zoom, zoom, zoom);
		}
		transform.position = freeCameraPos.position;
		transform.rotation = freeCameraPos.rotation;
	}  
} // class CameraMovement
