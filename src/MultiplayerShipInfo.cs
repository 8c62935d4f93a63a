/// <summary>
/// Describes one ship taking part in a match; Copy overwrites all four fields from another
/// instance.
/// </summary>
[System.Serializable]
public class MultiplayerShipInfo
{
	public eShipType type;
	public int localIndex;      // fromPlayerToApp
	public int uid;    // fromPlayerToApp
	public string save; // fromApplicationToPlayers

	public virtual void Copy(MultiplayerShipInfo val)
	{
		type = val.type;
		localIndex = val.localIndex;
		uid = val.uid;
		save = val.save;
	}
}
