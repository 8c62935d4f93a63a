/*
 * Cycles game speed between 1, 2.5 and 0 and shows a matching material for each. The object
 * destroys itself in a multiplayer game or, one frame after start, when the player is in a base or
 * town. Disabling restores normal speed.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class TimeManager : MonoBehaviour
{
	public Material x1;
	public Material x2;
	public Material x0;

	public virtual IEnumerator Start ()
	{
		if (MultiplayerGame.instance)
		{
			Destroy(gameObject);
			yield break;
		}
		Time.timeScale = 1;
		UpdateMaterial();
		yield return null;
		if (Player.IsInBaseOrTown())
			Destroy(gameObject);
	}

	public virtual void OnEnable ()
	{
		UpdateMaterial();
	}

	public virtual void OnDisable ()
	{
		Time.timeScale = 1;
	}

	/// <summary>
	/// Cycle order: 1 becomes 2.5, 2.5 becomes 0, 0 becomes 1.
	/// </summary>
	public virtual void ChangeTime ()
	{
		if (Time.timeScale > 1)
		{
			Time.timeScale = 0;
		}
		else
		{
			if (Time.timeScale < 1)
			{
				Time.timeScale = 1;
			}
			else
			{
				Time.timeScale = 2.5f;
			}
		}
		UpdateMaterial();
	}

	public virtual void Update ()
	{
		if (Input.GetKeyDown(KeyCode.P))
		{
			// Any speed other than 1, including 2.5, becomes 1; speed 1 becomes 0.
			if (Time.timeScale != 1)
			{
				Time.timeScale = 1;
			}
			else
			{
				Time.timeScale = 0;
			}
			UpdateMaterial();
		}
	}

	/// <summary>
	/// Below 1 shows x0, above 1 shows x2, exactly 1 shows x1.
	/// </summary>
	public virtual void UpdateMaterial ()
	{
		if (Time.timeScale < 1)
		{
			renderer.material = x0;
		}
		else
		{
			if (Time.timeScale > 1)
			{
				renderer.material = x2;
			}
			else
			{
				renderer.material = x1;
			}
		}
	}
}
