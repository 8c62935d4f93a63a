using UnityEngine;

[System.Serializable()]
	public class ShowWhenTask : MonoBehaviour {

	public eTask task;
	public int subTask;
	public bool pulse;
	private float time;
	private Vector3 scale;
	private BoxCollider box;
	private float timer;
	private bool visible;
	
	public ShowWhenTask() {
		pulse=true;
	}

	public  void Awake () {
	
		// scale
		scale=transform.localScale;
		
		box = (BoxCollider)GetComponent(typeof(BoxCollider));
		
		// don't show on start
		renderer.enabled=false;
		if(box)box.enabled=false;
	}

	public  void Update () {
	
		// The check runs at most every half second; time starts at 0 so the first frame checks at
		// once.
		if(time+0.5f < Time.time) {
			time = Time.time;
			// dont do it every frame (is slow)
			
			// set visibility
			visible = (Player.task==(int)task && Player.subTask==subTask);
		
			renderer.enabled=visible;
			// The collider follows visibility so a hidden marker cannot be clicked.
			if(box)box.enabled=visible;
		
		}
		// fast exit
		if(!pulse)return;
		if(!visible)return;
	
		// update timer
		if(Time.timeScale>0)timer+=Time.deltaTime*3/Time.timeScale;
	
		// pulse object
		transform.localScale = scale * (1.1f + 0.2f * Mathf.Sin(timer) );
	}
}
