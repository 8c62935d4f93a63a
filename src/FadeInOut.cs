/*
 * Draws a full-screen black overlay in OnGUI whose alpha changes over a duration: FadeOut goes
 * from clear to black and FadeIn from black to clear. A 1x1 texture made in Start is recoloured
 * every frame. SetFadeConstVal pins the progress to a fixed fraction until the next FadeIn or
 * FadeOut resets it to -1.
 */
using System;
using UnityEngine;

[Serializable]
public class FadeInOut : MonoBehaviour
{
	public  FadeInOut()
	{
		StartTime = -2;
		constVal = -1;
	}
	
	private Texture2D theTexture;
	private float StartTime;
	private float duration;
	private Color color;
	private bool isActive;
	private bool fadeIn;
	private float constVal;
	
	public virtual void Start()
	{
		theTexture = new Texture2D( 1, 1 );
	}
	
	public virtual void FadeIn( float dur )
	{
		FadeOut( dur );
		fadeIn = true;
		constVal = -1;
	}
	
	public virtual void FadeOut( float dur )
	{
		StartTime = Time.time;
		duration = dur;
		color = Color.black;
		isActive = true;
		fadeIn = false;
		constVal = -1;
	}
	
	public virtual void SetFadeConstVal( float val )
	{
		constVal = val;
	}

	public virtual void OnGUI()
	{
		if (!isActive) return;
		
		if ( Time.time - StartTime > duration )
		{
			isActive = false;
			return;
		}
		
		// Progress is elapsed time over duration, or constVal when it is 0 or more, and a zero
		// duration gives 1. For example, fading in with duration 2 after 0.5 s gives alpha
		// Lerp(1,0,0.25) = 0.75.
		if ( fadeIn )
			color.a = Mathf.Lerp( 1, 0, constVal < 0 ? ( duration <= 0 ? 1 : ( Time.time - StartTime ) / duration ) : constVal );
		else
			color.a = Mathf.Lerp( 0, 1, constVal < 0 ? ( duration <= 0 ? 1 : ( Time.time - StartTime ) / duration ) : constVal );
		
		theTexture.SetPixel(0, 0, color);
		theTexture.Apply();
		
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), theTexture );
	}
}
