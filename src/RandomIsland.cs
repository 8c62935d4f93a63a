/*
 * On start, scales an island randomly (x and z 0.5 to 1.5, y 0.5 to 1.2). With integer
 * Random.Range, it also turns it 0 to 299 degrees and lowers it 0 to 49 units.
 */
using UnityEngine;

public class RandomIsland : MonoBehaviour {

	public void Start () {
		var s1=0.5f;
		var s2=1.5f;
		
		transform.localScale = new Vector3( Random.Range(s1,s2), Random.Range(s1,1.2f), Random.Range(s1,s2) );
		transform.Rotate(0, Random.Range(0,300), 0);
		
		
		Vector3 pos = transform.position;
		pos.y =  transform.position.y - Random.Range(0, 50);
		transform.position = pos;
	}
}
