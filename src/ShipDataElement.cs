/*
 * Holds one ship prefab's stats. In Awake it derives the global id, purpose and port fee from the
 * object's name suffix and its type. ShipData later fills the gun counts for each direction
 * through SetGuns, and the getters combine these stats with the optional Manifest upgrades.
 */
using UnityEngine;
using System;

[Serializable]
public class ShipDataElement : MonoBehaviour
{
	public int id;					// id[100..500]
	public eShipType type = eShipType.cutter;
	private eShipPurpose purpose;	// назначение
	public Vector3 speed;			// rotate/forward max speeds/ускорения
	public int Crew;					// crew in fort mode
	public float deadAngle=20;		// deadzone angle in degree (from -a to a)
	private int portFee=1;		// цена прибытия ^_^
	public int hull=15;
	public int sail=10;
	public int cargo=8;
	private int[] guns;
	public  eUpgrade[] upgrade;		// стандартные улучшения
	public  eUpgrade[] blockUpgrade;// заблокированные улучшения, заменяют стандартные
	private GameObject prefab;	// корабль префаб
	
	public void  Awake()
	{
		// Names ending in ')', such as Unity's "(Clone)" suffix, skip this setup, so the type
		// offset is not added to the id a second time.
		if (name[name.Length-1]==')')
			return;
		prefab=this.gameObject;
		string[] s=(this.gameObject.name.Split('_'));
		// The number after the last underscore is the raw id, so "Name_12" gives 12. Below 50 is
		// civil, below 80 is military and anything higher is premium, while the cargo type
		// overrides all three.
		id=Int32.Parse(s[s.Length-1]);

		if (type==eShipType.cargo) purpose=eShipPurpose.cargo;
		else if (id<50) purpose=eShipPurpose.civil;
		else if (id<80) purpose=eShipPurpose.military;
		else purpose=eShipPurpose.premium;
		
		int typeIndex=(int)type;

		id+=ShipData.shipTypeID[typeIndex];
		portFee=ShipData.portFee[typeIndex];
	}
	
	public  bool HasUpgrade(eUpgrade type)
	{
		if (upgrade!=null)
		foreach(eUpgrade u in upgrade)
			if (u==type)
			return true;
		return false;
	}
	
	public  GameObject GetPrefab()
	{
		return prefab;
	}
		
	public  int GetPortFee()
	{
		return portFee;
	}
		
	public  eShipPurpose GetPurpose()
	{
		return purpose;
	}
		
	public  float GetDeadAngleCos(Manifest m)
	{
		return Mathf.Cos(GetDeadAngle(m)*Mathf.PI/180);
	}
	
	public  float GetDeadAngle(Manifest m)
	{
		if (m==null) return deadAngle;
		// manevr2 is checked first: a 20 degree angle becomes 18 with it, and 19 with manevr
		// alone.
		if (m.upgrade.Has(eUpgrade.manevr2)) // Cabotage Rig2
			return deadAngle*0.9f;
		else if (m.upgrade.Has(eUpgrade.manevr)) // Cabotage Rig
			return deadAngle*0.95f;
		return deadAngle;
	}

	public  void SetGuns(int dir, int i)
	{
		// The four slots are created on first use, and the getters need SetGuns to have run first.
		if (guns==null) guns=new int[4];
		guns[dir]=i;
	}

	public  int GetGunsCount(int i)
	{
		return guns[i];
	}

	public  int GetGuns(int i)
	{
		return guns[i];
	}

	/// <summary>
	/// Slots 0 and 1 are always counted, while slots 2 and 3 are added only when front or back is
	/// set.
	/// </summary>
	public  int GetTotalGunsCount(bool front=true,bool back=true)
	{
		int a=guns[0]+guns[1];
		if (front) a+=guns[2]; if (back) a+=guns[3];
		return a;
	}

	public  int GetInitialTotalGunsCount()
	{
		return GetTotalGunsCount(HasUpgrade(eUpgrade.cannonFront), HasUpgrade(eUpgrade.cannonBack));
	}
	
	public bool HasBlockedUpgrade(eUpgrade bu)
	{
		foreach(eUpgrade u in blockUpgrade)
			if (u==bu)
				return true;
		return false;
	}
}
