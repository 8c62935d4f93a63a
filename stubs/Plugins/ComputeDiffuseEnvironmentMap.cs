// Stands in for a rendering helper that convolves a cubemap into a diffuse environment map: draws nothing here.
using UnityEngine;

public class ComputeDiffuseEnvironmentMap : MonoBehaviour
{
	public void ComputeConvolution(Cubemap cubemap)
	{
	}
}
