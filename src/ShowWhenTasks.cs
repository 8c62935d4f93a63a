using UnityEngine;

[System.Serializable()]
	public class ShowWhenTasks : MonoBehaviour {

	public eTask[] task;
	public bool pulse;
	private float time;
	private Vector3 scale;
	private BoxCollider box;
	private float timer;
	private bool show;
	
	public ShowWhenTasks() {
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
	
		if((time+0.5f) < Time.time) {
			time = Time.time;
			// dont do it every frame (is slow)
			
			// set visibility
			show=false;
			// Visible when the current task matches any entry in the list; an empty list hides the
			// object.
			foreach(eTask t in task)
			if(Player.task==(int)t) {
				show=true;
				break;
			}
		
			renderer.enabled=show;
			// The collider is switched together with the renderer so hidden markers take no
			// clicks.
			if(box)box.enabled=show;
		
		}
		// fast exit
		if(!pulse)return;
		if(!show)return;
	
		// update timer
		if(Time.timeScale>0)timer+=Time.deltaTime*3/Time.timeScale;
	
		// pulse object
		transform.localScale = scale * (1.1f + 0.2f * Mathf.Sin(timer) );
	}
}
