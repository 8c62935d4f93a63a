/*
 * Sets the player's home party from a UI index and flags every flag for refresh.
 */
using UnityEngine;

[System.Serializable]
public class ChooseParty : MonoBehaviour 
{

	public virtual void SetParty(int p)
	{
		// The int comes from UI callers and is cast to `eParty` unchecked.
		Player.SetHomeParty( (eParty)p);
		Flag.updateFlags = true;
	}
}
