using UnityEngine;

/// <summary>
/// The HUD's wheel: while the pointer holds it, the active ship's rudder is set by where it is held, from hard to port (-38)
/// at its left edge to hard to starboard (38) at its right edge; let go, the rudder eases back by itself. MUI_Input reports
/// the press (Down) and a move over it (MoveSlider), as for a slider.
/// </summary>
public class SteeringWheel : MonoBehaviour
{
	bool held;
	float stern;
	
	void Down()
	{
		held = true;
		Process();
	}
	
	void MoveSlider()
	{
		Process();
	}
	
	void Process()
	{
		// Local x runs from -0.5 to 0.5 across the wheel.
		float x = transform.InverseTransformPoint(MUI_Input.hitPointMUI).x;
		stern = Mathf.Clamp(x * 2, -1, 1) * 38;
	}
	
	void Update()
	{
		if (!Input.GetMouseButton(0)) held = false;
		if (held && ShipControl.GetShip()) ShipControl.GetShip().SetStern(stern);
	}
}
