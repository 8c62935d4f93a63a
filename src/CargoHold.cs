/*
 * Tracks cargo counts for a 14-slot hold whose capacity is a weight budget, and draws those counts
 * as a 7×2 grid of clickable icons. `hold[i]` is the count for cargo type `(eCargo)i`, and each
 * unit weighs `Cargo.weight[i]`. `Add` is the only path that enforces capacity, and every `Fill*`
 * method clears the hold and then goes through it. Call `Init` or `LoadFromStringTable` first:
 * most methods do nothing while `hold` is null, but `GetTotalWeight`, `CargoText`, `Show` and
 * `StartShop` index it directly. `Show` must run before `ResetButtons` or `ResetShopButtons`,
 * because it stores the callback target and creates the icons they reuse.
 */
using UnityEngine;

[System.Serializable]
public class CargoHold 
{ 

	/// <summary>
	/// Multiplies the ammo loaded by each `Fill*` method, for example 5 guns × 5 = 25 balls in
	/// `FillMerchant`.
	/// </summary>
	int shipGuns = 5;

	/// <summary>
	/// Weight capacity of the hold, not a slot count.
	/// </summary>
	int size;
	
	int[] hold;
	

	/// <summary>
	/// One icon per slot; an entry stays null when its slot was empty at the time `Show` ran.
	/// </summary>
	GameObject[] buttons;

	
	GameObject display;
	
	/// <summary>
	/// Shared by every hold and loaded only once, on the first `Show`.
	/// </summary>
	static GameObject icon;
	
	static GameObject MUICamera;
	
	
	
	
	/// <summary>
	/// Grid column for each slot; together with `posy`, slots 0–6 form the top row and 7–13 the row
	/// below.
	/// </summary>
	[System.NonSerialized]
	public static int[] posx = new int[]{0,1,2,3,4,5,6,0,1,2,3,4,5,6};
	
	[System.NonSerialized]
	public static int[] posy = new int[]{0,0,0,0,0,0,0,1,1,1,1,1,1,1};
	
	public virtual void Init (int isize)
	{
		size = isize;
		
		// Fixed at 14 slots whatever `isize` is; `isize` only sets the weight capacity.
		hold = new int[14];

		
		for (int i = 0; i < hold.Length; i ++)
		{
			hold[i] = 0;
		}
	}
	
	public virtual void SetGuns (int g)
	{
		shipGuns = g;
	}
	
	public virtual void ExpandBy (int amount)
	{
		size += amount;
		
	}
	
	public virtual void Clear()
	{
		for (int i = 0; i < hold.Length; i ++)
		{
			hold[i] = 0;
		}
	}
	
	public virtual int GetSize()
	{
		return size;
	}
	
	public virtual void SetSize (int i)
	{
		size = i;
	}
	
	/// <summary>
	/// Produces the size followed by all 14 counts, each ending in a comma, for example
	/// "100,5,0,…,0,". `LoadFromStringTable` reads this back once the string is split on commas.
	/// </summary>
	public virtual string GetSaveString()
	{
		string s = string.Empty + size + ",";
		
		foreach (int i in hold)
		{
			s+= "" + i +",";
		}
		
		return s;
	}
	
	/// <summary>
	/// Reads the size from `s[i]` and the counts from `s[i+1]` to `s[i+14]`; `i` is a local copy,
	/// so the caller's index does not move.
	/// </summary>
	public virtual void LoadFromStringTable (string[] s, int i)
	{
		size = int.Parse(s[i]);

		
		hold = new int[14];
		for (int j = 0; j < 14; j ++)
		{
			hold[j] = int.Parse(s[i+1]);
			i++;
		}
		
		
	}
	
	
	
	public virtual void ClearSlot( int i)
	{
		if (hold == null)
			return;
		hold[i] = 0;
	}
	
	public virtual int GetCount( eCargo type )
	{
		if (hold != null)
			return hold[(int)type];
		
		return 0;
	}
	
	
	
	/// <summary>
	/// Sums count × unit weight, for example 10 balls of weight 2 plus 3 of weight 5 gives 35.
	/// </summary>
	public virtual int GetTotalWeight()
	{
		int total = 0;
		for (int i = 0; i < 14; i ++)
		{
			total += hold[i] * Cargo.weight[i];
		}
		return total;
	}
	
	public virtual int GetTotalSellCargoValue()
	{
		int value = 0;
		for (int i = 0; i < 14; i ++)
		{
			value += hold[i] * Cargo.SellPrice(i);
		}
		return value;
	}
	
	/// <summary>
	/// Integer division rounds down to whole units, for example size 100, used 40, unit weight 3
	/// gives 60 / 3 = 20.
	/// </summary>
	public virtual int GetFreeSpaceFor( eCargo type)
	{
		if (hold != null)
			return (size - GetTotalWeight()) / Cargo.weight[(int)type];
		return 0;
	}
	
	public virtual int GetFreeSpace()
	{
		if (hold != null)
			return (size - GetTotalWeight());
		return 0;
	}
	
	/// <summary>
	/// Returns how many units did not fit; 0 means all were stored.
	/// </summary>
	public virtual int Add( eCargo type, int i)
	{
		
		if (hold == null)
		  return i;
	
		
		
		// Example: 20 units fit and 25 are asked for, so 20 are stored and 5 are returned.
		int poss = GetFreeSpaceFor(type);
		if (poss >= i)
		{
			hold[(int)type] += i;
			return 0;
		} else
		{
			hold[(int)type] += poss;
			return (i - poss);
		}
	}
	
	
	public virtual void FillMerchant()
	{
		if (hold == null)
			return;
		
		Clear();
		
		// Ammo comes first, so it takes weight before the random civil cargo is sized.
		int maxAmmo = shipGuns * 5;
		
		
		Add (eCargo.ball, maxAmmo);
		Add (eCargo.chainball, maxAmmo);
		
		eCargo ct = Cargo.GetRandomCivilCargo();
		
		// Sized from the full capacity rather than the space left; `Add` then caps the amount to
		// what actually fits.
		int v = size / Cargo.weight[ (int)ct];
		
		// The integer `Random.Range` excludes its maximum, so this gives between a quarter and
		// just under half of the full-hold amount.
		Add( ct, Random.Range( v/ 4, v/ 2 ) );
		
		ct = Cargo.GetRandomCivilCargo();
		
		v = size / Cargo.weight[ (int)ct];
		
		Add( ct, Random.Range( 1, v/ 4 ) );
	}
	
	public virtual void FillEscortedMerchant()
	{
		if (hold == null)
			return;
		
		Clear();
		
		int maxAmmo = shipGuns  * 6;
		
		Add (eCargo.ball, maxAmmo);
		Add (eCargo.chainball, maxAmmo);
		
		eCargo ct = Cargo.GetRandomCivilCargo();
		
		int v = size / Cargo.weight[ (int)ct];
		
		Add( ct, Random.Range( v/ 4, v/ 2 ) );
		
		ct = Cargo.GetRandomCivilCargo();
		
		v = size / Cargo.weight[ (int)ct];
		
		Add( ct, Random.Range( 1, v/ 4 ) );

		ct = Cargo.GetRandomCivilCargo();
		
		v = size / Cargo.weight[ (int)ct];
		
		Add( ct, Random.Range( 1, v/ 4 ) );
		
		ct = Cargo.GetRandomCivilCargo();
		
		v = size / Cargo.weight[ (int)ct];
		
		Add( ct, Random.Range( 1, v/ 4 ) );	
		
	}
	
	public virtual void FillTaxShip()
	{
		if (hold == null)
			return;
		
		Clear();
		
		int maxAmmo = shipGuns  * 7;
		
		Add (eCargo.ball, maxAmmo);
		Add (eCargo.chainball, maxAmmo);
		
		eCargo ct = Cargo.GetRandomCivilCargo();
		
		int v = size / Cargo.weight[ (int)ct];
		
		Add( ct, Random.Range( v/ 4, v/ 2 ) );
		
		ct = Cargo.GetRandomCivilCargo();
		
		v = size / Cargo.weight[ (int)ct];
		
		Add( ct, Random.Range( v/ 4, v/ 2 ) );
		
		ct = Cargo.GetRandomCivilCargo();
		
		v = size / Cargo.weight[ (int)ct];
		
		Add( ct, Random.Range( v/ 4, v/ 2 ) );
		
		ct = Cargo.GetRandomCivilCargo();
		
		v = size / Cargo.weight[ (int)ct];
		
		Add( ct, Random.Range( v/ 4, v/ 2 ) );	
	}
	
	public virtual string CargoText()
	{
		string s = string.Empty;
		// Builds text such as "ball 25, wood 4, " listing only non-empty slots, using the enum
		// names.
		for ( eCargo i = eCargo.ball; (int)i < 14; i ++)
		{
			if (hold[(int)i] > 0)
				s+= i + " " +hold[(int)i] + ", ";
		}
		
		return s;
	}
	public virtual void FillMilitary()
	{
		if (hold == null)
			return;
		
		Clear();
		
		int maxAmmo = shipGuns * 8;
		
		Add (eCargo.ball, maxAmmo);
		Add (eCargo.chainball, maxAmmo);
		Add (eCargo.crewball, maxAmmo);

		eCargo type = eCargo.wood;
		
		// The float `Random.Range` is cast to int, so this gives up to about 20% of capacity in
		// wood, rounded down.
		Add( type, (int)Random.Range(0, size * 0.2f  / Cargo.weight[ (int)type]) );
		
		type = eCargo.sailCloth;
		
		Add (type, (int)Random.Range(0, size * 0.2f / Cargo.weight[ (int)type]) );
	}
	

	
	
	public virtual void FillFloatingCargo()
	{
		if (hold == null)
			return;
		
		Clear();
		
		eCargo type = Cargo.GetRandomCivilCargo();
		
		// A random amount of up to half the capacity for each of three random civil types; the
		// draws may repeat a type, in which case the amounts add up.
		Add( type, (int)Random.Range(1, size*0.5f  / Cargo.weight[ (int)type]) );
		
		type = Cargo.GetRandomCivilCargo();
		
		Add (type, (int)Random.Range(1,  size * 0.5f / Cargo.weight[ (int)type]) );
		
				
		type = Cargo.GetRandomCivilCargo();
		
		Add (type, (int)Random.Range(2,  size * 0.5f / Cargo.weight[ (int)type]) );
	}
	
	public virtual void StartShop()
	{
		// Counts are written straight into `hold` without going through `Add`, so capacity is not
		// checked; the 50000 capacity leaves room to spare.
		Init(50000);
		
		for (int i = 0; i < 14; i ++)
		{
			// With weight 10, for example, this gives 1 to 99 units.
			hold[i] = Random.Range(1, 1000 / Cargo.weight[i]);
		}
	}
	
	Vector3 buttonPos;
	
	GameObject buttonGO;
	string buttonFun;

	/// <summary>
	/// Keeps the arguments so that `ResetButtons` can rebuild the grid with the same callback.
	/// </summary>
	public virtual void Show(Vector3 v, GameObject callGO, string callFun)
	{
		buttonPos = v;
		buttonGO = callGO;
		buttonFun = callFun;
		
		if (display)
		  Hide();
		
		if (!icon)
		  icon = (GameObject)Resources.Load("cargo/cargo_icon");
		
		if (!MUICamera)
		  MUICamera = GameObject.Find("MUI_Camera");
		
		display = new GameObject();
		
		// Places the parent one unit in front of the UI camera; the icons themselves are
		// positioned in world space from `v`.
		display.transform.position = MUICamera.transform.position + MUICamera.transform.forward;
		
		buttons = new GameObject[hold.Length];	
		
		for (int i = 0; i < hold.Length; i ++)
		{
			// Rows go downward, 1.7 units apart, and columns 1.5 units apart, both scaled by the
			// UI scale.
			float y = posy[i]*1.7f * MUI_data.scale;	
			float x = posx[i]*1.5f * MUI_data.scale;
			
			
			GameObject go = (GameObject)GameObject.Instantiate(icon, new Vector3(x,-y,0) + v, Quaternion.identity);
			
			go.transform.localScale *= MUI_data.scale;
			
			go.transform.parent = display.transform;
			
			Transform t = go.transform.Find("Text");
			((TextMesh)t.GetComponent(typeof( TextMesh))).text = string.Empty;
			
			// Only non-empty slots get a material, a button entry and click wiring; the click
			// passes the slot index as its parameter.
			if (hold[i] > 0)
			{
			  go.renderer.material = Cargo.GetIcon( (eCargo)i );
			  
			  buttons[i] = go;
			  
				go.SendMessage("MUI_SetGameObject",  callGO);
				go.SendMessage("MUI_SetFunction", callFun);
				go.SendMessage("MUI_SetParam", i);
				
				((TextMesh)t.GetComponent(typeof( TextMesh))).text = "" + hold[i];
				
			}
		}
		
	}
	
	
	/// <summary>
	/// Returns the column count for `l` items: `ceil(l/2)` below 19 and `ceil(l/3)` from 19 up. For
	/// example, 7 gives 4 and 20 gives 7.
	/// </summary>
	public virtual int GetL(int l)
	{
	
		int n = 0;
		int r = 0;
		if (l < 19)
		{
			n = l/2;
						
			if (2*n >= l)
			  r = n;
			else
			  r = n+1;
			  
		} else
		{
			n = l/3;			
			if (3*n >= l)
				r = n;
			else
				r = n+1;
		}
		
		return r;
	}
	

	
	
	/// <summary>
	/// Centres column `i % L` around 0; for example, `L` = 4 with i = 5 gives 1 − 2 + 0.5 = −0.5,
	/// and `L` = 7 with i = 9 gives 2 − 3 = −1.
	/// </summary>
	public virtual float GetX(int i, int l)
	{
		l = GetL(l);
		
		if ((l % 2)<= 0)
		  return i%l - l/2 + 0.5f;
		
		return (float)(i%l - l/2);
	}
	
	public virtual float GetY(int i, int l)
	{
		// Row index, using integer division by the column count.
		return (float)(i/GetL(l));
	}


	public virtual void Hide()
	{
	  if (display)
		{
		  // Destroying the parent also removes every icon parented under it.
		  Object.Destroy(display);
		  display = null;
		}
	}
	
	public virtual void ResetButtons()
	{
		Hide();
		Show(buttonPos, buttonGO, buttonFun);
	}
	
	/// <summary>
	/// Turns the existing icons into shop labels that read "buy / sell", coloured dark red if the
	/// item is expensive, dark green if cheap, and black otherwise. It does nothing if `Show` has
	/// not built a display.
	/// </summary>
	public virtual void ResetShopButtons()
	{
		if (!display)
		  return;

		for (int i = 0; i < hold.Length; i ++)
		{
			
			GameObject go = buttons[i];
					
				if (go)
				{
				  go.renderer.material = Cargo.GetIcon((eCargo)i );
				  
			
				
				  Transform t = go.transform.Find("Text");
						
				  int s = Cargo.SellPrice(i);
				  int b = Cargo.BuyPrice((eCargo)i);
				
				  ((TextMesh)t.GetComponent(typeof( TextMesh))).text = "" + b +" / "+ s;
				  
				if (Cargo.IsExpensive(i))
					((TextMesh)t.GetComponent(typeof( TextMesh))).color = new Color(0.6f,0.0f,0.0f,1.0f); 
				else if (Cargo.IsCheap(i))
					((TextMesh)t.GetComponent(typeof( TextMesh))).color = new Color(0.0f,0.4f,0.0f,1.0f); 
				else
					((TextMesh)t.GetComponent(typeof( TextMesh))).color = new Color(0.0f,0.0f,0.0f,1.0f); 
				}
		}
	}

	
	
	/// <summary>
	/// `CargoHold` is not a `MonoBehaviour`, so Unity does not invoke this itself; the owner has to
	/// call it to remove the icons.
	/// </summary>
	public virtual void OnDestroy()
	{
	  Hide();
	}
}
