/*
 * Writes the target URL into this object's TextMesh, downloads it with WWW in a coroutine started
 * from Start, and then replaces the text with the response body.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class ConnectionTest : MonoBehaviour
{
	public string url;
	
	public virtual void Start()
	{
		StartCoroutine_Auto( GetText() );
	}
	
	public virtual IEnumerator GetText()
	{
		TextMesh tm = ( TextMesh ) GetComponent( typeof( TextMesh ) );
		tm.text = "Connecting to: " + url;
		
		WWW www = new WWW( url );
		yield return www;
		tm.text = www.text;
	}
}
