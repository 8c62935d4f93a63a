// Stands in for a mesh-combining helper (MergeMeshNow merges a hierarchy's meshes into one for drawing): merges nothing here.
using UnityEngine;

public class MeshMerger : MonoBehaviour
{
	public void MergeMeshNow()
	{
	}
}
