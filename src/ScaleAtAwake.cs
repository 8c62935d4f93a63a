/*
 * Sets a uniform local scale from the scale field once, on Awake.
 */
using UnityEngine;

public class ScaleAtAwake : MonoBehaviour {

    public float scale = 100f;

    public void Awake() {
        transform.localScale = new Vector3(scale, scale, scale);
    }

}
