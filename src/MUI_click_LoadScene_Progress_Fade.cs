/*
 * On Click, fades out, optionally shows a translated hint, and waits just under fadeTime. It then
 * shows a full-screen ad when Player.canShowAdsInCurrentTrip is set. Finally it loads sceneName
 * through LoadingLevel when async is set, or through Application.LoadLevel otherwise.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class MUI_click_LoadScene_Progress_Fade : MonoBehaviour
{
	public string sceneName;
	public float fadeTime;
	public bool async;
	public bool showLoadingText;
	
	bool busy;
	
	public MUI_click_LoadScene_Progress_Fade()
	{
		sceneName = "";
		fadeTime = 1;
		showLoadingText = true;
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
		
		if ( showLoadingText )
		    Fade.SetText( Trl.Get( "tHint" + Fade.hint ) );
		
		yield return new WaitForSeconds( fadeTime - 0.01f );

		busy = false;

		if (Player.canShowAdsInCurrentTrip)
		{
			DevConsole.Log("canShowAdsInCurrentTrip -> ShowTripFullScreen");
			GameAdsController.ShowTripFullScreen();
		}

		if ( async )
			LoadingLevel.LoadLevel( sceneName, async );
		else
			Application.LoadLevel( sceneName );
	}
}
