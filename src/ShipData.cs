/*
 * Builds one persistent registry of ship profiles from child ShipDataElement objects and answers
 * static lookups by id. Awake collects and hides the elements. Start, spread over frames behind a
 * progress label, sets up each prefab's batteries, records its gun counts, fills the per-type
 * range strings and then loads "sea". A second copy of the object destroys itself and loads "sea"
 * at once. The static methods read the shared inst, and the pickers filter by purpose and by
 * shipMap against a map level.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
/**<summary>Ship prefabs info.\n Компонент: префабы кораблей, с информацией о таранном уроне, бонусах и т.п.\n Used in/используется в: SceneSystem.</summary>*/
public class ShipData : MonoBehaviour
{
	public ShipDataElement[] data;	// ссылки на корабли
	public TextMesh text;
	
	// static properties
	static ShipData inst;	// ссылка на конфиг кораблей
	
	/// <summary>
	/// Indexed by eShipType and added to a prefab's raw id in ShipDataElement.Awake, so type index
	/// 2 with name suffix 12 gives id 212, and id%100 gives back 12.
	/// </summary>
	public static int[] shipTypeID = {0, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600};
	/// <summary>
	/// Indexed by eShipType; the pickers offer a type only when its value is at most the requested
	/// map level.
	/// </summary>
	public static int[] shipMap = {0,0,0,0, 1,1, 2, 3,4,5, 6,6, 7, 4,3,2, 5};
	public static int[] portFee = {0, 0,1,1, 2,2, 3, 4, 6, 8,15,20,30,   4,   4, 2,   4}; // База цены прибытия
	public static int[] tier = {-1, 1,1,1, 2,2, 3, 4, 5, 6, 7, 7, 7, 5, 4, 3, 5}; // тир для учебки и энциклопедии
	/// <summary>
	/// Filled in Start with one line per ship type, holding either a single value or "min-max".
	/// </summary>
	public static string sailText=string.Empty, hullText=string.Empty, crewText=string.Empty, cannonText=string.Empty, cargoText=string.Empty;
	
	public virtual void  Awake()
	{
		// inst is set only in Start, so this branch runs for a copy created after the first
		// registry has started; that copy hides its children, destroys itself and loads "sea".
		if (inst)
		{
			text.text=Trl.Get("tLoadingIslands");
			foreach(Transform obj in transform)
				obj.gameObject.SetActive(false);
			Destroy(gameObject);
			Application.LoadLevel("sea");
			return;
		}
		DontDestroyOnLoad( this.gameObject );
		Component[] comps = gameObject.GetComponentsInChildren(typeof(ShipDataElement));
		// Elements are deactivated here, and Start reactivates each one for battery setup and then
		// deactivates it again, because its prefab is its own gameObject.
		data = new ShipDataElement[comps.Length];	// получаем массив с данными профилей кораблей из префабов 
		for (int i=0; i<data.Length; i++)
		{
			data[i] = (ShipDataElement) comps[i];
			data[i].gameObject.SetActive(false);
		}
	}
	
	public virtual IEnumerator Start ()
	{
		if (inst)
			yield break;
		// IsReady turns true here, before the generation loop below has finished.
		inst=this;
		string te=Trl.Get("tGenerateShips");
		for (int i=0;i<data.Length;++i)
		{
			// Percent done after this ship: 4 ships give 25, 50, 75 and 100, and the yield lets
			// the label redraw between ships.
			int pro=(i+1)*100/data.Length;
			text.text = te+" "+pro+"%";
			yield return null;
			ShipDataElement s = data[i];
			s.gameObject.SetActive(true);
			Ship sp = ((Ship)s.GetPrefab().GetComponent(typeof(Ship)));
			sp.InitBatteries(false);	// создаем батареи
			byte d;
			// Copies the four direction gun counts that InitBatteries just created;
			// GetTotalGunsCount in the pass below needs them.
			for (d=0;d<4;++d) s.SetGuns(d, sp.GetGunsCount(d));
			s.GetPrefab().SetActive(false);
		}
		yield return null;
		// Covers type indices up to 16, which matches the 17 entries of the static tables.
		for(eShipType t=eShipType.sloop;(int)t<17;++t)
		{
			int HP=9999990;
			int HPx=0;
			int sail=999990;
			int sailx=0;
			int crew=999990;
			int crewx=0;
			int guns=999990;
			int gunsx=0;
			int cargo=999990;
			int cargox=0;
			for(int i=0;i<data.Length;++i)
			if(data[i].type==t && data[i].id%100<80)
			{
				HP=Mathf.Min(HP,data[i].hull);
				HPx=Mathf.Max(HPx,data[i].hull);
				sail=Mathf.Min(sail,data[i].sail);
				sailx=Mathf.Max(sailx,data[i].sail);
				crew=Mathf.Min(crew,data[i].Crew);
				crewx=Mathf.Max(crewx,data[i].Crew);
				guns=Mathf.Min(guns,data[i].GetTotalGunsCount());
				gunsx=Mathf.Max(gunsx,data[i].GetTotalGunsCount());
				cargo=Mathf.Min(cargo,data[i].cargo);
				cargox=Mathf.Max(cargox,data[i].cargo);
			}
			// Lines are appended in type order, so line n of each string describes type n.
			if (sail==sailx)
				sailText+=sail+"\n";
			else
				sailText+=sail+"-"+sailx+"\n";
			if (HP==HPx)
				hullText+=HP+"\n";
			else
				hullText+=HP+"-"+HPx+"\n";
			if (crew==crewx)
				crewText+=crew+"\n";
			else
				crewText+=crew+"-"+crewx+"\n";
			if (guns==gunsx)
				cannonText+=guns+"\n";
			else
				cannonText+=guns+"-"+gunsx+"\n";
			if (cargo==cargox)
				cargoText+=cargo+"\n";
			else
				cargoText+=cargo+"-"+cargox+"\n";
		}
		text.text=Trl.Get("tLoadingIslands");
		Application.LoadLevel("sea");
	}
	
	public static bool IsReady()
	{
		return inst!=null;  // true==if initialized
	}
	
	public static string GetTypeName(int id)
	{
		return Trl.Get("tShipType_"+Enum.GetName(typeof(eShipType),Get(id).type));
	}
	
	public static string GetClassName(eShipType type)
	{
		return Trl.Get("tShipType_"+Enum.GetName(typeof(eShipType),type));
	}
	
	public static int GetPortFee(int id)
	{
		return Get(id).GetPortFee();
	}
	
	public static float GetRamDamage(int id)
	{
		return Get(id).hull/50f;
	}
	
	/// <summary>
	/// Searches by global id; an unknown id logs an error and returns the second entry instead.
	/// </summary>
	public static ShipDataElement Get(int id)
	{
		for (int i=0;i<inst.data.Length;++i)
			if (inst.data[i].id==id)
				return inst.data[i];
		Debug.LogError("Ship id not found: "+id);
		return inst.data[1];
	}
	
	/// <summary>
	/// Unlike Get, an unknown id returns false here without logging.
	/// </summary>
	public static bool IsMilitary(int id)
	{
		for (int i=0;i<inst.data.Length;++i)
			if (inst.data[i].id==id)
				return (inst.data[i].GetPurpose()==eShipPurpose.military);
		return false;
	}
	
	public static bool IsCargo(int id)
	{
		return Get(id).type==eShipType.cargo;
	}
	
	public static float GetUpgradePriceMul(int id)
	{
		return Get(id).hull*0.04f;
	}
	
	public static int GetHull(Manifest m)
	{
		float mul;
		// The higher quality is tested first, so it wins when both are present; hull 10 with
		// quality1 gives (int)12.0 = 12.
		if (m.upgrade.Has(eUpgrade.quality2))
			mul=1.4f;
		else if (m.upgrade.Has(eUpgrade.quality1))
			mul=1.2f;
		else
			mul=1;
		return (int)(Get(m.typeID).hull*mul);
	}

	public static int GetCrew(Manifest m)
	{
		float mul;
		if (m.upgrade.Has(eUpgrade.quality4))
			mul=1.4f;
		else if (m.upgrade.Has(eUpgrade.quality3))
			mul=1.2f;
		else
			mul=1;
		return (int)(Get(m.typeID).Crew*mul);
	}

	public static int GetMinCrew(int id)
	{
		// Truncates the result, so crew 25 gives 7.
		return (int)(Get(id).Crew*0.3f);
	}

	public static int GetSail(Manifest m)
	{
		float mul;
		if (m.upgrade.Has(eUpgrade.quality6))
			mul=1.4f;
		else if (m.upgrade.Has(eUpgrade.quality5))
			mul=1.2f;
		else
			mul=1;
		return (int)(Get(m.typeID).sail*mul);
	}

	public static int GetCargoSize(Manifest m)
	{
		float mul;
		if (m.upgrade.Has(eUpgrade.quality8))
			mul=1.4f;
		else if (m.upgrade.Has(eUpgrade.quality7))
			mul=1.2f;
		else
			mul=1;
		return (int)(Get(m.typeID).cargo*mul);
	}

	public static Vector3 GetSpeed(int id)
	{
		return Get(id).speed;
	}
	
	public static int GetRenamePrice(int id)
	{
		return 5;
	}
	
	public static int GetCivilShipForShop(int map,int area,int offset)
	{
		if (map>3) map=3;
		// t picks the t-th match, cycling through the list. With t=5 and matches A, B, C the loop
		// visits A, B, C, A, B and returns B, and t of 0 or 1 returns the first match. At least
		// one ship must match, because the loop ends only by returning.
		int t=(area+offset*3) % inst.data.Length;
		while(true)
		{
			for(int i=0; i<inst.data.Length; ++i)
			if (inst.data[i].GetPurpose()==eShipPurpose.civil && inst.data[i].type>eShipType.dhoo && shipMap[(int)inst.data[i].type]<=map)
			{
				--t;
				if (t<1)
					return inst.data[i].id;
			}
		}
	}

	public static int GetCivilShip(int map)
	{
		// The integer Random.Range leaves out its maximum, so t runs from 0 to twice the count
		// minus 1.
		int t=UnityEngine.Random.Range(0,inst.data.Length*2);
		while(true)
		{
			for(int i=0; i<inst.data.Length; ++i)
			if (inst.data[i].GetPurpose()==eShipPurpose.civil && shipMap[(int)inst.data[i].type]<=map)
			{
				--t;
				if (t<1)
					return inst.data[i].id;
			}
		}
	}
	
	public static int GetMerchantCivilShip(int map)
	{
		// Takes four draws and keeps the one with the least cargo; the strict comparison keeps the
		// earlier ship on a tie.
		int smallest=GetCivilShip(map);
		for (int i=0;i<3;++i)
		{
			int s=GetCivilShip(map);
			if(smallest!=s && Get(smallest).cargo>Get(s).cargo)
				smallest=s;
		}
		return smallest;
	}
	
	public static int GetEscortedCivilShip(int map)
	{
		// Takes five draws and keeps the ship with the most cargo.
		int largest=GetCivilShip(map);
		for (int i=0;i<4;++i)
		{
			int s=GetCivilShip(map);
			if(largest!=s && Get(largest).cargo<Get(s).cargo)
				largest=s;
		}
		return largest;
	}
	
	public static int GetEscortMilitaryShip(int map)
	{
		int largest=GetMilitaryShip(map);
		for (int i=0;i<3;++i)
		{
			int s=GetMilitaryShip(map);
			if(largest!=s && Get(largest).hull<Get(s).hull)
				largest=s;
		}
		return largest;
	}
	
	public static int GetMilitaryShip(int map)
	{
		int t=UnityEngine.Random.Range(0,inst.data.Length*2);
		while(true)
		{
			for(int i=0; i<inst.data.Length; ++i)
			if (inst.data[i].GetPurpose()==eShipPurpose.military && shipMap[(int)inst.data[i].type]<=map)
			{
				--t;
				if (t<1)
					return inst.data[i].id;
			}
		}
	}
	
	public static int GetMilitaryShipForShop(int map,int area,int offset)
	{
		if (map>3) map=3;
		int t=(area+offset*3) % inst.data.Length;
		while(true)
		{
			for(int i=0; i<inst.data.Length; ++i)
			if (inst.data[i].GetPurpose()==eShipPurpose.military && shipMap[(int)inst.data[i].type]<=map)
			{
				--t;
				if (t<1)
					return inst.data[i].id;
			}
		}
	}
	
	public static int GetPirateShip(int map)
	{
		// The choice depends only on Player.hour and Player.area. Hour 3, area 4 and 10 ships give
		// 14 % 20 = 14.
		int t=(Player.hour+Player.area)*2 % (inst.data.Length*2);
		if (map>5) map=5;
		while(true)
		{
			for(int i=0; i<inst.data.Length; ++i)
			if (inst.data[i].GetPurpose()==eShipPurpose.military && shipMap[(int)inst.data[i].type]<=map)
			{
				--t;
				if (t<1)
					return inst.data[i].id;
			}
		}
	}
	
	/// <summary>
	/// Returns the first entry of that type in child order, or 0 if there is none.
	/// </summary>
	public static int GetIDByType(eShipType type)
	{
		for (int i=0;i<inst.data.Length;++i)
			if (inst.data[i].type==type)
				return inst.data[i].id;
		return 0;
	}
	
	public static eShipType GetTypeByID(int id)
	{
		return Get(id).type;
	}
	
	public static GameObject GetPrefab(int id)
	{
		return Get(id).GetPrefab();
	}
	
	public static int GetShipsCount()
	{
		return inst.data.Length;
	}
	
	public static int GetIDByIndex(int idx)
	{
		// Returns 0 before initialization, or for an index out of range, or for an empty slot.
		if (inst==null || idx<0 || idx>=inst.data.Length || inst.data[idx]==null)
			return 0;
		return inst.data[idx].id;
	}
}
