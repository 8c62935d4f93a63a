/// <summary>
/// Drives a ship's wake particles from its speed. Start waits a frame, takes the Ship on the
/// parent, destroys itself if there is none, and makes a left emitter by mirroring the right one.
/// Update then sets rotation, emission rate and start speed every frame from Ship.GetSpeed,
/// returning early while no ship is set.
/// </summary>
[System.Serializable]
public class Killwater : UnityEngine.MonoBehaviour {
    public UnityEngine.ParticleSystem bowRight = null;
    public UnityEngine.ParticleSystem bowLeft = null;
    public UnityEngine.ParticleSystem center = null;
    public UnityEngine.ParticleSystem right = null;
    UnityEngine.ParticleSystem left;
    Ship ship;
    int speed;
    public virtual System.Collections.IEnumerator  Start (){
        // Yielding once means the parent lookup runs a frame after this component starts.
        yield return null;
        ship = ((Ship)(this.transform.parent.GetComponent(typeof(Ship))));
        if(!ship){
            UnityEngine.Object.Destroy(this.gameObject);
            yield break;
        }
        var copy = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(right.gameObject, right.transform.position, right.transform.rotation)));
        copy.transform.parent = this.transform;
        var localPos = copy.transform.localPosition;
        // Negating local x puts the copy on the opposite side of this object.
        localPos.x = localPos.x * -1;
        copy.transform.localPosition = localPos;
        left = ((UnityEngine.ParticleSystem)(copy.GetComponent(typeof(UnityEngine.ParticleSystem))));
        speed = ((int)(left.startSpeed));
        // The left copy's speed is negated, matching the -v / 32 that Update later sets.
        left.startSpeed = left.startSpeed * -1;
    }
    public virtual void  Update (){
        if(!ship)
            return;
        var angle = UnityEngine.Mathf.Deg2Rad * this.transform.eulerAngles.y;
        right.startRotation = angle;
        left.startRotation = angle + UnityEngine.Mathf.PI;
        var v = ship.GetSpeed();
        int n;
        // Below 0.4 nothing is emitted; otherwise the rate is half the speed, truncated, so speed
        // 7 gives 3, and the bow emitters 75.
        if(v < 0.4f)
            n = 0;
        else
            n = ((int)(v / 2));
        right.emissionRate = n;
        left.emissionRate = n;
        center.emissionRate = n;
        bowRight.emissionRate = n * 25;
        bowLeft.emissionRate = n * 25;
        right.startSpeed = v / 32;
        left.startSpeed = -v / 32;
    }
}
