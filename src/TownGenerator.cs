/*
 * Builds a town front procedurally from prefab templates, seeded by the player's area. Init resets
 * the random seed, clones root twice, lays a row of bank pieces and wall rows under rootW, then up
 * to three rows of house blocks and one church under rootB. Blocks are filled by CreateBlock,
 * which places houses through CreateHouse and HouseGenerator using the shared buildingRow and
 * floor limits. Finally both roots are shifted to centre the bank and receive MergeMeshNow.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class TownGenerator : MonoBehaviour
{
	
	/// <summary>
	/// Inactive house template; each house is a clone configured through its HouseGenerator.
	/// </summary>
	public GameObject block;
	public int seed;
	public Vector2 scaleRange;
	public GameObject root;
	public GameObject flag;
	public GameObject[] bank;
	public GameObject[] wall;
	public GameObject[] church;
	public GameObject[] side;
	/// <summary>
	/// Width of one bank or wall piece and the spacing between them.
	/// </summary>
	private float bankSize;
	private float streetWidth;
	private int floorMin;
	private int floorMax;
	/// <summary>
	/// Row being built, read by CreateHouse: 0 gets balconies and doors, 1 doors only, 2 neither.
	/// </summary>
	private int buildingRow;
	/// <summary>
	/// Z positions of the bank row and the wall rows; posZh holds those of the building rows.
	/// </summary>
	private int[] posZ;
	private int[] posZh;
	/// <summary>
	/// Last value from R(int), shared by all callers.
	/// </summary>
	public int lastR;
	/// <summary>
	/// Clone of root holding banks, sides and walls; rootB holds houses and the church.
	/// </summary>
	private GameObject rootW;
	private GameObject rootB;

	public TownGenerator()
	{
		scaleRange = new Vector2(1.3f, 1.6f);
		bankSize = 30;
		streetWidth = 27;
		floorMax = 3;
		posZ = new int[]{-32, -59, -88};
		posZh = new int[]{-15, -50, -80};
		lastR = -1;
	}

	public virtual IEnumerator Start ()
	{
		// Waits one frame after taking the seed before building.
		seed = Player.area;
		
		yield return null;
		Init();
	}

	public virtual void InitRandom ()
	{
		// Next seed, then a full rebuild.
		seed++;
		Init();
	}

	/// <summary>
	/// For i of 2 or more, never returns the previous value again, looping until it differs: after
	/// 1, R(3) gives 0 or 2.
	/// </summary>
	public virtual int R ( int i  )
	{
		if (i < 2)
		{
			return UnityEngine.Random.Range(0, i);
		}
		while (true)
		{
			int x = UnityEngine.Random.Range(0, i);
			if (x != lastR)
			{
				lastR = x;
				return x;
			}
		}
	}

	public virtual float R ( float i  )
	{
		return UnityEngine.Random.Range(0f, i);
	}

	public virtual float R ( float a, float b  )
	{
		return UnityEngine.Random.Range(a, b);
	}

	public virtual float S ()
	{
		return UnityEngine.Random.Range(scaleRange.x, scaleRange.y);
	}

	public virtual void Init ()
	{
		// Seeds the global generator, so one seed repeats the same layout.
		UnityEngine.Random.seed = seed;
		block.SetActive(false);
		// Old clones are destroyed immediately so a rebuild does not stack on the previous town.
		if (rootW)
		{
			DestroyImmediate(rootW);
		}
		if (rootB)
		{
			DestroyImmediate(rootB);
		}
		rootW = (GameObject) UnityEngine.Object.Instantiate(root);
		rootB = (GameObject) UnityEngine.Object.Instantiate(root);
		root.SetActive(false);
		rootW.SetActive(true);
		rootB.SetActive(true);
		for (int i = 0; i < bank.Length; i++)
		{
			bank[i].SetActive(false);
		}
		for (int i = 0; i < wall.Length; i++)
		{
			wall[i].SetActive(false);
		}
		for (int i = 0; i < side.Length; i++)
		{
			side[i].SetActive(false);
		}
		flag.transform.localPosition = new Vector3(0, 25, 13);
		int w = 0;
		int z = 0;
		// area modulo 5 picks bank width w, row count z and floor range; a negative area matches
		// no case and leaves w and z at 0.
		switch (Player.area % 5)
		{
		case 0:
		{
			w = 3;
			z = 2;
			floorMin = 0;
			floorMax = 0;
			break;
		}
		case 1:
		{
			w = 5;
			z = 2;
			floorMin = 0;
			floorMax = 1;
			break;
		}
		case 2:
		{
			w = 4;
			z = 3;
			floorMin = 0;
			floorMax = 1;
			break;
		}
		case 3:
		{
			w = 6;
			z = 3;
			floorMin = 0;
			floorMax = 2;
			break;
		}
		case 4:
		{
			w = 8;
			z = 3;
			floorMin = 1;
			floorMax = 2;
			break;
		}
		}
		// Uses w before the slider changes it.
		streetWidth = 20 + w;
		// A slider below 0.3 removes two bank pieces, keeping at least 3; above 0.9 adds one.
		if (MUI_data.GetFloat(eSlider.BankScale) < 0.3f)
		{
			w = Mathf.Max(3, w - 2);
		}
		if (MUI_data.GetFloat(eSlider.BankScale) > 0.9f)
		{
			w++;
		}
		float[] height = new float[4];
		height[0] = 6.5f;
		float length = R(20.0f, 35.0f);
		// With w 5, street 25 and length 30, 150 divided by 55 gives 2 blocks; length then becomes
		// 75 minus 30, which is 45.
		int blockCount = (int) ((((( w * bankSize) * 1.0f) / ((length + streetWidth)))));
		length = (((( w * bankSize) * 1.0f) / blockCount) - (streetWidth * 1.2f));
		Vector3 pos = transform.position;
		pos.x = pos.x - (bankSize / 2);
		pos.y = height[0];
		pos.z = posZ[0];
		int bankCount = bank.Length;
		GameObject g;
		// Side pieces sit half a bank outside each end of the bank row.
		g = (GameObject) UnityEngine.Object.Instantiate(side[0], pos, Quaternion.identity);
		g.SetActive(true);
		g.transform.parent = rootW.transform;
		pos.x = pos.x + (bankSize / 2);
		for (int i = 0; i < w; i++)
		{
			// The two middle pieces, 2 and 3 when w is 5, draw from the first three bank prefabs
			// only.
			if ((i == (w / 2)) || (i == ((w / 2) + 1)))
			{
				g = (GameObject) UnityEngine.Object.Instantiate(bank[R(3)], pos, Quaternion.identity);
			}
			else
			{
				g = (GameObject) UnityEngine.Object.Instantiate(bank[R(bankCount)], pos, Quaternion.identity);
			}
			g.SetActive(true);
			g.transform.parent = rootW.transform;
			pos.x = pos.x + bankSize;
		}
		pos.x = pos.x - (bankSize / 2);
		g = (GameObject) UnityEngine.Object.Instantiate(side[1], pos, Quaternion.identity);
		g.SetActive(true);
		g.transform.parent = rootW.transform;
		for (int row = 1; row < z; row++)
		{
			int wallCount = wall.Length;
			pos = transform.position;
			pos.z = posZ[row];
			// Each wall row takes the higher of the previous row and the ground under x 0, so rows
			// never step down.
			height[row] = Mathf.Max(height[row - 1], GetY(new Vector3(0, 200, pos.z)));
			pos.y = height[row];
			pos.x = pos.x - bankSize;
			pos.x = pos.x + bankSize;
			for (int i = 0; i < w; i++)
			{
				g = (GameObject) UnityEngine.Object.Instantiate(wall[R(wallCount)], pos, Quaternion.identity);
				g.SetActive(true);
				g.transform.parent = rootW.transform;
				pos.x = pos.x + bankSize;
			}
		}
		pos = transform.position;
		// The church never goes in the first block; blockCount must be 3 or more for the range to be
		// valid.
		int churchBlock = 1 + R(blockCount - 2);
		buildingRow = 0;
		for (int i = 0; i < blockCount; i++)
		{
			// Each block starts at its index times block length plus street width from the origin.
			pos.x = transform.position.x + (i * (length + streetWidth));
			pos.y = height[0];
			pos.z = posZh[0];
			if (i == churchBlock)
			{
				pos = CreateChurch(pos, length);
			}
			else
			{
				pos = CreateBlock(pos, length, true);
			}
		}
		// The second row has one fewer block and plain street width: 2 blocks of 45 become 1 of
		// 150 minus 25, which is 125.
		if (blockCount > 1)
			blockCount--;
		length = (((( w * bankSize) * 1.0f) / blockCount) - streetWidth);
		pos = transform.position;
		pos.z = posZh[1];
		pos.y = height[1];
		buildingRow = 1;
		for (int i = 0; i < blockCount; i++)
		{
			pos.x = transform.position.x + (i * (length + streetWidth));
			pos = CreateBlock(pos, length, false);
		}
		buildingRow = 2;
		// A third row exists only when z is 3, with floors raised by one, one fewer block and a
		// half-length shift.
		if (z > 2)
		{
			pos = transform.position;
			pos.z = posZh[2];
			floorMin++;
			floorMax++;
			pos.y = height[2];
			int halfLength = 0;
			if (blockCount > 1)
			{
				blockCount--;
				halfLength = (int) ((length / 2));
			}
			for (int i = 0; i < blockCount; i++)
			{
				pos.x = halfLength + transform.position.x + (i * (length + streetWidth));
				pos = CreateBlock(pos, length, false);
			}
		}
		// Templates are unparented before the merge.
		for (int i = 0; i < bank.Length; i++)
		{
			bank[i].transform.parent = null;
		}
		for (int i = 0; i < wall.Length; i++)
		{
			wall[i].transform.parent = null;
		}
		// Both roots move left by half the bank width, 75 when w is 5.
		float diff = rootW.transform.position.x - ((w * bankSize) / 2);
		Vector3 position = rootW.transform.position;
		position.x = diff;
		rootW.transform.position = position;
		diff = rootB.transform.position.x - ((w * bankSize) / 2);
		position = rootB.transform.position;
		position.x = diff;
		rootB.transform.position = position;
		// Default SendMessage logs an error if no component handles MergeMeshNow.
		rootW.SendMessage("MergeMeshNow");
		rootB.SendMessage("MergeMeshNow");
	}

	/// <summary>
	/// Faces the church one of three random ways, centres it in the block and returns the block's
	/// end.
	/// </summary>
	public virtual Vector3 CreateChurch ( Vector3 pos, float length  )
	{
		Quaternion rot;
		rot = new Quaternion();
		int r = R(3);
		if ((r == 0))
		{
			rot = Quaternion.LookRotation(transform.forward);
		}
		else if ((r == 1))
		{
			rot = Quaternion.LookRotation(transform.right);
		}
		else
		{
			rot = Quaternion.LookRotation(- transform.right);
		}
		pos.x = pos.x + (length / 2);
		GameObject g = (GameObject) UnityEngine.Object.Instantiate(church[R(church.Length)], pos, rot);
		g.SetActive(true);
		g.transform.parent = rootB.transform;
		pos.x = pos.x + (length / 2);
		return pos;
	}

	/// <summary>
	/// Places a corner house, a side-facing house, then fills length with narrow front-facing
	/// houses 7 times scale wide or wide side-facing ones 10 times scale wide, and a back corner
	/// house. Both corner houses are dropped when full is false or the slider is below 0.3. Returns
	/// the end position.
	/// </summary>
	public virtual Vector3 CreateBlock ( Vector3 pos, float length, bool full  )
	{
		Quaternion rotW = Quaternion.LookRotation(transform.forward);
		Quaternion rotL = Quaternion.LookRotation(- transform.right);
		if (MUI_data.GetFloat(eSlider.BankScale) < 0.3f)
		{
			full = false;
		}
		float scale = S();
		if (full)
		{
			CreateHouse(pos, rotW, scale, 8);
		}
		pos.z = pos.z + (scale * 5);
		pos.x = pos.x - (scale * 3.5f);
		scale = S();
		pos.z = pos.z + (scale * 3.5f);
		pos.x = pos.x + (scale * 5);
		CreateHouse(pos, rotL, scale, 3);
		pos.x = pos.x + (scale * 5);
		pos.x = pos.x + 0.5f;
		int skipBack = 0;
		while (length > 6)
		{
			scale = S();
			// Narrow is forced when under 10 times scale remains; otherwise a coin flip. Scale 1.5
			// and length 12: narrow, 1.5 left, not over 9, so side 3 and the loop ends.
			if ((length < (10 * scale)) || (R(2) > 0))
			{
				length -= 7 * scale;
				pos.x = pos.x + (3.5f * scale);
				if (length > (6 * scale))
				{
					CreateHouse(pos, rotW, scale, 1);
				}
				else
				{
					CreateHouse(pos, rotW, scale, 3);
				}
				pos.x = pos.x + (3.5f * scale);
				skipBack = 0;
			}
			else
			{
				length -= 10 * scale;
				pos.x = pos.x + (5 * scale);
				if (length > (6 * scale))
				{
					CreateHouse(pos, rotL, scale, 2);
				}
				else
				{
					CreateHouse(pos, rotL, scale, 6);
				}
				pos.x = pos.x + (5 * scale);
				skipBack = 1;
			}
		}
		// Undoes the z offset of the last house type placed.
		if (skipBack > 0)
		{
			pos.z = pos.z - (scale * 3.5f);
		}
		else
		{
			pos.z = pos.z - (scale * 5);
		}
		scale = S();
		pos.x = pos.x - (scale * 3.5f);
		pos.z = pos.z - (scale * 5);
		if (full)
		{
			CreateHouse(pos, rotW, scale, 2);
		}
		pos.x = pos.x + (scale * 5);
		return pos;
	}

	public virtual void CreateHouse ( Vector3 pos, Quaternion rot, float scale, int side  )
	{
		GameObject g;
		g = (GameObject) UnityEngine.Object.Instantiate(block, pos, Quaternion.identity);
		g.SetActive(true);
		HouseGenerator hg = (HouseGenerator) g.GetComponent(typeof(HouseGenerator));
		// Floors are capped at 2 minimum and 4 maximum before HouseGenerator.Init.
		hg.floorMin = Mathf.Min(floorMin, 2);
		hg.floorMax = Mathf.Min(floorMax, 4);
		hg.side = side;
		hg.scale = scale;
		if (buildingRow == 0)
		{
			hg.balcony = true;
			hg.doors = true;
		}
		else if (buildingRow == 1)
		{
			hg.balcony = false;
			hg.doors = true;
		}
		else if (buildingRow == 2)
		{
			hg.balcony = false;
			hg.doors = false;
		}
		hg.Init();
		g.transform.rotation = rot;
		g.transform.parent = rootB.transform;
	}

	public virtual float GetY ( Vector3 pos  )
	{
		// Casts down from y 200 for 355 units, whatever y was passed; a miss returns 0.
		pos.y = 200;
		RaycastHit hit;
		hit = new RaycastHit();
		if (! ( Physics.Raycast(pos, - Vector3.up, out hit, 355.0f) ))
		{
			return 0f;
		}
		else
		{
			return hit.point.y;
		}
	}

	public virtual float GetZ ()
	{
		RaycastHit hit;
		hit = new RaycastHit();
		// Casts toward negative z from (0, 6.5, 70) for 355 units; a miss returns 0.
		if (! ( Physics.Raycast(new Vector3(0, 6.5f, 70), new Vector3(0, 0, - 1), out hit, 355.0f) ))
		{
			return 0f;
		}
		else
		{
			return hit.point.z;
		}
	}
}
