/*
 * Moves a transform's local position by MUI_Input drag deltas and clamps it to a rectangle. The
 * rectangle is centred at the original local position plus startOffset and extends half of size
 * each way, scaled by the transform's local scale; Awake halves size, and SetSize halves its
 * argument likewise. Update, ScrollTo, ResetScroll and UpdateZoom each load pos, run Clamp and
 * write it back.
 */
using UnityEngine;

public class MUI_Scroll : MonoBehaviour
{
	public bool resetOnDisable	= false;
	public bool scaleSpeed		= false;
	
	public Vector2 size			= new Vector2(5, 5);
	public Vector2 startOffset	= new Vector2(5, 5);
	public float speed			= 5;
	
	public Vector4 boundary		= new Vector4(0, 0, 1, 1);
	public bool useBoundary;
	
	private Vector3 orgPos;
	private Vector3 center;
	private Vector3 pos;
	
	private Vector2 sizeMin		= new Vector2();
	private Vector2 sizeMax		= new Vector2();
	
	void Awake()
	{
		// size holds half-extents from here on; e.g. size (10, 4) at scale 1 allows 5 in x and 2
		// in y each way from center.
		size /= 2;
		
		sizeMin.x = sizeMax.x = size.x;
		sizeMin.y = sizeMax.y = size.y;
		
		orgPos = transform.localPosition;
		center = orgPos;
		center.x += startOffset.x;
		center.y += startOffset.y;
	}
	
	void Start ()
	{
		ResetScroll();
	}	
	
	void OnDisable()
	{
		if(resetOnDisable) ResetScroll();
	}
	
	public void ResetOrgPos(Vector3 org)
	{
		orgPos = org;
	}
	
	/// <summary>
	/// Sets only the extent below center in y, in the same half-extent units.
	/// </summary>
	public void SetSizeMinY(float y)
	{
		sizeMin.y = y;
	}
	
	public void SetSize(Vector2 _size)
	{
		size = _size / 2.0f;
		
		sizeMin.x = sizeMax.x = size.x;
		sizeMin.y = sizeMax.y = size.y;
	}
	
	/// <summary>
	/// center picks up the new offset only on the next ResetScroll.
	/// </summary>
	public void SetOffset(Vector2 _offset)
	{
		startOffset = _offset;
		
		sizeMin.x = sizeMax.x = size.x;
		sizeMin.y = sizeMax.y = size.y;
	}
	
	public void ResetScroll()
	{
		center = orgPos;
		center.x += startOffset.x;
		center.y += startOffset.y;
		
		transform.localPosition = orgPos;
		pos = transform.localPosition;
		// clamp
		Clamp();
		transform.localPosition = pos;
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(transform.position + new Vector3(startOffset.x, startOffset.y, 0), 
			new Vector3(size.x, size.y, 0.1f));
	}
	
	void Update()
	{
		if(MUI_Input.drag)
		{
			if(useBoundary)
			{
				// Pointer position normalised to 0..1 of the screen; frames where it lies outside
				// boundary (xMin, yMin, xMax, yMax) are ignored.
				float ux = (Input.mousePosition.x * 1.0f / Screen.width);
				float uy = (Input.mousePosition.y * 1.0f / Screen.height);
				
				bool inBounds = true;
				if(ux < boundary.x || 
					uy < boundary.y ||
					ux > boundary.z ||
					uy > boundary.w) inBounds = false;
				
				if(!inBounds) return;
			}
			
			float _speed = 1;
			if(scaleSpeed) _speed = 1 / (MUI_data.scale);
			
			pos = transform.localPosition;
			Vector3 dragV3 = MUI_Input.vDrag;
			// Dividing by screen height keeps drag speed independent of resolution; with
			// scaleSpeed it is also divided by MUI_data.scale.
			pos += dragV3 * _speed * speed / Screen.height;
			
			// clamp
			Clamp();
			
			transform.localPosition = pos;
		}
	}
	
	public void ScrollTo(float x, float y)
	{ 
		pos = transform.localPosition;
		// Coordinates are negated: scrolling to point x places the transform at -x.
		pos.x = -x; pos.y = -y;
		
		// clamp
		Clamp();
		
		transform.localPosition = pos;
	}
	
	public void Clamp()
	{
		float nSizeMin_x = sizeMin.x * transform.localScale.x;
		float nSizeMin_y = sizeMin.y * transform.localScale.y;
		float nSizeMax_x = sizeMax.x * transform.localScale.x;
		float nSizeMax_y = sizeMax.y * transform.localScale.y;
		
		pos.x = Mathf.Clamp(pos.x, center.x - nSizeMin_x, center.x + nSizeMax_x);
		pos.y = Mathf.Clamp(pos.y, center.y - nSizeMin_y, center.y + nSizeMax_y);
	}

	public void UpdateZoom()
	{
		pos = transform.localPosition;
		
		// clamp
		Clamp();
		
		transform.localPosition = pos;
	}
}
