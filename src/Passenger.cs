using UnityEngine;

/// <summary>
/// A passenger travelling to another town (not saved); area -1 means none aboard.
/// </summary>
[System.Serializable]
public class Passenger
{
	public int area = -1;
	public int fare;

	public virtual bool Has()
	{
		return area >= 0;
	}

	/// <summary>
	/// The line added to the destination's map label.
	/// </summary>
	public virtual string GetLocationText()
	{
		return "\n" + Trl.Get("tPassenger");
	}

	/// <summary>
	/// Takes a passenger to another town (Map's pick of the day) if the fleet can sail there; the
	/// fare is the distance in miles. True when taken.
	/// </summary>
	public virtual bool Take()
	{
		int a = Map.GetRandomTownExept(Player.area);
		Location l = Map.GetLocation(a);
		if (!l || !Player.CanSailTo(a, l.party))
			return false;
		area = a;
		fare = Map.GetDistanceInMiles(Player.area, a);
		return true;
	}

	/// <summary>
	/// On arrival pays the fare scaled by the town's passenger price, writes it into textEnd and
	/// lets the passenger off; true when that happened.
	/// </summary>
	public virtual bool Check(TextMesh textEnd)
	{
		if (!Has() || Player.area != area)
			return false;
		int pay = (int)(fare * Player.PassengersPriceMul());
		Player.gold += pay;
		if (textEnd)
			textEnd.text = Trl.Get("tPassengerArrived") + "\n" + Trl.Get("tGold") + " +" + pay;
		area = -1;
		fare = 0;
		return true;
	}
}
