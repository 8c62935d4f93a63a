/*
 * Renders a camera into a scaled-down render texture shown on a full-screen quad, or straight to
 * the screen, depending on the `flat_resolution` slider. `OnEnable` registers the single static
 * instance whose camera, material and quad `Change` then drives; `Change` must not be called
 * before that.
 */
using UnityEngine;

[System.Serializable]
public class ChangeResolution : MonoBehaviour 
{
	[System.NonSerialized]
	static RenderTexture renderTexture;

	public Material material;
	public GameObject quad;
	public Camera cam;
	
	[System.NonSerialized]
	public static ChangeResolution instance;

	
	[System.NonSerialized]
	public static float resolution = -1.0f;

	public virtual void OnEnable()
	{
		instance = this;
		// Resetting the cached value makes `Change` reapply the setting unless the slider reads
		// exactly −1.
		resolution = -1;
		
		Change();
		
	}
	
	/// <summary>
	/// Returns true only when the slider value differed from the cached one and was therefore
	/// applied.
	/// </summary>
	public static bool Change()
	{
	  if (MUI_data.GetFloat(eSlider.flat_resolution) != resolution )
		{
			resolution = MUI_data.GetFloat(eSlider.flat_resolution);
		
			
			if (resolution < 1 && Screen.height > 480)
			{
			  if (renderTexture)
			  {
			    renderTexture.Release();
			    Destroy(renderTexture);	
			  }
			  
			  // Scale factor: 0 gives half size and 0.5 gives three quarters, so a 1920×1080
			  // screen at 0 renders at 960×540.
			  float f = 0.5f*(1+resolution);
			  
			  renderTexture = new RenderTexture((int)(Screen.width * f), (int)(Screen.height * f),24);
			  
			  instance.material.SetTexture("_MainTex", renderTexture);
			  
			  instance.cam.targetTexture = renderTexture;
			  instance.cam.clearFlags = CameraClearFlags.SolidColor;
			  
			  instance.quad.SetActive(true);
			  
			  // Sets the quad to 10 units high and 10 × aspect wide so the texture fills the view.
			  instance.quad.transform.localScale = new Vector3(instance.quad.transform.localScale.x,10,instance.quad.transform.localScale.z);
			  
			  instance.quad.transform.localScale = new Vector3(10.0f* Screen.width / Screen.height, instance.quad.transform.localScale.y, instance.quad.transform.localScale.z);
			  
			  
			} else
			{
				
			// At full resolution, or on screens 480 pixels high or less, the camera draws directly
			// and the quad and texture are dropped.
			instance.cam.targetTexture = null;
			instance.cam.clearFlags = CameraClearFlags.Depth;

	
			instance.quad.SetActive(false);
			
		  if (renderTexture)
			{
			  renderTexture.Release();
			  Destroy(renderTexture);	
			}
			
				
				
			}
			
			
			return true;
		}
		
		return false;
	}
	
	public static string GetResolutionText()
	{
		int width = Screen.width;
		int height = Screen.height;
		// Uses the same scale as Change, so the text matches the render texture size; screens 480
		// pixels high or less render at full size.
		float f =  0.5f*(1+resolution);
		if (Screen.height <= 480) f = 1;
		
		width = (int)(width * f);
		height = (int)(height * f);
		
		return "" +width + "x"+height;
	}
}
