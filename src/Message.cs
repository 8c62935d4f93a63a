/*
 * Shows one on-screen message box through static calls on the single instance. Show sets the text
 * and an expiry time, LateUpdate resizes and repositions the background on the next update, and
 * Hide runs once the time passes.
 */
using System;
using UnityEngine;

[Serializable]
public class Message : MonoBehaviour
{
	public Message()
	{
		time = 30000;
	}
	
	public virtual void Awake()
	{
		inst = this;
		renderer.enabled = false;
		myParent = transform.parent;
		Hide();
	}
	
	/// <summary>
	/// Moves the box up to its grandparent only while it is still under its original parent, so
	/// repeated calls do not climb further. ScopeOff restores the original parent.
	/// </summary>
	public static void ScopeOn()
	{
		if (inst.transform.parent == inst.myParent) {
			inst.transform.parent = inst.transform.parent.parent;
		}
	}
	
	public static void ScopeOff()
	{
		inst.transform.parent = inst.myParent;
	}
	
	public static void Hide()
	{
		if (!inst)
			return;
		// Pushes the expiry far ahead, so LateUpdate does not call Hide again every frame.
		inst.time = Time.time + 100000;
		inst.bkg.SetActive(false);
		inst.text.gameObject.SetActive(false);
	}
	
	public static void Show(string t)
	{
		if (!inst)
			return;
		// The default delay of 10000 seconds keeps the message up until it is hidden or replaced.
		Show(t, 10000);
	}
	
	public static void Show(string t, float delay)
	{
		if (!inst)
			return;
		// The scale is reset here because UpdateBkg multiplies it by MUI_data.scale, which would
		// otherwise compound on each Show.
		inst.transform.localScale = new Vector3(1, 1, 1);
		inst.time = Time.time + delay;
		inst.text.gameObject.SetActive(true);
		inst.bkg.SetActive(true);
		inst.text.text = t;
		inst.updateBkg = true;
	}
	
	public virtual void UpdateBkg()
	{
		updateBkg = false;
		Vector3 size = inst.text.renderer.bounds.size;
		inst.bkg.transform.localScale = new Vector3(size.x + 0.5f, size.y + 0.2f, 1);
		if (inst.bkg.activeInHierarchy)
			inst.bkg.SendMessage("Calculate");
		// Places the box's top near y 5.2 by lowering it by half the scaled text height.
		float height = 5.2f - size.y * MUI_data.scale * 0.5f;
		var localPos = inst.transform.localPosition;
		localPos.y = height;
		inst.transform.localPosition = localPos;
		inst.transform.localScale = inst.transform.localScale * MUI_data.scale;
	}
	
	public virtual void LateUpdate()
	{
		if (updateBkg)
			UpdateBkg();
		if (time < Time.time)
			Hide();
	}

	public TextMesh text;
	public GameObject bkg;
	[NonSerialized]
	private static Message inst;
	private float time;
	private Transform myParent;
	private bool updateBkg;
}
