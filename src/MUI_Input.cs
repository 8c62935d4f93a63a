using UnityEngine;

/// <summary>
/// Turns the pointer into UI events. Sits on the MUI camera ("MUI_Camera"). A press is raycast
/// through that camera: the hit object gets Down, and on release without a drag Click; a pressed
/// MUI_Slider or SteeringWheel gets MoveSlider while the pointer moves over it. Movement past a
/// few pixels is a drag (drag, vDrag in pixels this frame); two touches pinching, or the mouse
/// wheel, are a zoom (zoomVal, positive when spreading).
/// </summary>
public class MUI_Input : MonoBehaviour
{
	public static bool drag;
	public static Vector3 vDrag;
	public static bool zoom;
	public static float zoomVal;
	public static Vector3 hitPointMUI;
	
	public Camera cam;
	public float dragThreshold = 8;
	
	GameObject downObject;
	bool moved;
	bool pressed;
	Vector3 pressPos;
	Vector3 lastPos;
	float lastPinch = -1;
	
	/// <summary>
	/// True in the frame a press started (read from the pointer, so the order of updates does not
	/// matter).
	/// </summary>
	public static bool WasNowClickDown()
	{
		return Input.GetMouseButtonDown(0);
	}
	
	void Awake()
	{
		if (!cam) cam = GetComponent<Camera>();
	}
	
	void OnDisable()
	{
		drag = zoom = pressed = false;
		vDrag = Vector3.zero;
		zoomVal = 0;
		downObject = null;
	}
	
	/// <summary>
	/// The object under a screen point, seen through the MUI camera; sets hitPointMUI on a hit.
	/// </summary>
	public GameObject HitTest(Vector3 screenPos)
	{
		if (!cam) return null;
		Ray ray = cam.ScreenPointToRay(screenPos);
		RaycastHit hit;
		if (!Physics.Raycast(ray.origin, ray.direction, out hit, cam.farClipPlane, cam.cullingMask)) return null;
		hitPointMUI = hit.point;
		return hit.collider.gameObject;
	}
	
	void Update()
	{
		drag = false;
		vDrag = Vector3.zero;
		zoom = false;
		zoomVal = 0;
		
		if (Input.touchCount >= 2)
		{
			// Pinch: the change of the distance between two fingers, in screen heights.
			float d = (Input.touches[0].position - Input.touches[1].position).magnitude;
			if (lastPinch >= 0)
			{
				zoom = true;
				zoomVal = (d - lastPinch) * 10.0f / Screen.height;
			}
			lastPinch = d;
			pressed = false;
			downObject = null;
			return;
		}
		lastPinch = -1;
		
		// The mouse wheel zooms too: a notch (0.1) is a zoomVal of 1.
		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if (wheel != 0)
		{
			zoom = true;
			zoomVal = wheel * 10.0f;
		}
		
		Vector3 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			pressed = true;
			moved = false;
			pressPos = lastPos = pos;
			downObject = HitTest(pos);
			if (downObject) downObject.SendMessage("Down", SendMessageOptions.DontRequireReceiver);
		}
		else if (pressed && Input.GetMouseButton(0))
		{
			if (!moved && (pos - pressPos).magnitude > dragThreshold) moved = true;
			if (moved)
			{
				if (downObject && (downObject.GetComponent<MUI_Slider>() || downObject.GetComponent<SteeringWheel>()))
				{
					if (HitTest(pos) == downObject) downObject.SendMessage("MoveSlider");
				}
				else
				{
					drag = true;
					vDrag = pos - lastPos;
				}
			}
			lastPos = pos;
		}
		
		if (pressed && (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0)))
		{
			pressed = false;
			// A tap: released over the object it pressed, without dragging.
			if (!moved && downObject && downObject.activeInHierarchy && HitTest(pos) == downObject)
				downObject.SendMessage("Click", SendMessageOptions.DontRequireReceiver);
			downObject = null;
		}
	}
}
