using UnityEngine;
using System;

[System.Serializable]
public class CheckAppInstalled : MonoBehaviour {
  public String bundleID = string.Empty;
 
  public String customParam = string.Empty;
 
  [NonSerialized]
  [HideInInspector]
  public bool isInstalled = false;
 
  [NonSerialized]
  [HideInInspector]
  public Boo.Lang.ICallable resultCallback;
 
  public virtual void Start() {
    // Stays false whenever the Android calls throw, e.g. outside Android.
    isInstalled = false;
   
    AndroidJavaObject launchIntent = null;
    //if the bundle is null, isInstalled will be false so we don't have to worry
    try{
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager") ;
        // getLaunchIntentForPackage yields null for an app that is not installed.
        launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage",bundleID) ;  } 
    catch(Exception)
    {}
      //check if the application is installed or not
      if (launchIntent != null)
        isInstalled = true;
      //see if we have a callback attached 
     if (resultCallback != null)
        resultCallback.Call(new object[] {this});
      // A one-shot check: the object removes itself after the callback.
      Destroy(gameObject);
  }
}
