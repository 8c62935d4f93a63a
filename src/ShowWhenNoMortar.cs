using UnityEngine;

[System.Serializable()]
	public class ShowWhenNoMortar : MonoBehaviour {

	public bool pulse;
	private float time;
	private Vector3 scale;
	private float timer;
	private bool show;
	
	public ShowWhenNoMortar() {
		pulse=true;
	}

	public  void Awake () {
	
		// scale
		scale=transform.localScale;
		
		// don't show on start
		renderer.enabled=false;
		time=Time.time;
	}

	public  void Update () {
	
		// dont show every frame (is slow)
		if(time+1<Time.time) {
			time=Time.time;
		
			this.show=false;
			// Shown in a base or town during task 27 while the current ship lacks the mortar
			// upgrade; it needs an active ship.
			if(Player.task==27 && Player.IsInBaseOrTown() 
			&& !ShipControl.GetShip().manifest.upgrade.Has(eUpgrade.mortar))
				show=true;
		
			// set visibility
			renderer.enabled=show;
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
