using UnityEngine;

/// <summary>
/// Scales its object by MUI_data.scale on UpdateScale, which a screen sends after resetting the
/// scale to 1.
/// </summary>
public class MUI_setup_Scale : MonoBehaviour
{
	public void UpdateScale()
	{
		transform.localScale = transform.localScale * MUI_data.scale;
	}
}
