// Stands in for a rendering helper that computes mesh tangents for a normal-mapped shader: draws nothing here, accepts any mesh.
using UnityEngine;

public class Tangent : MonoBehaviour
{
	public void CreateTangent(Mesh mesh)
	{
	}
}
