/*
 * Shifts and scales the shared material's main texture so the map image lines up with this
 * object's position and size. Because sharedMaterial is used, every renderer sharing that material
 * changes too.
 */
using System;
using UnityEngine;

[Serializable]
public class MapMaterialPos : MonoBehaviour
{
	public MapMaterialPos()
	{
		pos = new Vector2(-0.413f, 0.33f);
		mapScale = 1.5f;
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void UpdateMaterial()
	{
		// With mapScale 1.5 the factor is 0.015, so an object 10 units wide gets a texture tiling
		// of 0.15.
		float scale = mapScale / 100;
		Vector2 offset = pos + new Vector2(transform.position.x - transform.localScale.x, transform.position.y - transform.localScale.y) / 2 * scale;
		renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
		renderer.sharedMaterial.mainTextureScale = scale * new Vector2(transform.localScale.x, transform.localScale.y);
	}

	public Vector2 pos;
	public float mapScale;
}
