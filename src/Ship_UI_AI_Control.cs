/*
 * Lists the player's spawned ships in this area, one cloned line per ship, and broadcasts AI-type
 * and ammo choices to every line. Camera movement is disabled while the panel is enabled and
 * restored on disable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Ship_UI_AI_Control : MonoBehaviour
{
	public float height = 0.4f;
	
	public GameObject linePrefab;
	public GameObject[] line;
	
	public GameObject linesParent;

	Manifest m;

	public void OnEnable()
	{
		StartCoroutine(BuildList());

		CameraMovement.moveEnabled = false;
	}
	
	public IEnumerator BuildList()
	{
		yield return null;
		
		linePrefab.SetActive(false);
		
		Ship[] ships = null;
		
		Manifest[] shipsM = null;
		
		int cnt;
		
		ships = Player.GetSpawnedShipsInThisArea();
		cnt = ships.Length;
		
		// Only lines beyond two grow the scroll area: five ships give 3 extra lines, a size of 3 ×
		// height and an offset of half that.
		int extraLines = cnt > 2 ? cnt - 2 : 0;
		
		gameObject.SendMessage("SetSize", new Vector2(0, extraLines * height));
		gameObject.SendMessage("SetOffset", new Vector2(0, extraLines * height / 2));
		gameObject.SendMessage("ResetScroll");
		
		line = new GameObject[cnt];
		
		for (int i = 0 ; i < line.Length ; i++)
		{
			// Each clone is placed i × height × MUI_data.scale below the prefab and scaled by the
			// same factor.
			GameObject o = (GameObject)Instantiate(linePrefab, linePrefab.transform.position - Vector3.up * i * height * MUI_data.scale, Quaternion.identity);
			o.SetActive(true);

			// ships is always filled here, so each line receives ships[i].manifest, and the
			// multiplayer flag is false because shipsM stays null.
			o.GetComponent<Ship_UI_AI_ShipLine>().Init(ships == null ? shipsM[i] : ships[i].manifest, i, shipsM != null);
			
			o.transform.localScale = o.transform.localScale * MUI_data.scale;
			
			if (linesParent)
				o.transform.parent = linesParent.transform;
			else
				o.transform.parent = transform;
			
			line[i] = o;
		}
	}

	public void OnDisable()
	{
		// The cloned lines are destroyed so that the next OnEnable can rebuild the list from
		// scratch.
		if (line != null)
		foreach (GameObject o in line)
			Destroy(o);

		CameraMovement.moveEnabled = true;
	}
	
	public void SetAIType(int i)
	{
		if (line != null)
		foreach (GameObject o in line)
		{
			if (o)
				o.SendMessage("SetAIType", i);
		}
	}
	
	public void SetAmmo(int i)
	{
		if (line != null)
		foreach (GameObject o in line)
		{
			if (o)
				o.SendMessage("SetAmmo", i);
		}
	}

	public void OnBack()
	{
	}
}
