/*
 * Renders the sky layer into a cubemap on request, assigns it as _Cube to a set of materials, and
 * can pass it on for diffuse convolution. RenderCubemap acts only when called with this
 * component's id; it picks the face size from screen height and starts UpdateCubemap for all
 * faces. A disabled camera is created once at cubeCamera's position and then reused. The cubemap
 * is created once, at the size current at that moment.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class SkyCubemapRenderer : MonoBehaviour {

	public Transform cubeCamera;		
	/// <summary>
	/// Overwritten by RenderCubemap: 256 below 500 pixels of screen height, 512 below 700,
	/// otherwise 1024.
	/// </summary>
	public int cubemapSize = 128;
	
	public int id;

	public Color bkg;
	
	public Cubemap cubemap;
	
	private Camera cam;
	
	public Material[] mat;
	
	public bool callDiffuseConverter;
	
	public void Start () {
	}
	
	public void SetBkgColor(Color c) {
		bkg = c;
	}
	
	public void RenderCubemap(int i) {
		
		if (i != id) return;
		
		if (Screen.height < 500) cubemapSize = 256;
		else if (Screen.height < 700) cubemapSize = 512;
		else cubemapSize = 1024;
		
		// 63 sets the six low bits, one per cube face.
		StartCoroutine(UpdateCubemap(63)); // all sides
	}
	
	public IEnumerator UpdateCubemap (int faceMask) {
		
		if( !cam ) {
			
			var go = new GameObject( "CubemapCamera", typeof(Camera) );
			go.transform.position = cubeCamera.position;
			go.transform.rotation = Quaternion.identity;
			
			
			cam = go.GetComponent<Camera>();
			cam.farClipPlane = 2500; 
			cam.nearClipPlane = 1;
			cam.clearFlags = CameraClearFlags.Color;
			
			// The background colour is copied only when the camera is created, so later
			// SetBkgColor calls don't reach an existing camera.
			cam.backgroundColor = bkg;
			cam.cullingMask = LayerMask.GetMask("Sky");
			// Kept disabled so it renders only through RenderToCubemap.
			cam.enabled = false;		
		}
			
		cam.transform.position = cubeCamera.position;
		
		// Once created, the cubemap keeps its size even if a later call picks a different
		// cubemapSize.
		if(!cubemap)
			cubemap = new Cubemap( cubemapSize, TextureFormat.RGB24, false );
		
		cam.RenderToCubemap( cubemap, faceMask );
		
		foreach (Material m in mat) {
			m.SetTexture( "_Cube", cubemap );
		}
		
		if (callDiffuseConverter) {
			// Waits one frame before the convolution, which needs a ComputeDiffuseEnvironmentMap
			// component on this object.
			yield return null;
			
			gameObject.GetComponent<ComputeDiffuseEnvironmentMap>().ComputeConvolution( cubemap );
		}
	}
	
	/// <summary>
	/// The camera's object and the cubemap are created at runtime, and ExecuteInEditMode needs
	/// DestroyImmediate, so they are released when the component is disabled.
	/// </summary>
	public void OnDisable () {
		if( cam ) DestroyImmediate( cam.gameObject );
		DestroyImmediate( cubemap );
	}
}
