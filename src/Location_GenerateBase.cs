/// <summary>
/// Sets up a base battle area. Awake seeds the island from the player's area, reseeds Unity's
/// random generator from the time, puts the enemy start at a free spot around the player start, and
/// puts the player's attack start around the enemy. Free spots come from downward sphere casts at
/// random points on growing rings; crate points come from casting inward from a 1000-unit ring.
/// </summary>
[System.Serializable]
public class Location_GenerateBase : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject island;
    public UnityEngine.Transform startPlayer;
    public UnityEngine.Transform startEnemy;
    public UnityEngine.Transform startPlayerAttack;
    public UnityEngine.Texture[] hmap;
    [System.NonSerialized]
    public static UnityEngine.GameObject floatingCrate;
    public virtual void  Awake (){
        island.SendMessage("SetSeed", Player.area);
        // The player's area wraps over the height maps, so area 7 with 3 maps uses hmap[1].
        island.SendMessage("SetHMap", hmap[Player.area % hmap.Length]);
        island.SendMessage("InitRandom");
        // Start positions use this time-based seed, not the area seed sent to the island.
        UnityEngine.Random.seed = ((int)(UnityEngine.Time.time));
        startEnemy.position = GetFreeRandomPointAround(startPlayer.position, 400, 100);
        startPlayerAttack.position = GetFreeRandomPointAround(startEnemy.position, 200, 100);
    }
    public virtual UnityEngine.Vector3  GetRandomPointAround (UnityEngine.Vector3 pos, float radius){
        // Components from 1 to 100 keep the direction strictly between the axes before the random
        // flips.
        var u = new UnityEngine.Vector3(UnityEngine.Random.Range(1.0f, 100.0f), 0, UnityEngine.Random.Range(1.0f, 100.0f));
        u = u.normalized * radius;
        // x and z are each flipped at random, so points fall all around the centre.
        if(UnityEngine.Random.Range(0, 2) > 0)
            u.x *= -1;
        if(UnityEngine.Random.Range(0, 2) > 0)
            u.z *= -1;
        return pos + u;
    }
    /// <summary>
    /// Tries rings from startRadius in 50-unit steps below 1200, so 400 gives 16 tries. A point is
    /// free when a sphere cast from height 300 down 355 units hits nothing. If no try is free, the
    /// centre is returned.
    /// </summary>
    public virtual UnityEngine.Vector3  GetFreeRandomPointAround (UnityEngine.Vector3 pos, float startRadius, float sphereRadius){
        var fStart = pos;
        UnityEngine.Vector3 v;
        for(float radius = startRadius; radius < 1200; radius += 50) {
            var hit = new UnityEngine.RaycastHit();
            v = GetRandomPointAround(pos, radius);
            v.y = 300;
            if(!UnityEngine.Physics.SphereCast(v, sphereRadius, -UnityEngine.Vector3.up, out hit, 355)) {
                v.y = 0;
                return v;
            }
        }
        return fStart;
    }
    public virtual UnityEngine.Vector3  GetCrateRandomPointAround (UnityEngine.Vector3 pos){
        var fpos = pos;
        // Makes 34 attempts; each casts a 3.5-radius sphere from a random point 1000 units out
        // toward pos and returns the first hit at y 0, or pos if nothing is hit.
        for(var radius = 200; radius < 1200; radius += 30) {
            var hit = new UnityEngine.RaycastHit();
            var v = GetRandomPointAround(pos, 1000);
            var dir = pos - v;
            v.y = 0;
            if(UnityEngine.Physics.SphereCast(v, 3.5f, dir.normalized, out hit, 1000)) {
                fpos = hit.point;
                fpos.y = 0;
                return fpos;
            }
        }
        return fpos;
    }
}
