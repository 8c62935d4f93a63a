/*
 * Stores up to 32 upgrade flags and saves them as one integer bitmask string, where bit i holds
 * flag i.
 */
using System;
using UnityEngine;

[Serializable]
public class Upgrade
{
	public bool[] u;

	public virtual void Init()
	{
		u = new bool[32];
		for (int i = 0; i < 32; i++)
			u[i] = false;
		Print("Upg init");
	}

	public virtual string GetSaveString()
	{
		// Flags 0 and 3 give 1 + 8 = 9, saved as "9". Flag 31 makes the number negative, which
		// int.Parse reads back.
		int bits = 0;
		for (int i = 0; i < 32; i++)
		{
			if (u[i])
				bits += 1 << i;
		}
		Print("Upg save [" + bits + "] ");
		return string.Empty + bits;
	}

	public virtual void LoadFromString(string str)
	{
		if (u == null)
			Init();
		int bits = int.Parse(str);
		for (int i = 0; i < 32; i++)
			u[i] = ((bits >> i) & 1) > 0;
		Print("Upg Load [" + str + "] ");
	}

	public virtual bool Has(int i)
	{
		// Flag 0 always counts as owned; before Init every other flag reads as false.
		return i == 0 ? true : (u == null || u.Length < 32) ? false : u[i];
	}

	public virtual bool Has(eUpgrade i)
	{
		return Has((int)i);
	}

	public virtual void Add(int i)
	{
		u[i] = true;
	}

	public virtual void Remove(int i)
	{
		u[i] = false;
	}

	public virtual void Print(string t)
	{
	}

	public static int Num()
	{
		return 30 - 1;
	}

	public static int SkillNum()
	{
		return 30 - 1;
	}

	public virtual int Count()
	{
		int count = 0;
		for (int i = 0; i < 32; i++)
		{
			if (u[i])
				count++;
		}
		return count;
	}
}
