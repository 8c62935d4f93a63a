using UnityEngine;

/// <summary>
/// An options check: Click flips its MUI_data check; the mark object shows it.
/// </summary>
public class MUI_Checkbox : MonoBehaviour
{
	public eCheck val;
	public GameObject mark;
	
	void OnEnable()
	{
		if (mark) mark.SetActive(MUI_data.Get(val));
	}
	
	void Click()
	{
		MUI_data.Set((int)val, !MUI_data.Get(val));
		OnEnable();
	}
}
