using System;
using UnityEngine;

/// <summary>
/// A check box: a click flips isChecked, shows or hides the check mark and tells the target
/// function (with the new state as a bool) on the target object.
/// </summary>
[Serializable]
public class CloudSave_Checkbox : MonoBehaviour
{
	public bool isChecked;
	public GameObject checkMark;
	public GameObject target;
	public string function = string.Empty;

	public virtual void Update()
	{
		if (checkMark && checkMark.activeSelf != isChecked)
			checkMark.SetActive(isChecked);
	}

	public virtual void Click()
	{
		isChecked = !isChecked;
		Update();
		if (target && function.Length > 0)
			target.SendMessage(function, isChecked);
	}
}
