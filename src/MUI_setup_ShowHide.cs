using UnityEngine;

/// <summary>
/// The screens of the MUI camera: MUISetupHideAll(true) hides them all (a message box then
/// comes up alone).
/// </summary>
public class MUI_setup_ShowHide : MonoBehaviour
{
	public GameObject[] screens;
	
	public void MUISetupHideAll(bool hide)
	{
		if (!hide || screens == null) return;
		foreach (GameObject s in screens)
			if (s) s.SetActive(false);
	}
}
