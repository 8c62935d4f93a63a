/*
 * On Click, fades the screen out over fadeTime, waits that long and then loads sceneName. The busy
 * flag ignores clicks while a load is pending.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class MUI_click_LoadScene_Fade : MonoBehaviour
{
	public string sceneName;
	public float fadeTime;
	bool busy;
	
	public MUI_click_LoadScene_Fade()
	{
		sceneName = "";
		fadeTime = 1;
	}
	public virtual void Click()
	{
		StartCoroutine_Auto( LateLoad() );
	}
	
	public virtual IEnumerator LateLoad()
	{
		if ( busy ) yield break;
		busy = true;
		
		Fade.Out( fadeTime );
		yield return new WaitForSeconds( fadeTime );
		
		busy = false;
		Application.LoadLevel( sceneName );
	}
}
