/*
 * Holds the whole single-player game state in static fields and the rules that change it: gold,
 * time, reputation, owned ships and buildings (manifest), missions and conquered towns. Init
 * either restores that state from one semicolon-separated string in PlayerPrefs or starts a new
 * game. Save writes the string back only while docked. StartTrip moves the fleet, advances time
 * and settles fees and base production. StartMission and StartMissionMulti place the fleet in the
 * scene, and the Victory methods turn the accumulated missionDamage and captureExp into
 * experience, reputation, gold and captured bases or towns.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.Serialization;

[System.Serializable]
public class Player : MonoBehaviour
{
	/// <summary>
	/// Written as field 0 of the save string, and LoadFromString rejects any string whose field 0
	/// differs. Changing it therefore makes Load return false for every older save, and Init then
	/// starts a new game.
	/// </summary>
	private static int saveVersion = 3; // change in load and save

	// in meters
	public static int spawnspread = 50;
	/// <summary>
	/// The port variants replace spawnspread and spawnspreadX whenever IsInBaseOrTown is true.
	/// maxspawninrow ships fill one column along Z before the next column starts along X.
	/// </summary>
	public static int spawnspreadport = 30;
	public static int spawnspreadX = 40;
	public static int spawnspreadportX = 50;
	public static int maxspawninrow = 6;

	public static eParty homeParty = eParty.player;
	public static eParty netParty = eParty.british;

	public static int gold = 0;
	public static int area = 0;
	public static int day = 0;
	public static int hour = 0;
	public static int pseudominute = 0;
	/// <summary>
	/// Highest base area the player owns. Bases count as owned only while area &lt;= maxBaseArea,
	/// so -2 means none, and maxBaseArea + 1 is the next base open to attack, as used by
	/// IsAreaBanned, StartMission and StartTrip.
	/// </summary>
	public static int maxBaseArea = -2;
	public static int maxMap = 0; // islands discovery
	/// <summary>
	/// One value per party on a 0..100 scale, indexed by (int)eParty. Init allocates six entries
	/// and LoadFromString fills exactly six; GetReputation scales a value by 0.01.
	/// </summary>
	public static int[] reputation;
	public static string netName = string.Empty;

	/// <summary>
	/// AddManifest and RemoveManifest replace this array on every change, so a reference kept to
	/// the old array no longer sees later adds or removals.
	/// </summary>
	public static Manifest[] manifest; // list of all owned ships and buildings
	/// <summary>
	/// May hold null slots left by RemoveMission and RemoveAllMissions. Every reader skips nulls,
	/// and GetSaveString writes only the non-null missions.
	/// </summary>
	public static Mission[] mis;

	public static int task = 0;
	public static int subTask = 0;
	public static int experience = 0;
	public static int level = 1;
	private static int skillPoints = 0;

	public static Upgrade upgrade;
	public static int[] towns; // conquered towns list

	public static Special special;

	public static int lastPaymentDay;

	public static Location nextLocation;

	public static eParty nextLocationParty; // which gui we will open when arriving location

	public static Player inst;

	/// <summary>
	/// Set inside Init before Load runs. ClearSavegame, ClearAllMembers and the restart paths clear
	/// it so that the next Init rebuilds everything.
	/// </summary>
	public static bool initialized;

	public static eParty party = eParty.player;

	public static void SetHomeParty (eParty p)
	{
		homeParty = p;
	}

	/// <summary>
	/// Moves the pending DailyReward amounts into gold, skillPoints and special, zeroing each
	/// source so a reward is added only once. special must already exist, which Init guarantees
	/// before both of its calls.
	/// </summary>
	public static void ClaimDailyReward ()
	{
		gold += DailyReward.rewardGold;
		DailyReward.rewardGold = 0;
		skillPoints += DailyReward.rewardSkillPoint;
		DailyReward.rewardSkillPoint = 0;
		special.AddRepairKit (DailyReward.rewardRepairKit);
		DailyReward.rewardRepairKit = 0;
	}

	public static void Init ()
	{
		// Reset on every call, including calls that return early because the game is already
		// initialized.
		isSailing = false;
		if (initialized)
			return;

		passenger = new Passenger ();
		upgrade = new Upgrade ();
		upgrade.Init ();
		party = eParty.player;
		homeParty = eParty.spain;
		Party.SetPlayer (party);
		subTask = 0;
		reputation = new int[6];
		for (int i = 0; i < reputation.Length; i++)
			reputation [i] = 50;
		// Puts the home party's reputation two points above the merchant threshold on the 0..100
		// scale, so GetReputation for it starts about 0.02 above Reputation.merchant.
		reputation [(int)homeParty] = (int)(2 + 100 * Reputation.merchant);
		initialized = true;
		special = new Special ();
		special.Init ();

		// upgrade, reputation and special must exist first, because LoadFromString writes into
		// them instead of creating them.
		if (Load ()) {
			ClaimDailyReward ();
		} else {
			// new game
			special.SetGameRulesVersion (1);
			gold = 10;
			gold += addInitGold;
			addInitGold = 0;
			area = 267;
			day = 0;
			hour = 9;
			pseudominute = 0;
			maxBaseArea = -2;
			maxMap = 0;
			task = 0;
			experience = 0;
			skillPoints = 0;
			level = 1;
			lastPaymentDay = 0;
			nextMultiplayerID = 1;
			// AddManifest reads manifest.Length, so the array must be empty rather than null
			// before the first AddShip.
			manifest = new Manifest[0];
			Manifest firstShip = AddShip (101);
			firstShip.myName = Trl.Get ("tFirstSloopName");
			ClaimDailyReward ();
			GenerateFirstMission ();
		}
	}

	/// <summary>
	/// Creates a ship manifest of the given type with an empty hold, marks it active and appends it
	/// to manifest. Its area is whatever Manifest.Init sets.
	/// </summary>
	public static Manifest AddShip (int typeID)
	{
		Manifest newShip = new Manifest ();
		newShip.Init (eManifest.ship, typeID);
		newShip.hold.Clear ();
		newShip.activeShip = true;
		AddManifest (newShip);
		return newShip;
	}

	public static void OnImportedCloudSave()
	{
		// Wipes the in-memory state so that the next Init runs fully and reloads from whatever
		// save is then stored.
		ClearAllMembers();
	}

	/// <summary>
	/// Returns every static field to its declared default and drops the objects Init allocates,
	/// including upgrade, special, reputation and manifest. Any call that touches them before the
	/// next Init will find null.
	/// </summary>
	public static void ClearAllMembers()
	{
		homeParty = eParty.player;
		netParty = eParty.british;
		gold = 0;
		area = 0;
		day = 0;
		hour = 0;
		pseudominute = 0;
		maxBaseArea = -2;
		maxMap = 0;
		reputation = null;
		netName = string.Empty;
		manifest = null;
		mis = null;
		task = 0;
		subTask = 0;
		experience = 0;
		skillPoints = 0;
		level = 1;
		upgrade = null;
		towns = null;
		special = null;
		party = eParty.player;
		lastPaymentDay = 0;
		lastActiveShip = null;
		missionDamage = 0;
		captureExp = 0;
		nextLocation = null;
		nextLocationParty = eParty.player;
		inst = null;
		initialized = false;
		currSpawnShipsStartPos = Vector3.zero;
		nextMultiplayerID = 1;
		areaBeforeMulti = 0;
		tmpMission = null;
		passenger = null;
		isSailing = false;
		savedDocked = false;
		canShowAdsInCurrentTrip = false;
		addInitGold = 0;
		attackingEnemyBase = false;
		attackTown = false;
	}

	public static void ClearSavegame()
	{
		Debug.Log ("ClearSavegame()");

		// With initialized false and the key deleted, the next Init finds no save and takes the
		// new-game branch.
		initialized = false;
		manifest = null;

		PlayerPrefs.DeleteKey (saveGameName);
	}

	public static void SaveAfterBoughtPaidSku()
	{
		// Increments pseudominute, which is stored in the save string, before writing, so the
		// saved data differs from the previous save.
		RaiseChangesCounter ();

		Save ();

		CloudSave_Controller.ResetLastSendTime ();
	}

	public static void SaveOnExitToMainMenu()
	{
		Save();

		// The ad flag is reset before the cloud timer, so no ad is allowed when the trip resumes
		// from the menu.
		canShowAdsInCurrentTrip = false;

		CloudSave_Controller.ResetLastSendTime ();
	}

	/// <summary>
	/// Progress is written only while docked in a base or town; calls made at sea or in battle are
	/// ignored and the last docked state stays on disk. The menus have no map to ask, so there a game
	/// that was docked at its last save is saved again.
	/// </summary>
	private static void Save ()
	{
		if (Map.instance)
			savedDocked = IsInBaseOrTown ();
		if (savedDocked) {
			PlayerPrefs.SetString (saveGameName, GetSaveString ());
		}
	}

	public static bool Load ()
	{
		if (Platform.testVersionWithoutSaves) {
			return false;
		}

		// These combat flags are cleared even when no save exists, so a fresh game never starts in
		// an attack state.
		canShowAdsInCurrentTrip = false;
		attackingEnemyBase = false;
		attackTown = false;

		if (!PlayerPrefs.HasKey (saveGameName)) {
			return false;
		}

		bool res = LoadFromString (PlayerPrefs.GetString (saveGameName));

		return res;
	}

	/// <summary>
	/// Grows the array by one and appends ma at the end, copying every existing entry. manifest
	/// must not be null.
	/// </summary>
	public static void AddManifest (Manifest ma)
	{
		Manifest[] old = manifest;
		manifest = new Manifest[old.Length + 1];
		int i;
		for (i = 0; i < old.Length; i++)
			manifest [i] = old [i];
		manifest [i] = ma;
	}

	/// <summary>
	/// Overwrites the found slot with the last element, then drops the last slot, so order changes.
	/// Removing A from [A,B,C] gives [C,B]. An entry not in the array leaves the array untouched.
	/// </summary>
	public static void RemoveManifest (Manifest ma)
	{
		bool found = false;
		for (int i = 0; i < manifest.Length; i++)
			if (manifest[i] == ma) {
				manifest [i] = manifest [manifest.Length - 1];
				found = true;
				break;
			}

		if (false == found)
			return;

		Manifest[] old = manifest;
		manifest = new Manifest [old.Length - 1];
		for (int i = 0; i < old.Length - 1; i++)
			manifest [i] = old [i];
	}

	/// <summary>
	/// Field layout: 0 version, 1..15 scalars in the order below, 16 upgrade, then six reputation
	/// values, a manifest count and that many manifests, a mission count and that many missions, a
	/// town count and that many towns. special comes last with no trailing separator. netName is
	/// URI-escaped so a ';' in it cannot split a field. The sub-strings from upgrade, Manifest,
	/// Mission and Special must not contain ';' themselves.
	/// </summary>
	private static string GetSaveString ()
	{
		string res = string.Empty + saveVersion + ";";
		res += "" + gold + ";";
		res += "" + area + ";";
		res += "" + day + ";";
		res += "" + hour + ";";
		res += "" + pseudominute + ";";
		res += "" + maxBaseArea + ";";
		res += "" + maxMap + ";";
		res += "" + task + ";";
		res += "" + experience + ";";
		res += "" + lastPaymentDay + ";";
		res += "" + (int)netParty + ";";
		res += "" + (int)homeParty + ";";
		res += "" + System.Uri.EscapeDataString (netName) + ";";
		res += "" + skillPoints + ";";
		res += "" + level + ";";
		res += "" + upgrade.GetSaveString () + ";";
		foreach (int i in reputation)
			res += "" + i + ";";
		res += "" + manifest.Length + ";";
		foreach (Manifest m in manifest)
			res += "" + m.GetSaveString () + ";";
		// Counts only non-null slots, because LoadFromString sizes mis from this count and reads
		// exactly that many entries.
		int misCount = 0;
		if (mis != null) {
			foreach (Mission m in mis)
				if (m != null)
					misCount++;
		}
		res += "" + misCount + ";";
		if (mis != null) {
			foreach (Mission m in mis)
				if (m != null)
					res += m.GetSaveString () + ";";
		}
		
		// A null or empty towns list is written as count 0 with no entries; loading maps count 0
		// back to null.
		if (towns == null || towns.Length <= 0) {
			res += "0;";
		}
		else {
			res += "" + towns.Length + ";";
			foreach (int t in towns)
				res += "" + t + ";";
		}
		res += special.GetSaveString();
		return res;
	}

	private static bool LoadFromString (string ss)
	{
		// Reads fields in the exact order GetSaveString writes them. A version mismatch returns
		// false before any state changes, but a malformed field makes int.Parse throw partway,
		// leaving the state partly loaded.
		string[] strs = ss.Split (';');

		int i = int.Parse (strs [0]);
		if (i != saveVersion)
			return false;

		gold = int.Parse (strs [1]);
		area = int.Parse (strs [2]);
		day = int.Parse (strs [3]);
		hour = int.Parse (strs [4]);
		pseudominute = int.Parse (strs [5]);
		maxBaseArea = int.Parse (strs [6]);
		maxMap = int.Parse (strs [7]);
		task = int.Parse (strs [8]);
		experience = int.Parse (strs [9]);
		lastPaymentDay = int.Parse (strs [10]);
		netParty = (eParty)int.Parse (strs [11]);
		homeParty = (eParty)int.Parse (strs [12]);
		netName = System.Uri.UnescapeDataString (strs [13]);
		skillPoints = int.Parse (strs [14]);
		level = int.Parse (strs [15]);
		// n walks the variable part of the string. With 2 manifests, 1 mission and 0 towns:
		// upgrade is at 16, reputation at 17..22, manifest count at 23 and manifests at 24..25,
		// the mission count at 26 and the mission at 27, the town count at 28, and special at 29.
		int n = 15;
		n++;
		upgrade.LoadFromString (strs [n]);
		n++;
		for (int i2 = 0; i2 < 6; i2++)
			reputation [i2] = int.Parse (strs [n + i2]);
		n += 6;
		i = int.Parse (strs [n]);
		n++;
		manifest = new Manifest[i];
		for (int i2 = 0; i2 < i; i2++) {
			manifest [i2] = new Manifest ();
			manifest [i2].LoadFromString (strs [n + i2]);
		}
		n += i;
		i = int.Parse (strs [n]);
		n++;
		mis = new Mission[i];
		for (int i2 = 0; i2 < i; i2++) {
			mis[i2] = new Mission ();
			mis[i2].LoadFromString (strs [n + i2]);
		}
		n += i;
		i = int.Parse (strs [n]);
		n++;
		// Count 0 leaves n unchanged, so special is read from the field right after the town
		// count.
		if (i < 1)
			towns = null;
		else {
			towns = new int[i];
			for (int i2 = 0; i2 < i; i2++)
				towns [i2] = int.Parse (strs [i2 + n]);
			n += i;
		}
		special.LoadFromString (strs [n]);
		n++;

		return true;
	}

	public static bool HasRemovedAds ()
	{
		if (special != null)
			return special.HasRemovedAds ();
		// Before Init or after a cloud import: read the flag from the Special field that ends the stored save.
		string ss = PlayerPrefs.GetString (saveGameName);
		Special s = new Special ();
		s.LoadFromString (ss.Substring (ss.LastIndexOf (";") + 1));
		return s.HasRemovedAds ();
	}

	public static void RaiseChangesCounter()
	{
		// Also serves as a change counter between trips; StartTrip resets it to 0.
		pseudominute ++;
	}

	public static void AddRewardFromMainMenu (int reward)
	{
		// Without a save the reward is held in addInitGold and added to the starting gold of the
		// new game in Init, or, for a game already started, added to its gold.
		if (!PlayerPrefs.HasKey (saveGameName))
			if (initialized)
				gold += reward;
			else
				addInitGold += reward;

		string ss = PlayerPrefs.GetString (saveGameName);

		// Patches field 1, the saved gold, in the stored string without loading it. "3;120;..."
		// with reward 50 becomes "3;170;...". The in-memory gold is then raised too when a game is
		// running, so both stay in step.
		int A = ss.IndexOf (";");
		if (A < 0) return;
		int B = ss.IndexOf (";", A + 1);
		if (B < 0) return;

		string intString = ss.Substring (A + 1, B - A - 1);

		int new_gold = int.Parse (intString) + reward;

		ss = ss.Substring (0, A + 1) + new_gold.ToString () + ss.Substring (B);

		PlayerPrefs.SetString (saveGameName, ss);

		if (initialized) {
			gold += reward;
		}
	}

	public static int GetMissionsNum ()
	{
		int missions = 0;
		if (mis != null) {
			foreach (Mission m in mis)
				if (m != null)
					missions++;
		}
		return missions;
	}

	public static void ClearReputation (eParty p)
	{
		// Out-of-range parties are ignored, and the value returns to the neutral starting value of
		// 50.
		if ((int)p >= 0 && (int)p < reputation.Length)
			reputation [(int)p] = 50;
	}

	public static float GetReputation (eParty p)
	{
		// Converts the stored 0..100 value to a 0..1 fraction, so 50 gives 0.5. Parties outside
		// the array give 0.
		return (int)p >= 0 && (int)p < reputation.Length ? 0.01f * reputation [(int)p] : 0;
	}

	// call this only from shop
	public static void AddReputationFromShopTransaction (int v)
	{
		// loc is read before the check on v but used only when reputation is actually added.
		Location loc = Map.GetLocation (area);

		// Integer division: a transaction value of 39 gives +1, while anything below 20 gives 0
		// and shows no message.
		v /= 20;
		if (0 < v) {
			Message.Show (Trl.Get ("tReputation") + " +" + v, 10);
			AddReputation (v, loc.party);
		}
	}

	public static void AddReputation (int v, eParty p)
	{
		if ((int)p >= 0 && (int)p < reputation.Length) {
			// Clamped to 0..100, so large penalties such as the -100 for conquering a town end at
			// 0.
			reputation [(int)p] = Mathf.Clamp (reputation [(int)p] + v, 0, 100);
		}
	}

	/// <summary>
	/// Returns 0 before reputation exists and outside towns, and 0.5 in a town owned by the player
	/// party. Otherwise it returns the reputation fraction, but only when that reaches
	/// Reputation.sailor; below it the result is 0.
	/// </summary>
	public static float PassengersPriceMul ()
	{
		if (reputation == null)
			return 0;

		Location l = Map.GetLocation (area);
		if (!l || l.type != eLoc.town) {
			return 0;
		}

		eParty p = l.party;

		if (p == eParty.player) {
			return 0.5f;
		}

		float rep = GetReputation (p);

		return rep >= Reputation.sailor ? rep : 0;
	}

	public static bool IsTownConquered(int i)
	{
		if (towns == null)
			return false;
		foreach (int t in towns)
			if (t == i)
				return true;
		return false;
	}

	/// <summary>
	/// Upgrade 15 multiplies gained experience by 1.2 with truncation, so 25 becomes 30. At most
	/// one level is gained per call, even if experience jumps past several thresholds, and the
	/// comparison is strict. The first level-up, from 1 to 2, grants two skill points; every later
	/// level-up grants one.
	/// </summary>
	public static void AddExperience(int i)
	{
		if (upgrade.Has (15)) {
			i = (int)(i * 1.2f);
		}

		experience += i;
		if (experience > ExpPerLevel (level + 1)) {
			if (level == 1)
				skillPoints += 1;
			level += 1;
			skillPoints += 1;
		}
	}
	public static int GetSkillPoints ()
	{
		return skillPoints;
	}
	public static void AddSkillPoint()
	{
		skillPoints++;
	}
	public static void AddSkillPoints(int i)
	{
		skillPoints += i;
	}
	/// <summary>
	/// Total experience needed to reach level l: level 2 needs 160, level 3 needs 360, level 4
	/// needs 640.
	/// </summary>
	public static int ExpPerLevel(int l)
	{
		return 40 * l * l;
	}
	/// <summary>
	/// Fraction of the way to the next level. At level 1 it is experience / 160. At level 2 with
	/// 260 experience it is (260 - 160) / (360 - 160) = 0.5.
	/// </summary>
	public static float ExpProgress()
	{
		if (level == 1)
			return 1f * experience / ExpPerLevel(2);
		float newL = ExpPerLevel(1 + level);
		float oldL = ExpPerLevel(level);
		float diff = newL - oldL;
		float ex = experience - oldL;
		return ex / diff;
	}
	/// <summary>
	/// Experience gathered during the current mission. Reset at mission start and paid out, then
	/// zeroed, by the Victory methods and StartTrip.
	/// </summary>
	public static int missionDamage = 0;
	/// <summary>
	/// Compresses large totals: 150 becomes 125, 250 becomes 162, and anything over 300 becomes a
	/// random value from 175 to 199. Values of 100 or less stay unchanged.
	/// </summary>
	public static void ProcessMissionDamage()
	{
		if (missionDamage > 300)
			missionDamage = 175 + Random.Range(0, 25);
		else if (missionDamage > 200)
			missionDamage = 150 + (missionDamage - 200) / 4;
		else if (missionDamage > 100)
			missionDamage = 100 + (missionDamage - 100) / 2;
	}
	
	/// <summary>
	/// Extra experience from captures, folded into missionDamage by the Victory methods and zeroed
	/// there.
	/// </summary>
	public static int captureExp = 0;
	
	/// <summary>
	/// Compresses damage first, then adds a flat 30, the capture bonus and 50 more when attacking a
	/// town. res only mirrors the upgrade-15 scaling that AddExperience applies, so the shown
	/// number matches what is granted. Nothing happens when no mission is found for the current
	/// area.
	/// </summary>
	public static void VictoryMerchant()
	{
		ProcessMissionDamage();

		Mission mission = GetMission(area);
		if (mission == null)
			return;
		
		missionDamage += 30;
		
		missionDamage += captureExp;
		captureExp = 0;
		
		
		if (attackTown) {
			missionDamage += 50;
		}

		int res = missionDamage;
		if (upgrade.Has (15)) {
			res = (int)(res * 1.2f);
		}

		string mm = Trl.Get ("tMerchantSaved") + "\n";
		mm += Trl.Get ("tExperience") + " +" + res;
		mm += "\n" + Trl.Get ("tReputation") + " +15";
		
		Mission_UI.SetVictoryText(mm);
		AddExperience(missionDamage);
		missionDamage = 0;
		
		// The check limits the +15 to the six parties that have a reputation slot.
		if ((int)mission.party < 6)
			AddReputation(15, mission.party);
	}
	
	public static void VictoryKillPirates()
	{
		ProcessMissionDamage();
		
		Mission mission = GetMission(area);
		if (mission == null)
			return;
		
		missionDamage += 30;
		
		missionDamage += captureExp;
		captureExp = 0;
		
		// The pirates reward is read before the town bonus and is added as gold on top of
		// experience.
		int i = mission.PiratesReward();
		
		if (attackTown) {
			missionDamage += 50;
		}

		int res = missionDamage;
		if (upgrade.Has (15)) {
			res = (int)(res * 1.2f);
		}

		string mm = Trl.Get ("tExperience") + " +" + res;
		mm += "\n" + Trl.Get ("tReputation") + " +15";
		
		gold += i;
		mm += "\n" + Trl.Get ("tGold") + " +" + i;
		
		Mission_UI.SetVictoryText(mm);
		AddExperience(missionDamage);
		missionDamage = 0;
		
		if ((int)mission.party < 6)
			AddReputation(15, mission.party);
	}
	
	/// <summary>
	/// Cargo missions end here without rewards. Otherwise it grants 10 + captures + 50 and clears
	/// the siege marker in special. No reputation changes.
	/// </summary>
	public static void VictorySiege()
	{
		ProcessMissionDamage();
		
		Mission mission = GetMission(area);
		if (mission == null)
			return;
		
		if (mission.type == eMission.cargo)
			return; // tmp
		
		missionDamage += 10;
		
		missionDamage += captureExp;
		captureExp = 0;

		missionDamage += 50;
		int res = missionDamage;
		if (upgrade.Has (15)) {
			res = (int)(res * 1.2f);
		}

		string mm = Trl.Get ("tSiegeEnd");

		mm += "\n\n" + Trl.Get ("tExperience") + " +" + res;
		AddExperience(missionDamage);
		missionDamage = 0;
		
		special.ClearBaseUnderSiege();
		
		Mission_UI.SetVictoryText (mm);
	}

	/// <summary>
	/// Base or town battle won. It grants experience with the same scaling as the other Victory
	/// methods and costs 7 reputation with the mission's party. Areas below 100 are bases: winning
	/// one makes it the new maxBaseArea and may add starting buildings. With attackTown set, it
	/// also records the town, adds 1000 gold and drops that party's reputation to 0.
	/// </summary>
	public static void Victory ()
	{
		ProcessMissionDamage ();

		Mission mission = GetMission (area);
		if (mission == null)
			return;

		if (mission.type == eMission.cargo)
			return; // tmp hard


		missionDamage += 10;

		missionDamage += captureExp;
		captureExp = 0;

		if (attackTown) {
			missionDamage += 50;
		}

		int res = missionDamage;
		if (upgrade.Has (15)) {
			res = (int)(res * 1.2f);
		}

		string mm = Trl.Get ("tExperience") + " +" + res;
		AddExperience (missionDamage);
		missionDamage = 0;

		if ((int)mission.party < 6)
			AddReputation (-7, mission.party);

		if (area < 100) {
			// captured base mm 
			maxBaseArea = area;
			mm += "\n" + Trl.Get ("tBaseCaptured");

			// set buildings
			if (maxBaseArea == 0 || maxBaseArea == 5 || maxBaseArea == 6 || maxBaseArea == 10 || maxBaseArea == 11) {
				// Cotton depends on current gold: (240 - gold) / 18 clamped to 2..8. 100 gold
				// gives 7, 0 gives 8 after clamping, and 300 gives 2.
				Manifest warehouse = BData.Construct (eBuilding.Warehouse);
				int cotton = Mathf.Clamp ((240 - gold) / 18, 2, 8);
				warehouse.hold.Add (eCargo.cotton, cotton);
				warehouse.hold.Add (eCargo.ball, 30);
				AddManifest (warehouse);
				AddManifest (BData.Construct (eBuilding.Shipyard));
				AddManifest (BData.Construct (eBuilding.Farm));
			}
			// The starting building sets are cumulative: bases 5, 6, 10 and 11 also get the first
			// set above, and 10 and 11 get both.
			if (maxBaseArea == 5 || maxBaseArea == 6 || maxBaseArea == 10 || maxBaseArea == 11) {
				AddManifest (BData.Construct (eBuilding.Shop));
				AddManifest (BData.Construct (eBuilding.Tavern));
				AddManifest (BData.Construct (eBuilding.Rummaker));
			}
			if (maxBaseArea == 10 || maxBaseArea == 11) {
				AddManifest (BData.Construct (eBuilding.Lumbermill));
				AddManifest (BData.Construct (eBuilding.Sailmaker));
			}
		}

		// town
		if (attackTown) {
			AddReputation (-100, mission.party);
			AddTown (area);
			gold += 1000;
			mm += "\n" + Trl.Get ("tTownConquered");
		}


		Mission_UI.SetVictoryText (mm);

	}// end of Victory
	
	/// <summary>
	/// Appends t, creating the array on first use. Duplicates are not checked.
	/// </summary>
	public static void AddTown(int t)
	{
		if (towns == null) {
			towns = new int[1];
			towns[0] = t;
			return;
		}
		int[] old = towns;
		towns = new int[old.Length + 1];
		
		int i;
		for (i = 0; i < old.Length; i++)
			towns [i] = old [i];
		towns [i] = t;
	}

	public static int GetRandomConqueredTown ()
	{
		// Returns -1 when no town is conquered.
		return towns != null ? towns [Random.Range (0, towns.Length)] : -1;
	}

	/// <summary>
	/// Same swap-with-last removal as RemoveManifest, so town order changes. A single remaining
	/// entry becomes null rather than an empty array, matching the loaded form.
	/// </summary>
	public static void RemoveTown(int t)
	{
		if (towns == null)
			return;
		
		if (towns.Length == 1) {
			if (towns[0] == t)
				towns = null;
			return;
		}
		
		int idx = -1;
		for (int i = 0; i < towns.Length; i++) {
			if (towns [i] == t) {
				idx = i;
				break;
			}
		}
		
		if (idx < 0)
			return;
		
		towns [idx] = towns [towns.Length - 1];
		int[] old = towns;
		towns = new int[old.Length - 1];
		for (int i = 0; i < towns.Length; i++)
			towns [i] = old [i];
	}

	public static int areaBeforeMulti = 0;

	public static Mission tmpMission = null;
	public static Passenger passenger = null;

	public static bool isSailing = false;
	static bool savedDocked;
	public static bool canShowAdsInCurrentTrip = false;
	public static int addInitGold = 0;
	public static bool attackingEnemyBase = false;
	public static bool attackTown = false;

	/// <summary>
	/// Loads the multiplayer map into location 500 and selects the local player's party. It then
	/// spawns the ships the player picked and starts a multiplayer mission. If the manifest is gone
	/// it re-runs Init first, because SpawnShipsMulti reads it.
	/// </summary>
	public static void StartMissionMulti()
	{
		missionDamage = 0;
		captureExp = 0;

		if (!MultiplayerGame.instance)
			return;

		int mid = 500;
		Map.GetLocation (mid).StartMissionMulti (MultiplayerGame.instance.GetGameConfig().map);

		if (manifest == null) {
			Debug.LogError ("Player.manifest is missing");
			initialized = false;
			Init ();
		}

		MultiplayerPlayer player_data = MultiplayerGame.instance.GetLocalPlayer ();
		
		if(player_data == null)
			Debug.LogError("Cen't find localplayer");
		else {
			// find start position
			party = player_data.party;

			Party.SetPlayer(party);

			nextMultiplayerID = 1;

			GameObject[] spawns = GameObject.FindGameObjectsWithTag("Start_" + System.Enum.GetName(typeof(eParty), party));

			// The index comes from MultiplayerGame.Rand seeded with the player's network number,
			// reduced modulo the number of start points for that party. Every start marker is
			// deactivated once it has been read.
			int randIdx = MultiplayerGame.instance.Rand(player_data.networkNum);

			Vector3 pp;
			if(spawns != null && spawns.Length > 0) {
				foreach(GameObject g in spawns)
					g.SetActive(false);
			
				pp = spawns[randIdx % spawns.Length].transform.position;

				DevConsole.Log("Player networkNum=" + player_data.networkNum
				               +" startGO=" + spawns[randIdx % spawns.Length].name
				               + " randIdx=" + randIdx
				               + " idx=" + (randIdx % spawns.Length)
				               + " pos=" + pp);
			}
			else
				pp = Vector3.zero;
			
			pp.y = 0;
			
			SpawnShipsMulti(player_data, pp);

			Mission mission = new Mission();
			mission.Generate(mid, eMission.multiplayer);
			mission.StartMission();
			
			MusicManager.Battle();
		}// end of else localplayer found
	}// end of Player.StartMissionMulti

	public static void EndMultiMission()
	{
		// Restores activeShip by array position, so the manifest order must not change between
		// SpawnShipsMulti and this call.
		if (lastActiveShip != null) {
			for(int i=0; i<lastActiveShip.Length; i++)
				if(manifest != null && i < manifest.Length)
					manifest[i].activeShip = lastActiveShip[i];
			lastActiveShip = null;
		}
		
		party = eParty.player;
		Party.SetPlayer(party);
	}

	/// <summary>
	/// Places the fleet for the current area and starts its mission. The attack start points are
	/// chosen when attacking a town, when the base is under siege, or when the area is the next
	/// base to take.
	/// </summary>
	public static void StartMission ()
	{
		missionDamage = 0;
		captureExp = 0;
		
		Map.GetLocation(area).StartMission();
		
		if(manifest == null)
			Debug.LogError("No manifest in start mission");
		
		Party.SetPlayer(party);
		
		GameObject[] spawns;

		if (attackTown) {
			spawns = GameObject.FindGameObjectsWithTag ("Start_Player_AttackBase");
		} else if (area == special.GetBaseUnderSiege ()) {
			spawns = GameObject.FindGameObjectsWithTag ("Start_Player_AttackBase");
		} else if (area == maxBaseArea + 1) {
			spawns = GameObject.FindGameObjectsWithTag ("Start_Player_AttackBase");
		} else {
			spawns = GameObject.FindGameObjectsWithTag ("Start_Player");	
		}

		Vector3 pos;
		if(spawns != null && spawns.Length > 0) {
			foreach(GameObject g in spawns)
				g.SetActive(false);
			pos = spawns[UnityEngine.Random.Range(0, spawns.Length)].transform.position;
		}
		else
			pos= Vector3.zero;
		
		pos.y = 0;
		
		// A fleet with no ship here gets one of type 304, so there is always something to spawn.
		if(GetNumberOfShipsInArea(area) < 1)
			AddShip(304);
		
		SpawnShips(pos);
		
		
		Mission m = GetMission(area);
		if(m != null) {
			m.StartMission();
			// Mission types from modding_base1 upward play no battle music. If the player is
			// docked, exploration music replaces whatever was chosen.
			if(m.type < eMission.modding_base1)
				MusicManager.Battle();
		}
		else {
			Debug.Log("No mission for area: " + area);
			if(attackTown || area == maxBaseArea + 1)
				MusicManager.Battle();
		}
		
		if(IsInBaseOrTown())
			MusicManager.Exploration();
	}// end of StartMission

	/// <summary>
	/// Port berths: the first four lie along Z at 0, 30, 60 and 90. Berth 4 and later sit at X 630,
	/// Z 200 + 30·i, so berth 4 is at (630, 0, 320).
	/// </summary>
	public static Vector3 GetPortShipPos(int i)
	{
		if (i < 4)
			return new Vector3 (0, 0, i * 30);
		else
			return new Vector3 (630, 0, 200 + i * 30);
	}
	
	/// <summary>
	/// Spawns every ship manifest in the current area around pos and stores pos for SpawnNewShip.
	/// In port the ships take berths from GetPortShipPos, face 270 and are anchored. At sea they
	/// form a grid facing 90: with six per row, the seventh ship lands at X = spreadX, Z = 0.
	/// </summary>
	public static void SpawnShips (Vector3 pos)
	{
		currSpawnShipsStartPos = pos;
		
		int actY = 0;
		int actX = 0;

		int spreadZ = spawnspread;
		if (IsInBaseOrTown ())
			spreadZ = spawnspreadport;
		int spreadX = spawnspreadX;
		if (IsInBaseOrTown ())
			spreadX = spawnspreadportX;

		int count = 0;
		int pcount = -GetNumberOfShipsInArea(area) / 2;

		bool port = IsInBaseOrTown ();

		foreach (Manifest m in manifest) {
			if (m == null)
				continue;
			if (m.area != area)
				continue;
			if (m.type != eManifest.ship)
				continue;

			Vector3 spawnpos;
			if (port)
				spawnpos = pos + GetPortShipPos(count);
			else
				spawnpos = pos + new Vector3 (actX * spreadX, 0, actY * spreadZ);
				
			count ++;
				
			m.SpawnShip(spawnpos, 30);
			
			if(m.ship) {
				m.ship.SetParty(eParty.player);
				
				if(IsInBaseOrTown ()) {
					Vector3 e = m.ship.transform.localEulerAngles;
					e.y = 270;
					m.ship.transform.localEulerAngles = e;
					
					m.ship.anchored = true;
				}
				else {
					Vector3 e = m.ship.transform.localEulerAngles;
					e.y = 90;
					m.ship.transform.localEulerAngles = e;
				}
			}
			
			actY++;
			if(actY >= maxspawninrow) {
				actY = 0;
				actX++;
			}
		}
	}// end of SpawnShips

	/// <summary>
	/// Tries up to 64 berths around the last SpawnShips position and takes the first with no
	/// spawned ship within 10 units. If all are busy the last berth tried is used. The new ship is
	/// set active, registered with ShipControl and selected.
	/// </summary>
	public static void SpawnNewShip(Manifest m)
	{
		bool busy = false;
		
		Vector3 pos = new Vector3();

		int spreadZ = spawnspread;
		if (IsInBaseOrTown ())
			spreadZ = spawnspreadport;

		int spreadX = spawnspreadX;
		if (IsInBaseOrTown ())
			spreadX = spawnspreadportX;

		int c;
		
		for(c=0; c<64; c++) // max try
		{
			pos = currSpawnShipsStartPos + GetPortShipPos(c);
			pos.y = 0;
			
			busy = false;
			foreach(Manifest m2 in manifest)
				if(m2.area == area && m2.type == eManifest.ship)
					if(m2.ship != null)
						if((m2.ship.transform.position-pos).magnitude < 10)
						{busy = true; break;}
			
			if(!busy) {
				break;
			}
		}// end of for
		
		m.SpawnShip(pos, 30);
		m.activeShip = true;
		if(m.ship)
		{
			ShipControl.AddShip(m.ship);
			
			m.ship.SetParty(party);
			
			if(IsInBaseOrTown ()) {
				Vector3 e = m.ship.transform.localEulerAngles;
				e.y = 270;
				m.ship.transform.localEulerAngles = e;
				
				m.ship.anchored = true;
			}

			ShipControl.SelectShip(m.ship);
		}
	}
	
	public static void CreateBoughtShip(Manifest m)
	{
		AddManifest(m);
		SpawnNewShip(m);
	}

	/// <summary>
	/// Four type IDs get a fixed name and hull color before the shared path that adds and spawns
	/// the ship.
	/// </summary>
	public static void CreateBoughtShip(int typeID) 
	{
		Manifest newShip = new Manifest ();
		newShip.Init (eManifest.ship, typeID);
		
		newShip.hold.Clear ();
		
		// unique ship name
		if (typeID == 881) {
			newShip.myName = "Black Pearl";
			newShip.color = 9;
		}
		if (typeID == 981) {
			newShip.myName = "USS Constitution";
			newShip.color = 2;
		}
		if (typeID == 1181) {
			newShip.myName = "HMS Tonnant";
			newShip.color = 0;
		}
		if (typeID == 1281) {
			newShip.myName = "HMS Victory";
			newShip.color = 1;
		}

		CreateBoughtShip(newShip);
	}

	/// <summary>
	/// Removes the ship object from ShipsManager and destroys it, sets area to -1 and drops the
	/// manifest, then asks ShipControl to change the selection.
	/// </summary>
	public static void RemoveShip(Manifest m)
	{
		if(m == null)
			return;
		
		if(m.ship)
		{
			ShipsManager.Remove(m.ship);
			GameObject.Destroy(m.ship.gameObject);
		}
		
		m.area = -1;
		RemoveManifest(m);
		
		ShipControl.Instance().ChangeShip(1);
	}
	
	/// <summary>
	/// Snapshot of activeShip by manifest index, taken in SpawnShipsMulti and restored and cleared
	/// in EndMultiMission.
	/// </summary>
	public static bool[] lastActiveShip; // this is only for multiplayer

    public static int nextMultiplayerID = 1;

	/// <summary>
	/// Deactivates every manifest after recording its flag, then activates only the ships the
	/// player selected. localIndex indexes the list from GetShipsManifestsAvailableForMultiplayer,
	/// so both sides must build that list the same way. IDs are handed out from 1 in selection
	/// order, and ships are laid out on the same grid as SpawnShips.
	/// </summary>
	public static void SpawnShipsMulti(MultiplayerPlayer player, Vector3 pos) {
		Manifest[] shipsM = null;
		
		//remember activeShip value for restore after multiplayer
		lastActiveShip = new bool[manifest.Length];
		for (int i = 0; i < manifest.Length; i++) {
			lastActiveShip [i] = manifest [i].activeShip;
			manifest [i].activeShip = false;
		}
		
		shipsM = GetShipsManifestsAvailableForMultiplayer ();
		
		int actY = 0;
		int actX = 0;
		
		nextMultiplayerID = 1;

		int spreadZ = spawnspread;
		if (IsInBaseOrTown ())
			spreadZ = spawnspreadport;
		
		int spreadX = spawnspreadX;
		if (IsInBaseOrTown ())
			spreadX = spawnspreadportX;
		
		for(int i=0; i<player.selectedShips.Count; i++) {
			// Selections outside the available list are logged and skipped, so fewer ships than
			// selected may spawn.
			if(player.selectedShips[i].localIndex < 0 || player.selectedShips[i].localIndex >= shipsM.Length) {
				Debug.LogError("invalic localIndex");
				continue;
			}
			
			Manifest m = shipsM[player.selectedShips[i].localIndex];
			m.activeShip = true;
			m.multiplayerID = nextMultiplayerID ++;
			
			Vector3 spawnpos = pos + new Vector3(actX * spreadX, 0, actY * spreadZ);
			
			DevConsole.Log("Player spawnShip typeID=" + m.typeID + " posS=" + spawnpos + " multiID=" + m.multiplayerID);
			
			m.SpawnShip(spawnpos, 30);

			if (m.ship) {
				m.ship.InitMultiplayer (false);
				m.ship.SetParty (party);
			}

			if (MultiplayerConfig.addDebugAmmo) {
				m.hold.Add (eCargo.ball, 100);
				m.hold.Add (eCargo.chainball, 100);
				m.hold.Add (eCargo.crewball, 100);
				m.hold.Add (eCargo.explball, 100);
			}

			actY++;
			if(actY >= maxspawninrow)
			{
				actY = 0;
				actX++;
			}
		}
	}// end of SpawnShipsMulti

	/// <summary>
	/// Anchor for port berths; SpawnNewShip offsets from it.
	/// </summary>
	public static Vector3 currSpawnShipsStartPos = Vector3.zero;

	/// <summary>
	/// False in multiplayer and during base or town attacks. A town always counts, but a base
	/// counts only when its area is at most maxBaseArea, so with maxBaseArea = 5, base 6 is not a
	/// port.
	/// </summary>
	public static bool IsInBaseOrTown ()
	{
		bool res;
		
		if (MultiplayerGame.instance != null)
			res = false;

		else if (attackingEnemyBase)
			res = false;

		else if (attackTown)
			res = false;
		
		else {
			Location loc = Map.GetLocation (area);
			if (loc == null)
				res = false;
			else {
				res = loc.type == eLoc.town;
				if (!res) {
					res = loc.type == eLoc.@base;
					if (res) {
						res = area <= maxBaseArea;
					}
				}
			}
		}
		
		return res;
	}

	/// <summary>
	/// Same base rule as IsInBaseOrTown, but attackTown is not checked here.
	/// </summary>
	public static bool IsInBase ()
	{
		bool res;
		
		if (MultiplayerGame.instance != null)
			res = false;

		else if (attackingEnemyBase)
			res = false;
		
		else {
			Location loc = Map.GetLocation (area);
			if (loc == null)
				res = false;
			else {
				res = loc.type == eLoc.@base;
				if (res) {
					res = area <= maxBaseArea;
				}
			}
		}
		
		return res;
	}

	/// <summary>
	/// Unlike IsInBaseOrTown, only attackTown is checked here; attackingEnemyBase is ignored.
	/// </summary>
	public static bool IsInTown ()
	{
		bool res;
		
		if (MultiplayerGame.instance != null)
			res = false;

		else if (attackTown)
			res = false;

		else {
			Location loc = Map.GetLocation (area);
			res = loc ? loc.type == eLoc.town : false;
		}
		
		return res;
	}

	public static bool HasActiveShip()
	{
		if (manifest == null)
			return false;
		foreach (Manifest m in manifest)
			if (m != null && m.activeShip)
				return true;
		return false;
	}

	public static int GetNumberOfManifestsInThisArea()
	{
		int c = 0;
		foreach(Manifest m in manifest)
			if(m.area == area)
				c++;
		return c;
	}

	public static int GetNumberOfManifestsForShop()
	{
		int c = 0;
		foreach(Manifest m in manifest)
			if(m.area == area && m.hold != null)
				c++;
		return c;
	}

	public static int GetNumberOfShipsInArea(int a)
	{
		int c = 0;
		if (manifest != null) {
			foreach (Manifest m in manifest)
				if (m.area == a && m.type == eManifest.ship)
					c++;

			return c;
		}
		return 0;
	}

	/// <summary>
	/// A ship counts only with both hull and hullLeft above zero. StartTrip restarts the game when
	/// this is zero.
	/// </summary>
	public static int GetNumberOfLifeShipsInThisArea()
	{
		int c = 0;
		if (manifest != null) {
			foreach (Manifest m in manifest)
				if (m.area == area && m.type == eManifest.ship && m.hull > 0 && m.hullLeft > 0)
					c++;
			return c;
		}
		return 0;
	}

	public static int GetNumberOfCreatedShipsInThisArea()
	{
		int c = 0;
		foreach (Manifest m in manifest)
			if (m.area == area && m.type == eManifest.ship && m.ship)
				c++;
		return c;
	}

	/// <summary>
	/// Cycles through manifests in the current area that are ships or have typeID 0, skipping m2.
	/// It returns the first match after m1, or wraps to the start. During the wrap it returns m1
	/// itself if m1 is reached before any other match. A null m1 starts from the beginning.
	/// </summary>
	public static Manifest GetNextManifestInThisBase(Manifest m1, Manifest m2)
	{
		if (manifest == null)
			return null;

		bool next = false;
		if (m1 == null)
			next = true;
		
		for (int i = 0; i < manifest.Length; i++) {
			if(next == false)
			{
				if(manifest[i] != null && manifest[i] == m1)
					next = true;
			}
			else
			{
				if(manifest[i] != null && manifest[i] != m2)
					if(manifest[i].area == area) {
						if(manifest[i].type == eManifest.ship || manifest[i].typeID == 0)
							return manifest[i];
					}
			}
		}
		
		// if not found, check for first (in mind of circulation)
		for (int i = 0; i < manifest.Length; i++) {
			if(manifest[i] != null && manifest[i] != m2)
				if(manifest[i].area == area) {
					if(manifest[i].type == eManifest.ship || manifest[i].typeID == 0) {
						return manifest[i];
					}
				}
			if(manifest[i] != null && manifest[i] == m1) {
				return manifest[i];
			}
		}

		Debug.Log ("Player next manifest not found");
		return null;
	}

	public static Manifest GetBuildingManifestInThisBase(eBuilding type)
	{
		if (manifest == null)
			return null;
		foreach (Manifest m in manifest)
			if (m != null && m.area == area && m.type == eManifest.building && m.typeID == (int)type)
				return m;
		return null;
	}

	public static Manifest GetWarehouseManifestInThisBase()
	{
		if (manifest == null)
			return null;
		foreach (Manifest m in manifest)
			if (m != null && m.area == area && m.type == eManifest.building && m.typeID == (int)eBuilding.Warehouse)
				return m;
		return null;
	}

	public static Manifest GetShipyardManifestInThisBase()
	{
		if (manifest == null)
			return null;
		foreach (Manifest m in manifest)
			if (m != null && m.area == area && m.type == eManifest.building && m.typeID == (int)eBuilding.Shipyard)
				return m;
		return null;
	}

	public static bool IsShopInThisBase()
	{
		return GetBuildingManifestInThisBase(eBuilding.Shop) != null;
	}

	public static bool HasMissionInArea(int a)
	{
		if (mis != null)
			foreach (Mission m in mis)
				if (m != null)
					if (m.In(a))
						return true;
		return false;
	}

	public static Mission GetMissionMission(int inArea)
	{
		if (mis != null)
			foreach (Mission m in mis)
				if (m != null)
					if (m.In (inArea))
						return m;
		return null;
	}

	/// <summary>
	/// Checks the temporary pirates mission first, then the stored missions. Failing both, it
	/// builds an unstored mission from the location type: town or attackTown for towns, and for
	/// bases fightForBase beyond maxBaseArea, siege for the besieged base, or the ordinary base
	/// type. Other location types give null.
	/// </summary>
	private static Mission GetMission(int inArea)
	{
		if (tmpMission != null && tmpMission.In(inArea))
			return tmpMission;

		if (mis != null) {
			foreach (Mission m in mis) {
				if (m != null && m.In (inArea)) {
					return m;
				}
			}
		}
		
		// if not found in real mission then try virtual:
		Location l = Map.GetLocation (inArea);
		
		// town
		if (l.type == eLoc.town) {
			Mission mm = new Mission ();
			if (attackTown)
				mm.Generate (area, eMission.attackTown);
			else
				mm.Generate (area, eMission.town);
			return mm;
		}
		
		// base
		else if (l.type == eLoc.@base) {
			Mission m = new Mission ();

			if (inArea > maxBaseArea)
				m.Generate (area, eMission.fightForBase);
			else if (inArea == special.GetBaseUnderSiege ())
				m.Generate (area, eMission.siege);
			else
				m.Generate (area, eMission.@base);
			return m;
		}
		
		return null;
	}

	/// <summary>
	/// The new-game cargo mission in the starting area, 267.
	/// </summary>
	public static Mission GenerateFirstMission()
	{
		Mission mission = new Mission();
		mission.Generate(267, eMission.cargo);
		AddMission(mission);
		return mission;
	}

	public static Mission GenerateSecondMission()
	{
		Mission mission = new Mission();
		mission.Generate(260, eMission.cargo);
		AddMission(mission);
		return mission;
	}

	public static Mission GenerateMission(eMission mType)
	{
		// Picks a random free location from those Map finds within 160 of the current area; null
		// when there are none.
		int[] areas = Map.GetFreeMissionLocationAround(area, 160);
		if(areas == null)
			return null;
		int missionArea = areas[UnityEngine.Random.Range(0, areas.Length)];
		
		Mission mission = new Mission();
		
		mission.Generate(missionArea, mType);
		AddMission(mission);
		
		return mission;
	}

	/// <summary>
	/// Always clears tmpMission first. Nothing is generated while task is 18 or lower. The mission
	/// goes only into tmpMission, never into mis, so it is not saved.
	/// </summary>
	public static Mission GeneratePiratesMission()
	{
		tmpMission = null;
		if(task <= 18)
			return null;
		
		int[] areas = Map.GetFreeMissionLocationBetween(area, nextLocation.area);
		if(areas == null)
			return null;
		
		int missionArea = areas[UnityEngine.Random.Range(0, areas.Length)];
		tmpMission = new Mission();
		
		tmpMission.Generate(missionArea, eMission.meetPirates);
		
		return tmpMission;
	}

	public static void RemoveAllMissions()
	{
		if (mis == null)
			return;
		// No missions are cleared while task is 0.
		if(task == 0)
			return;
		for (int i = 0; i < mis.Length; i++)
			if(mis[i] != null)
				mis[i] = null;
	}

	public static void RemoveMission(Mission mission)
	{
		if (mission == null)
			return;
		// While task is 6 no mission is removed.
		if(task == 6)
			return;
		for (int i = 0; i < mis.Length; i++)
			if(mis[i] == mission) {
				mis[i] = null;
				break;
			}
	}
	
	/// <summary>
	/// Areas above 99 are never banned. Area 3 stays banned until task reaches 28. Any other area
	/// is banned when it lies beyond the next base to take: with maxBaseArea = 0, area 1 is open
	/// and area 2 is banned.
	/// </summary>
	public static bool IsAreaBanned(int id)
	{
		if(id > 99)
			return false;
		if(id == 3 && task < 28)
			return true;
		return id > maxBaseArea + 1;
	}

	public static void AddMission(Mission mission)
	{
		// Starts with eight slots, reuses the first null slot, and grows by one only when every
		// slot is filled.
		if(mis == null) mis = new Mission[8];
		for (int c = 0; c < mis.Length; c++)
			if(mis[c] == null) {
				mis[c] = mission; return;
			}
		Mission[] old = mis;
		mis = new Mission[old.Length + 1];
		int i;
		for(i=0; i<old.Length; i++)
			mis[i] = old[i];
		mis[i] = mission;
	}

	public static Manifest[] GetBuildingsInThisBase()
	{
		// Indexed by building typeID, so typeIDs must be below 11. If two buildings share a type,
		// the later one in manifest wins.
		Manifest[] res = new Manifest[11];
		foreach(Manifest m in manifest)
			if(m != null)
				if(m.type == eManifest.building)
					if(m.In(area))
						res[m.typeID] = m;
		return res;
	}

	public static Ship[] GetSpawnedShipsInThisArea()
	{
		int c = 0;
		// Counts every manifest with a spawned ship object, whatever its area, then fills the
		// array in a second pass over the same test.
		foreach(Manifest m in manifest) {
			if (m == null)
				continue;
			if (m.ship)
				c++;
		}
		
		Ship[] res = new Ship[c];
		c = 0;
		for(int i=0; i<manifest.Length; i++) {
			Manifest m = manifest[i];
			if (m == null)
				continue;
			if (m.ship)
				res [c++] = m.ship;
		}

		return res;
	}

	public static int GetNumberOfShipsReadyToSail()
	{
		int c = 0;
		foreach(Manifest m in manifest)
			if(m != null)
				if(m.type == eManifest.ship)
					if(m.In(area))
						if(m.activeShip)
							c++;
		return c;
	}

	public static Manifest[] GetShipsManifestsReadyToSail()
	{
		int c = 0;
		foreach(Manifest m in manifest)
			if(m != null)
				if(m.type == eManifest.ship)
					if(m.In(area))
						if(m.activeShip)
							c++;
		Manifest[] res = new Manifest[c];

		c = 0;
		for(int i=0; i<manifest.Length; i++)
			if(manifest[i] != null)
				if(manifest[i].type == eManifest.ship)
					if(manifest[i].In(area))
						if(manifest[i].activeShip)
							res[c++] = manifest[i];
		return res;
	}

	public static Manifest[] GetShipsManifestsAvailableForMultiplayer()
	{
		int c = 0;
		foreach(Manifest m in manifest)
			if(m != null)
				if(m.type == eManifest.ship)
					if(m.In(area))
						c++;
		Manifest[] res = new Manifest[c];
		
		c = 0;
		for(int i=0; i<manifest.Length; i++)
			if(manifest[i] != null)
				if(manifest[i].type == eManifest.ship)
					if(manifest[i].In(area))
						res[c++] = manifest[i];
		return res;
	}

	public static eCargo expensiveCargo = eCargo.num;
	public static eCargo cheapCargo = eCargo.num;
	
	public static void SetNextLocation (Location l)
	{
		nextLocation = l;
	}
	
	public static string saveGameName = "SaveGame";

	public static void StartMulti ()
	{
		areaBeforeMulti = area;

		if (IsInBaseOrTown ()) {
			Save ();
		}
	}

	public static void BackFromMulti (bool saveChanges)
	{
		Load();
	}

	/// <summary>
	/// Runs one leg of travel. A fleet with no ship that can sail restarts the whole game.
	/// Otherwise it pays out leftover mission experience, records the destination's cargo prices
	/// and may divert the trip into a pirates encounter. It then moves area and the active ships,
	/// advances time, charges the town fee, runs base buildings and saves when the fleet arrives
	/// docked.
	/// </summary>
	public static void StartTrip ()
	{
		// no ship able to sail - start over
		if (GetNumberOfLifeShipsInThisArea () < 1) {
			initialized = false;
			Init ();
			return;
		}

		isSailing = true;

		// apply missionDamage to scribes
		if (missionDamage > 0) {
			// Leftover damage from a battle that did not end in a Victory call is still converted
			// to experience.
			ProcessMissionDamage ();
			AddExperience (missionDamage);
		}
		missionDamage = 0;

		bool night = MUI_data.Get (eCheck.night);

		if (nextLocation == null) {
			Debug.LogError ("StartTrip  has no nextLocation");
			return;
		}

		expensiveCargo = nextLocation.GetExpensiveCargo ();
		cheapCargo = nextLocation.GetCheapCargo ();

		if (attackingEnemyBase) {
			attackingEnemyBase = false;
			if (nextLocation.area == area) {
				// just did not test it before
				Save ();
			}
		}

		if (attackTown && nextLocation.area == area) {
			// just did not test it before
			Save ();
		}

		// remove old missions before battle
		if(IsInBaseOrTown ())
			Save();
		else
			RemoveMission(GetMission(area));

		// unload all ammo from ships - it must not be dropped when new battle start
		foreach (Manifest m in manifest)
			if (m != null && m.ship != null)
				m.ship.UnloadAllAmmo ();

		// A pirates encounter needs: no town attack, level above 2, a town-to-town trip, and (area
		// + destination + day + hour) % 24 below 8, so 8 of 24 values. When one is generated, the
		// destination becomes the encounter area.
		tmpMission=null;
		if(!attackTown && level > 2 && (area+nextLocation.area+day+hour)%24 < 8) {
			Location l1 = Map.GetLocation(area);
			if(l1.type == eLoc.town && nextLocation.type==eLoc.town)
			{
				GeneratePiratesMission();
				if(tmpMission!= null) {
					attackTown = false;
					nextLocation = Map.GetLocation(tmpMission.area);
				}
			}
		}


		// Ads are allowed only for a trip from an area above 200 to one below 200 with no
		// passenger aboard.
		int distance = Map.GetDistanceInMiles (area, nextLocation.area);

		// from map to location without passenger
		if (area > 200 && nextLocation.area < 200 && (passenger == null || !passenger.Has()))
			canShowAdsInCurrentTrip = true;
		else
			canShowAdsInCurrentTrip = false;


		// move to new location
		area = nextLocation.area;

		// One point of experience plus one per 40 miles, capped at 8: 100 miles gives 3, and 280
		// miles or more gives 8.
		AddExperience(Mathf.Min(8, 1 + distance/40));
		
		// calculate time of travel
		int tripHours = TripHours(distance);
		
		// Example: hour 20 plus a 30-hour trip gives hour 50, so day increases by 2 and hour
		// becomes 2. With the night option on, arrival before 4 is moved to 9, and arrival at 23
		// moves to 9 on the next day.
		hour += tripHours;
		day += hour / 24;
		hour %= 24;
		pseudominute = 0;

		if (night) {
			if(hour > 22) {
				day++;
				hour = 9;
			}
			if(hour < 4)
				hour = 9;
		}
		
		// Only active ships travel; inactive ones stay in their old area.
		foreach (Manifest m in manifest)
			if (m != null && m.activeShip)
				m.area = area;

		
		// Arriving at the next unowned base or at the besieged base puts the game in attack mode,
		// so IsInBaseOrTown is false there and no save happens on arrival.
		attackingEnemyBase = (maxBaseArea + 1 == area);
		if (area == special.GetBaseUnderSiege ())
			attackingEnemyBase = true;
		
		// gold paymeants
		if(IsInTown() && !IsTownConquered(area)) {
			// Towns the player has conquered charge nothing; in others, gold falls to at most
			// zero.
			gold -= GetTownFeeForCurrentFleet (nextLocationParty);
			if(gold < 0)
				gold = 0;
		}// else it is free!
		
		if(IsInBase()) {
			Manifest[] ms = GetBuildingsInThisBase();
			foreach(Manifest m in ms)
				if(m != null)
					BData.Process(m);
		}
		
		// reset missions
		if(IsInBaseOrTown ()) {
			// While task is above 6, arriving docked clears every stored mission before saving.
			if(task > 6) // old task issue fix
				RemoveAllMissions();
			
			Save();
		}
	}
	
	/// <summary>
	/// Upgrade 4 takes priority over upgrade 3. 100 miles take 20 hours by default, 16 with upgrade
	/// 3 and 14 with upgrade 4.
	/// </summary>
	public static int TripHours (int dist)
	{
		if(upgrade.Has(4))
			return  dist/7;
		
		if(upgrade.Has(3))
			return  dist/6;
		
		return  dist/5;
	}

	public static bool IsNobleMerchant ()
	{
		Location l = Map.GetLocation (area);
		return l.type == eLoc.town && GetReputation (l.party) > Reputation.nobleMerchant;
	}
	
	/// <summary>
	/// Sums PortFee over every active ship in the whole manifest. Reputation above merchant makes
	/// the fee free, while reputation at or below sailor doubles it.
	/// </summary>
	public static int GetTownFeeForCurrentFleet (eParty p)
	{
		int fee = 0;
		float rep = GetReputation(p);
		int mul = 1;
		if(rep > Reputation.merchant)
			mul = 0;
		else if(rep <= Reputation.sailor)
			mul = 2;
		
		foreach(Manifest m in manifest)
			if(m.activeShip && m.IsShip())
				fee += m.PortFee();
		
		fee *= mul;
		return fee;
	}

	/// <summary>
	/// Staying in the same area is allowed only while attacking a base or town there. Conquered
	/// towns are always open. Areas 100..199 need reputation of at least Reputation.smuggler with
	/// their party.
	/// </summary>
	public static bool CanSailTo(int newArea, eParty p)
	{
		if (newArea == area && attackingEnemyBase)
			return true;
		
		if (newArea == area && attackTown)
			return true;
		
		if (area == newArea)
			return false;

		if (IsTownConquered(newArea))
			return true;
		
		if(newArea > 99 && newArea < 200)
		{
			float rep = GetReputation(p);
			if(rep < Reputation.smuggler) {
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Crew over 400 is discounted in bands: 1000 crew counts as 600 + 200/3 = 666, and 1300 as 733
	/// + 25 = 758. Upgrade 16 takes 30% off, so 666 becomes 466. The result is at least 1.
	/// </summary>
	public static int GetCrewPayment()
	{
		int totalCrew = 0;
		foreach(Manifest m in manifest)
			if(m.type == eManifest.ship)
				totalCrew += m.crew;
		
		if(1200 < totalCrew)
			totalCrew = 733 + (totalCrew-1200)/4;
		else if(800 < totalCrew)
			totalCrew = 600 + (totalCrew-800)/3;
		else if(400 < totalCrew)
			totalCrew = 400 + (totalCrew-400)/2;

		if (upgrade.Has (16)) {
			totalCrew = (int)(totalCrew * 0.7f);
		}
		
		return Mathf.Max(1, totalCrew);
	}
	
	/// <summary>
	/// Each ship may lose a random amount below half its crew surplus over the type minimum. A ship
	/// with 30 crew and a minimum of 20 has a half-surplus of 5 and loses 0..4. Ships with a
	/// half-surplus of 1 or less lose none.
	/// </summary>
	public static int Deserters()
	{
		int d = 0;
		foreach(Manifest m in manifest)
			if(m.type == eManifest.ship)
		{
			int halfSurplus = (m.crew-ShipData.GetMinCrew(m.typeID))/2;
			if(halfSurplus > 1) {
				int leaving = UnityEngine.Random.Range(0, halfSurplus);
				d += leaving;
				m.crew -= leaving;
			}
		}
		
		if(d == 1) d = 2;
		return d;
	}
	
	/// <summary>
	/// Needs an active ship in the area with upgrade 24 and at least 20 explosive balls.
	/// </summary>
	public static bool HaveFleetToAttackTown()
	{
		foreach (Manifest m in manifest)
			if (m.type == eManifest.ship && m.area == area && m.activeShip)
				if (m.upgrade.Has (24))
					if (m.hold.GetCount (eCargo.explball) > 19)
						return true;
		return false;
	}

	public static int ShipsInTownsCount ()
	{
		int count=0;
		foreach(Manifest m in manifest)
			if(m.type == eManifest.ship) {
				Location l = Map.GetLocation(m.area);
				if(l && l.type == eLoc.town)
					count++;
			}
		return count;
	}
	
	/// <summary>
	/// Largest number of buildings in any one area from 0 to maxBaseArea.
	/// </summary>
	public static int GetMaxHousesCountInBase()
	{
		int count=0;
		for(int i=0; i<maxBaseArea+1; i++) {
			int localCount=0;
			foreach(Manifest m in manifest)
				if(m.type == eManifest.building && m.area==i)
					localCount++;
			if(localCount > count)
				count = localCount;
		}
		return count;
	}

	public static int TotalShipsCount ()
	{
		int count = 0;
		foreach(Manifest m in manifest)
			if(m.type == eManifest.ship)
				count++;
		return count;
	}

	public static int CountShipOfType(eShipType type)
	{
		int count = 0;
		foreach(Manifest m in manifest)
			if(m != null)
			if(m.type == eManifest.ship) {
				if(ShipData.Get(m.typeID).type == type)
					count++;
			}
		return count;
	}

	/// <summary>
	/// Swaps the two manifests' places in the array and their ships' world positions. Both ships
	/// must be spawned.
	/// </summary>
	public static void ChangeShipOrder(Manifest m1, Manifest m2)
	{
		for (int i = 0; i < manifest.Length; i++) {
			if (manifest [i] == m1)
				manifest [i] = m2;
			else if (manifest [i] == m2)
				manifest [i] = m1;
		}
		
		Vector3 pos = m1.ship.transform.position;
		m1.ship.transform.position = m2.ship.transform.position;
		m2.ship.transform.position = pos;
	}

	/// <summary>
	/// Saves whose game rules version is 1 or higher are limited to 2 ships, 3 with upgrade 28 and
	/// 4 with upgrade 29. Older rule versions are effectively unlimited at 1024.
	/// </summary>
	public static int GetMaxFleetSize()
	{
		if (special.GetGameRulesVersion () >= 1) {
			if (upgrade.Has (29))
				return 4;
			if (upgrade.Has (28))
				return 3;
			return 2;
		}

		return 1024;
	}
	
}// end of Player
