using UnityEngine;

[System.Serializable()]
	public class ShowWhenSkillPoints : MonoBehaviour {

	public float time;

	public  void Awake () {
	
		// don't show on start
		time = Time.time + 0.5f;
		renderer.enabled=false;
	}

	public  void Update () {
		
		// dont show every frame (is slow)
		if(time>Time.time)return;
		// Visibility is checked every half second.
		time = Time.time + 0.5f;
		
		// set visibility
		if(!Player.IsInBaseOrTown() || Player.GetSkillPoints()<1)
			renderer.enabled=false; else renderer.enabled=true;
	}
}
