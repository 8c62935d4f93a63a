/*
 * Animates one sail of a ship and tracks its wear. Start walks up the parents to find the owning
 * Ship, sorts the sail into group 0 or 1 and marks whether it is a lower sail, then registers it
 * with ship.AddSail. After three frames it sets ready. From then on, Update reads the group's fold
 * from the ship, takes damage now and then from the ship's shared sailDamage pool for that group,
 * and rescales the transform by sail type to fake wind. RepairSail takes a repair budget and
 * returns what it did not use.
 */
using System.Collections;
using UnityEngine;

public class Sail : MonoBehaviour {

    public SailType sailType;
    public float mulShape = 1.0f;
    public float mulMove = 0.3f;
    public bool forceBack;

    /// <summary>
    /// Group index used with ship.AddSail, GetSailFold and sailDamage; Start only ever sets 0 or 1.
    /// </summary>
    private int back;
    private bool lowerSail;

    /// <summary>
    /// Base scale captured once in Start. Update multiplies from it each frame, so the changes
    /// never add up over frames.
    /// </summary>
    private Vector3 scale = new Vector3(1, 1, 1);
    private float offset;
    private float speed = 1.0f;
    /// <summary>
    /// Wind fold for square and trapez sails, held between 0.1 and 1.
    /// </summary>
    private float fold;

    private bool ready;
    private Ship ship;

    // For damageable sails
    private float state = 1;
    private float stateRand = 1;
    private float checkDamageTime = 5.0f; // Start delay with A LOT of time :)

    [System.NonSerialized]
    [HideInInspector]
    public Material materialNormal;

    /// <summary>
    /// Static, so every sail shares one damaged material; Start loads it only while it is still
    /// null.
    /// </summary>
    [System.NonSerialized]
    private static Material materialDamaged;

    public float sail;

    public IEnumerator Start() {

        // Cache normal material as we will change current one
        materialNormal = renderer.material;

        // Load only once damaged material
        if (materialDamaged == null)
            materialDamaged = Resources.Load("Materials/sails_damaged") as Material;

        if (materialDamaged == null)
            Debug.LogError("Sail material not found: Materials/sails_damaged");

        Transform parent = this.transform;
        // The sail's own transform is skipped; the walk stops at the first ancestor with a Ship or
        // past the root.
        while (parent && !ship) {
            parent = parent.parent;
            if (parent)
                ship = parent.GetComponent<Ship>();
        }

        // With no ship the component removes itself, and ready stays false, so Update returns
        // early.
        if (!parent || !ship) {
            Debug.LogError("Sail not parented to ship");
            Destroy(this);
            yield break;
        }

        RigElement rigE = gameObject.GetComponent<RigElement>();
        if (rigE) {
            // Lower sails also obey ship.GetLowerSailFold. Main and mizzen mast sails go to group
            // 1, except fok sails on the main mast; a cutter's fore-mast gafel also goes to group
            // 1, and forceBack overrides everything.
            if (rigE.level == RigLevel.deck && sailType != SailType.gafel) lowerSail = true;
            if (rigE.level == RigLevel.first && sailType == SailType.fok) lowerSail = true;
            if (rigE.segment == RigSegment.grot_mast || rigE.segment == RigSegment.bezan_mast) back = 1;
            if (rigE.segment == RigSegment.grot_mast && sailType == SailType.fok) back = 0;

            if (ShipData.Get(ship.manifest.typeID).type == eShipType.cutter && rigE.segment == RigSegment.fore_mast && sailType == SailType.gafel)
                back = 1;
        }
        if (forceBack) back = 1;
        ship.AddSail(back);

        // Until ready is set, Update does nothing; the base scale and the random flutter are read
        // only after these three frames.
        yield return null;
        yield return null;
        yield return null;

        ready = true;

        scale = transform.localScale;
        // A random speed and phase per sail keep the sails from fluttering in step.
        speed = Random.Range(1.5f, 2.1f);
        offset = Random.Range(0, 2.5f);
    }

    public bool IsBack() {
        return back > 0;
    }

    // This function receives the amount that we could repair, and it returns the unused amount
    public float RepairSail(float val) {
        if (state >= 1.0f) // We are repaired! Well, it went totally lost :)
            return val;

        // Required amount to be "perfect"
        float required = 1.0f - state;
        float destVal = 0.0f;

        // Example: state 0.6 and val 0.5 give required 0.4, so destVal is 0.4, state becomes 1.0
        // and 0.1 is returned.
        if (val > required) // We can repair it totally
            destVal = required;
        else    // We will repair as much as possible
            destVal = val;

        state += destVal;

        // At 0.8 or above the cached normal material comes back. Below that the current material
        // stays, with its alpha set to state.
        if (state >= 0.8f && materialNormal)
        {
            // Uses normal material
            renderer.material = materialNormal;
        }
        else
        {
            Color color = renderer.material.GetColor("_Color");
            color.a = Mathf.Min(1.0f, state);
            renderer.material.SetColor("_Color", color);
        }

        // Return the value we did not use
        return val - destVal;
    }

    public void Update() {
        if (!ready) return;

        // The effective fold is the group's fold, capped by the lower-sail fold for lower sails.
        float sailFold = ship.GetSailFold(back);
        if (lowerSail)
            sailFold = Mathf.Min(sailFold, ship.GetLowerSailFold());

        // Check state of sails
        if (checkDamageTime < Time.time && sailFold > 0.5f)
        {
            // Schedule next check
            checkDamageTime = Time.time + Random.Range(0.3f, 0.7f);

            if (ship.sailDamage[back] > 0 && state > 0)
            {
                // Maximum damage: (ship.sailDamage[back]) - it is the damage we will receive
                state -= ship.sailDamage[back];
                // This sail takes the group's whole pending damage. Any excess beyond its state
                // goes back into the pool for the next sail of the group. Example: state 0.3 and
                // damage 0.5 give state -0.2, so the pool becomes 0.2 and state becomes 0.
                ship.sailDamage[back] = 0;

                // Too much? That was the latest sail down then
                if (state < 0)
                {
                    ship.sailDamage[back] = -state;
                    state = 0.0f;
                }

                // Done!
                if (state < 0.9f)
                {
                    // Below 0.9 the sail switches to the damaged material, keeps the normal tint,
                    // and sets alpha to state so wear shows as transparency.
                    renderer.material = materialDamaged;

                    // Copy color
                    renderer.material.color = materialNormal.color;

                    Color color = renderer.material.GetColor("_Color");
                    color.a = Mathf.Min(1.0f, state);
                    renderer.material.SetColor("_Color", color);
                }

            }
        }

        Vector3 ltscale;
        switch (sailType) {
            case SailType.square:
            case SailType.trapez:

                // 1. fold to wind
                ltscale = scale;
                float wind = Vector3.Dot(transform.forward, Weather.windDir);

                // When the sail faces along the wind, the dot is positive and the fold grows;
                // otherwise it shrinks, changing by the dot per second.
                fold = Mathf.Clamp(fold + wind * Time.deltaTime, 0.1f, 1.0f);
                float f = Mathf.Min(fold, sailFold);

                // Belly depth is the base depth times mulShape plus mulMove times Wind(). Depth
                // and height are then scaled by min(fold, sailFold). A trapez sail's width falls
                // to 80% as fold nears 0.
                ltscale.z *= mulShape;
                ltscale.z += mulMove * Wind();

                ltscale.z *= f;
                ltscale.y *= f;
                if (sailType == SailType.trapez) ltscale.x *= (0.8f + (fold * 0.2f));
                transform.localScale = ltscale;

                break;
            case SailType.gafel:

                // 1. fold to wind
                wind = Vector3.Dot(transform.right, Weather.windDir);

                ltscale = scale;

                ltscale.x *= mulShape;
                ltscale.x += mulMove * Wind();

                ltscale.x *= sailFold;
                ltscale.z *= sailFold;
                ltscale.y *= 0.7f + (sailFold * 0.3f);

                // The sign of x follows which side the wind hits. wind * -5 saturates at |dot|
                // 0.2; a gafel then lifts any |x| under 0.1 to +0.1.
                ltscale.x *= Mathf.Clamp(wind * -5, -1f, 1f);
                if (Mathf.Abs(ltscale.x) < 0.1f) ltscale.x = 0.1f;

                transform.localScale = ltscale;
                break;
            case SailType.fok:
                wind = Vector3.Dot(transform.right, Weather.windDir);

                ltscale = scale;
                // Fok width flutters between 1.0 and 1.2 times the base width.
                ltscale.x *= 1.1f + 0.1f * Mathf.Sin(Time.time * speed + offset);

                ltscale.x *= Mathf.Clamp(wind * -5, -1f, 1f);

                ltscale.x *= sailFold;
                ltscale.y *= sailFold;

                transform.localScale = ltscale;
                break;
        }
    }

    /// <summary>
    /// One plus sines of amplitude 0.8, 0.1 and 0.1 at speed, 2×speed and 3×speed, so the result
    /// stays between 0 and 2.
    /// </summary>
    public float Wind() {
        return 1.0f + Mathf.Sin(Time.time * speed + offset) * 0.8f +
            Mathf.Sin(Time.time * 2 * speed + offset / 2) * 0.1f +
            Mathf.Sin(Time.time * 3 * speed + offset / 3) * 0.1f;
    }

}
