/*
 * Shows a quantity picker for moving cargo. StartHelper activates it and locks camera movement.
 * Print turns the level slider into an amount of 1 + slider × max and shows the total weight. End
 * sends that amount to the parent as CargoHelperEnd and hides the picker, and OnDisable then
 * restores camera movement.
 */
using UnityEngine;

[System.Serializable]
public class CargoHelper : MonoBehaviour
{
	public TextMesh sliderText;
	public TextMesh weightText;
	public Renderer icon;
	private int maxCargoAmount = 1;
	private string cargoName;
	private int weight;
	private int moveAmount;
	private int time;
	GameObject parent;
	
	public void StartHelper(int max, int w, string cname, Material iconMaterial, GameObject parentGO)
	{
		// A negative max leaves the picker inactive, so the camera stays unlocked.
		if (max < 0) return;
		gameObject.SetActive(true);
		
		parent = parentGO;
		
		weight = w;
		cargoName = cname;
		maxCargoAmount = max;
		icon.material = iconMaterial;
		
		CameraMovement.moveEnabled = false;
		
		// The weight line is shown only when a unit has a positive weight.
		weightText.transform.parent.gameObject.SetActive(w > 0);
	}
	
	public void Update()
	{
		if (time < Time.time)
		{
			time = (int)(Time.time + 0.3f);
			Print();
		}
	}
	
	public void Print()
	{
		moveAmount = (int)(1 + MUI_data.GetFloat(eSlider.level) * maxCargoAmount);
		
		sliderText.text = cargoName + "    " + moveAmount + "x";
		weightText.text = "" + (weight * moveAmount);
	}
	
	public void OnDisable()
	{
		CameraMovement.moveEnabled = true;
	}
	
	public void End()
	{
		parent.SendMessage("CargoHelperEnd", moveAmount);
		gameObject.SetActive(false);
	}
}
