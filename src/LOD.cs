/// <summary>
/// Each frame, hides this object's renderer while CameraMovement.LOD2 is true for its position, and
/// shows it again once that turns false.
/// </summary>
[System.Serializable]
public class LOD : UnityEngine.MonoBehaviour {
    bool hidden;
    public virtual void  HideChilds (){
        hidden = true;
        this.renderer.enabled = false;
    }
    public virtual void  ShowChilds (){
        hidden = false;
        this.renderer.enabled = true;
    }
    public virtual void  Update (){
        if(hidden && !CameraMovement.LOD2(this.transform.position))
            ShowChilds();
        if(!hidden)
            if(CameraMovement.LOD2(this.transform.position))
                HideChilds();
    }
}
