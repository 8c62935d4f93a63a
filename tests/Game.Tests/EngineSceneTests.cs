/*
 * Builds small scenes in code, loads them through EngineHost, steps frames and then reads the
 * hierarchy back by name to see what MirrorX and HouseGenerator leave behind. xUnit creates a new
 * instance for each test, so the constructor's TestGame.Fresh runs before every test. Names and
 * Layout turn a hierarchy into strings, so a whole structure is checked with one Assert.Equal.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// First-commit scene code (MirrorX, HouseGenerator) run through the engine stand-in's scene load and frame loop.
public class EngineSceneTests
{
	public EngineSceneTests()
	{
		TestGame.Fresh();
	}

	/// <summary>
	/// The parent setter keeps world position. The child, made at the world origin, stays there,
	/// and its local position becomes whatever places it at the origin under the parent.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.AddComponent<MeshFilter>();
		g.AddComponent<MeshRenderer>();
		g.transform.parent = parent.transform;
		return g;
	}

	[Fact]
	public void MirrorXMakesOneMirroredCopyWithRenamedChildren()
	{
		// The hull, its children and the MirrorX are all created inside the registered callback,
		// so they belong to the loaded scene. The single Step after loading is the frame the
		// asserts examine.
		EngineHost.RegisterScene("ship", () => {
			GameObject ship = new GameObject("Ship");
			GameObject hull = new GameObject("Hull");
			hull.transform.parent = ship.transform;
			hull.transform.localPosition = new Vector3(2, 0, 0);
			hull.transform.localScale = new Vector3(1, 2, 3);
			Child(hull, "Plank");
			Child(hull, "Rail");
			hull.AddComponent<MirrorX>();
		});
		EngineHost.LoadScene("ship");
		EngineHost.Step();

		Transform ship = GameObject.Find("Ship").transform;
		Assert.Equal(2, ship.childCount);
		Transform hull = ship.Find("Hull"), copy = ship.Find("Hull(Clone)");
		Assert.NotNull(copy);
		// The hull sits at local x 2 with scale (1, 2, 3). Its copy is expected at scale (-1, 2,
		// 3) with the same world position, so it is flipped on x about the hull's pivot rather
		// than moved to x -2.
		Assert.Equal(new Vector3(-1, 2, 3), copy.localScale);
		Assert.Equal(hull.position, copy.position);
		Assert.Equal(new[] { "-", "-" }, Names(copy));
		Assert.Equal(new[] { "Plank", "Rail" }, Names(hull));
		// both halves dropped their MirrorX at the end of the frame, and the flag is set again for the next model
		Assert.Null(hull.GetComponent<MirrorX>());
		Assert.Null(copy.GetComponent<MirrorX>());
		Assert.Empty(Object.FindObjectsOfType(typeof(MirrorX)));
		Assert.True(MirrorX.clone);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MirrorXOnAnInstantiatedPrefabMirrorsEachCopyOnce()
	{
		GameObject prefab = EngineHost.Prefab("Boat", g => { Child(g, "Sail"); g.AddComponent<MirrorX>(); });
		EngineHost.RegisterScene("sea", () => { });
		EngineHost.LoadScene("sea");
		Object.Instantiate(Resources.Load("Boat"), new Vector3(5, 0, 0), Quaternion.identity);
		Object.Instantiate(prefab, new Vector3(-5, 0, 0), Quaternion.identity);
		EngineHost.Step();

		List<string> roots = new List<string>();
		foreach (Object o in Object.FindObjectsOfType(typeof(Transform))) if (((Transform)o).parent == null) roots.Add(o.name);
		roots.Sort();
		// Two instances plus one mirrored copy of each make four roots, each copy named after its
		// source with (Clone) added. Sorting removes any dependence on creation order, and the
		// four MeshFilters are the four Sail children.
		Assert.Equal(new[] { "Boat(Clone)", "Boat(Clone)", "Boat(Clone)(Clone)", "Boat(Clone)(Clone)" }, roots);
		Assert.Equal(4, Object.FindObjectsOfType(typeof(MeshFilter)).Length);
		// the prefab itself is untouched
		Assert.NotNull(prefab.GetComponent<MirrorX>());
		Assert.Equal("Sail", prefab.transform.GetChild(0).name);
	}

	static string[] Names(Transform t)
	{
		List<string> l = new List<string>();
		foreach (Transform c in t) l.Add(c.name);
		return l.ToArray();
	}

	static readonly string[] parts = { "base", "floor", "roof", "balcony_short", "balcony_long", "chimney", "door", "window", "wall_long", "wall_short" };

	static void RegisterHouseMeshes()
	{
		HouseGenerator.@base = null;
		// Registers two variants of each part and three of the roof, 21 meshes in all. Each mesh
		// is named part_i, so Layout can tell which variant the generator picked.
		foreach (string p in parts)
			for (int i = 0; i < (p == "roof" ? 3 : 2); i++) {
				Mesh m = new Mesh();
				m.name = p + "_" + i;
				EngineHost.RegisterResource("House/p_house_" + p + "_" + i, m);
			}
	}

	static HouseGenerator House(string name, Vector3 pos)
	{
		GameObject house = new GameObject(name);
		house.transform.position = pos;
		HouseGenerator gen = house.AddComponent<HouseGenerator>();
		foreach (string t in new[] { "Block", "BlockBase", "BlockWall" }) {
			GameObject part = Child(house, t);
			part.SetActive(false);
		}
		gen.block = house.transform.Find("Block").gameObject;
		gen.blockBase = house.transform.Find("BlockBase").gameObject;
		gen.blockWall = house.transform.Find("BlockWall").gameObject;
		gen.side = 1 | 2;
		gen.floorMin = 1;
		gen.floorMax = 3;
		return gen;
	}

	static List<string> Layout(HouseGenerator h)
	{
		List<string> l = new List<string>();
		Transform root = h.root.transform;
		l.Add(((MeshFilter)root.GetComponent(typeof(MeshFilter))).sharedMesh.name);
		// Positions are taken relative to the house, so houses at (0, 0, 0) and (50, 0, 20) built
		// from the same seed give equal lists.
		foreach (Transform c in root) l.Add(((MeshFilter)c.GetComponent(typeof(MeshFilter))).sharedMesh.name + " " + (c.position - h.transform.position));
		return l;
	}

	[Fact]
	public void HouseGeneratorBuildsAHouseFromRegisteredPartsAndDropsItsTemplates()
	{
		RegisterHouseMeshes();
		EngineHost.RegisterScene("town", () => { House("HouseA", new Vector3(0, 0, 0)); House("HouseB", new Vector3(50, 0, 20)); });
		EngineHost.LoadScene("town");
		EngineHost.Step();
		GameObject.Find("HouseA").SendMessage("SetSeed", 7);
		GameObject.Find("HouseB").SendMessage("SetSeed", 7);
		EngineHost.Step();

		HouseGenerator a = GameObject.Find("HouseA").GetComponent<HouseGenerator>();
		HouseGenerator b = GameObject.Find("HouseB").GetComponent<HouseGenerator>();
		Assert.NotNull(a.root);
		// Assert.False on a Unity object uses its bool conversion, which is false once the object
		// is destroyed, so these lines check that the templates are gone.
		Assert.False(a.block);
		Assert.False(a.blockBase);
		Assert.False(a.blockWall);
		// the templates are gone; the base part is the house's only child and holds every other part
		Assert.Equal(1, a.transform.childCount);
		Assert.Same(a.root.transform, a.transform.GetChild(0));
		List<string> layout = Layout(a);
		Assert.StartsWith("base_", layout[0]);
		Assert.Contains(layout, s => s.StartsWith("roof_"));
		Assert.Contains(layout, s => s.StartsWith("door_"));
		int walls = layout.FindAll(s => s.StartsWith("floor_")).Count;
		Assert.InRange(walls, 1, 3);
		foreach (Transform c in a.root.transform) Assert.True(c.gameObject.activeInHierarchy);
		// the same seed builds the same house wherever it stands
		Assert.Equal(layout, Layout(b));
		Assert.Empty(EngineHost.Exceptions);
	}
}
