/*
 * Maps a square handle's local x within a unit-wide slider to a 0..1 value stored in MUI_data
 * under val, with margin/2 of dead space at each end.
 */
using UnityEngine;

public class MUI_Slider : MonoBehaviour
{
	public Transform square;
	
	public eSlider val;
	public float margin = 0.2f;
	
	void OnEnable()
	{
		square.parent = transform;
		UpdateSquarePos();
	}
	
	void UpdateSquarePos()
	{
		Vector3 pos = square.localPosition;
		pos.x = -0.5f + margin/2.0f + (MUI_data.GetFloat(val) * (1.0f-margin));
		pos.y = 0;
		pos.z = -0.01f;
		square.localPosition = pos;
	}

	void Down()
	{
		Process();
	}
	
	void Click()
	{
		Process();
	}
	
	void MoveSlider()
	{
		Process();
	}
	
	void Process()
	{
		square.position = MUI_Input.hitPointMUI;
		Vector3 pos = square.localPosition;
		pos.x = Mathf.Clamp(pos.x, -0.5f + margin/2.0f, 0.5f - margin/2.0f);
		// Inverse of UpdateSquarePos: e.g. margin 0.2 and handle x 0.1 give (0.1 + 0.4) / 0.8 =
		// 0.625.
		MUI_data.SetFloat(val, (pos.x + 0.5f - margin/2.0f) / (1.0f-margin));
		UpdateSquarePos();
	}
}
