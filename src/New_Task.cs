/*
 * Hides this object's renderer while TaskManager.windowOpened is set, checked on enable and every
 * frame.
 */
using System;
[Serializable]
public class New_Task : UnityEngine.MonoBehaviour
{
    [NonSerialized]
    public static int shownTask = -1;
    
    public void OnEnable()
    {
        renderer.enabled = !TaskManager.windowOpened;
    }

    public void Update()
    {
        renderer.enabled = !TaskManager.windowOpened;
    }
}
