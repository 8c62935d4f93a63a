/*
 * Holds six persistent integer slots and converts them to and from pipe-separated text. Slot 0 is
 * a repair kit count clamped at zero, slots 1 to 3 are flags set to 1 for premium towns, premium
 * houses and removed ads, slot 4 is a rules version and slot 5 a base-under-siege value. Every
 * accessor calls Init first if the array is missing, so any method may be called first.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Special
{
	
	/// <summary>
	/// Index meaning: 0 repair kits, 1 premium towns, 2 premium houses, 3 removed ads, 4 rules
	/// version, 5 base under siege.
	/// </summary>
	private int[] u;

	public virtual void Init ()
	{
		u = new int[6];
		for (int i = 0; i < 6; i++)
		{
			u[i] = 0;
		}
		// Leaves slot 5 at -1 rather than 0.
		ClearBaseUnderSiege();
	}

	/// <summary>
	/// Writes every slot followed by a pipe, so defaults give "0|0|0|0|0|-1|".
	/// </summary>
	public virtual string GetSaveString ()
	{
		string str = string.Empty;
		for (int i = 0; i < 6; i++)
		{
			str += u[i] + "|";
		}
		return str;
	}

	/// <summary>
	/// Only slots with a non-empty field are overwritten; short or empty fields keep the current
	/// value, and Int32.Parse throws on non-numeric text.
	/// </summary>
	public virtual void LoadFromString ( string str  )
	{
		if (u == null)
		{
			Init();
		}
		string[] fields = str.Split(new char[] { '|' });
		for ( int i = 0;(i < 6) && (i < fields.Length); i++ )
		{
			if ( fields[i].Length > 0 )
			{
				u[i] = Int32.Parse(fields[i]);
			}
		}
		// Loading a save with slot 3 set notifies the ads controller just as SetRemovedAds does.
		if (HasRemovedAds())
			GameAdsController.OnHasRemovedAds();
		// A negative saved kit count is clamped to zero after parsing.
		if (u[0] < 0)
		{
			u[0] = 0;
		}
	}

	public virtual void AddRepairKit ( int i  )
	{
		if (u == null)
		{
			Init();
		}
		// Adding a negative amount can lower the count but never below zero: 2 plus -5 gives 0.
		u[0] = u[0] + i;
		if (u[0] < 0)
		{
			u[0] = 0;
		}
	}

	public virtual int GetRepairKitCount ()
	{
		if (u == null)
		{
			Init();
		}
		return u[0];
	}

	public virtual void SetPremiumTowns ()
	{
		if (u == null)
		{
			Init();
		}
		u[1] = 1;
	}

	public virtual bool HasPremiumTowns ()
	{
		if (u == null)
		{
			Init();
		}
		return u[1] > 0;
	}

	public virtual void SetPremiumHouses ()
	{
		if (u == null)
		{
			Init();
		}
		u[2] = 1;
	}

	public virtual bool HasPremiumHouses ()
	{
		if (u == null)
		{
			Init();
		}
		return u[2] > 0;
	}

	public virtual void SetRemovedAds ()
	{
		if (u == null)
		{
			Init();
		}
		u[3] = 1;
		GameAdsController.OnHasRemovedAds();
	}

	public virtual bool HasRemovedAds ()
	{
		if (u == null)
		{
			Init();
		}
		return u[3] > 0;
	}

	public virtual void SetGameRulesVersion ( int i  )
	{
		if (u == null)
		{
			Init();
		}
		u[4] = i;
	}

	public virtual int GetGameRulesVersion ()
	{
		if (u == null)
		{
			Init();
		}
		return u[4];
	}

	public virtual void SetBaseUnderSiege ( int i  )
	{
		if (u == null)
		{
			Init();
		}
		u[5] = i;
	}

	public virtual void ClearBaseUnderSiege ()
	{
		if (u == null)
		{
			Init();
		}
		u[5] = -1;
	}

	public virtual int GetBaseUnderSiege ()
	{
		if (u == null)
		{
			Init();
		}
		return u[5];
	}
}
