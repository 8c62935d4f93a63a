/*
 * Freezes and resumes game time in single-player only, resuming when destroyed.
 */
using UnityEngine;

[System.Serializable]
public class Pause : MonoBehaviour
{
	public void PauseOn()
	{
		if(!MultiplayerGame.instance) Time.timeScale=0;
	}

	public void PauseOff()
	{
		if(!MultiplayerGame.instance) Time.timeScale=1;
	}

	public void OnDestroy(){PauseOff();}
}
