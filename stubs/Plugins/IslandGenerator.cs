// Stands in for the island terrain generator of the area prefabs (a mesh and collider built from a height map, seed and
// random shape): builds no terrain here; the island's collider is placed by the scene setup.
using UnityEngine;

public class IslandGenerator : MonoBehaviour
{
	public void SetSeed(int s)
	{
	}

	public void SetHMap(Texture t)
	{
	}

	public void InitRandom()
	{
	}
}
