using System;
using UnityEngine;

/// <summary>
/// A die: Throw sets it rolling for a while, then it settles with a face 1..6 from Random turned
/// up. A die that is hidden counts as settled and keeps its face.
/// </summary>
[Serializable]
public class Dice : MonoBehaviour
{
	public float rollTime = 1.5f;
	public float spinSpeed = 720;

	private int face = 1;
	private bool rolling;
	private float settleTime;

	private static Vector3[] faceUp = new Vector3[] {
		new Vector3(0, 0, 0), new Vector3(90, 0, 0), new Vector3(0, 0, 90),
		new Vector3(0, 0, -90), new Vector3(-90, 0, 0), new Vector3(180, 0, 0) };

	public virtual void Throw()
	{
		gameObject.SetActive(true);
		face = UnityEngine.Random.Range(1, 7);
		rolling = true;
		settleTime = Time.time + rollTime * UnityEngine.Random.Range(0.8f, 1.2f);
	}

	/// <summary>A die still rolling settles soon after a shake.</summary>
	public virtual void Shake()
	{
		if (rolling)
			settleTime = Mathf.Min(settleTime, Time.time + 0.2f);
	}

	public virtual bool IsReady()
	{
		return !rolling || !gameObject.activeInHierarchy;
	}

	public virtual int Result()
	{
		return face;
	}

	public virtual void Update()
	{
		if (!rolling)
			return;
		if (Time.time < settleTime)
		{
			transform.Rotate(spinSpeed * Time.deltaTime, spinSpeed * 0.7f * Time.deltaTime, 0);
			return;
		}
		rolling = false;
		transform.localRotation = Quaternion.Euler(faceUp[face - 1]);
	}
}
