/// <summary>
/// Turns the assigned window on at start; Click points CameraMovement.town at a TownCenter object
/// when one exists.
/// </summary>
[System.Serializable]
public class InitBuildings : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject window;
    public virtual void  Start (){
        window.SetActive(true);
    }
    public virtual void  Click (){
        var pTown = UnityEngine.GameObject.Find("TownCenter");
        if(pTown)
            CameraMovement.town = pTown.transform;
    }
}
