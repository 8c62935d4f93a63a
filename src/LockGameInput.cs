/*
 * Counts the enabled instances that lock input keys or the camera, using two static counters
 * shared by every instance. Each lock is active while its counter is above zero.
 */
using System;
using UnityEngine;

[Serializable]
public class LockGameInput : MonoBehaviour
{
	public bool lockInputKeys;
	public bool lockCamera;
	[NonSerialized]
	protected static int lockedInputKeysCounter;
	[NonSerialized]
	protected static int lockedCameraCounter;
	
	public LockGameInput()
	{
		lockInputKeys = true;
		lockCamera = true;
	}
	
	public static bool IsLockedInputKeys() 
	{
		return lockedInputKeysCounter > 0;
	}

	public static bool IsLockedCamera()
	{
		return lockedCameraCounter > 0;
	}

	public virtual void OnEnable()
	{
		if ( lockInputKeys )
			lockedInputKeysCounter++;
		if ( lockCamera )
			lockedCameraCounter++;
	}
	
	/// <summary>
	/// Each decrement pairs with the increment OnEnable made under the same flag. A count that
	/// drops below zero is reset to 0 and logged.
	/// </summary>
	public virtual void OnDisable()
	{
		if ( lockInputKeys )
		{
			lockedInputKeysCounter--;
			
			if ( lockedInputKeysCounter < 0 )
			{
				lockedInputKeysCounter = 0;
				Debug.LogError( "lockedInputKeysCounter - Something wrong" );
			}
		}

		if ( lockCamera )
		{
			lockedCameraCounter--;
			
			if ( lockedCameraCounter < 0 )
			{
				lockedCameraCounter = 0;
				Debug.LogError( "lockedCameraCounter - Something wrong" );
			}
		}
	}
}
