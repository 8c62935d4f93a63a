/// <summary>
/// Map marker for a town, base, mission or multiplayer spot, keyed by area. OnEnable decides
/// visibility from player progress and picks an icon from a static material table shared by all
/// markers. Click builds the description text, fills shared UI objects found by name and registers
/// the marker as the next destination. StartMission then instantiates the matching area prefab.
/// Awake saves the party so RestoreOriginalParty can undo the switch to the player that OnEnable
/// makes for conquered towns.
/// </summary>
[System.Serializable]
public class Location : UnityEngine.MonoBehaviour {
    public string lName = "Town";
    string description = "";
    public eLoc type;
    public eParty party;
    /// <summary>
    /// Area index; it is compared with Player.area and Player.maxBaseArea, seeds the cargo rotation
    /// and picks the generated mission name.
    /// </summary>
    public int area;
    public bool premium;
    public eTask minTask;
    /// <summary>
    /// Party as set before OnEnable can switch a conquered town to the player.
    /// </summary>
    eParty originalParty;
    Mission mission;
    /// <summary>
    /// UI objects shared by every location; Click looks each one up by name only while its cached
    /// reference is missing.
    /// </summary>
    [System.NonSerialized]
    public static UnityEngine.GameObject buttonStart;
    [System.NonSerialized]
    public static UnityEngine.GameObject buttonAttackTown;
    [System.NonSerialized]
    public static UnityEngine.GameObject buttonNoAttackTown;
    [System.NonSerialized]
    public static UnityEngine.GameObject buttonMulti;
    [System.NonSerialized]
    public static UnityEngine.GameObject checkbox;
    /// <summary>
    /// Shared table of 17 materials, filled once by whichever location is enabled first while it is
    /// still null.
    /// </summary>
    [System.NonSerialized]
    public static UnityEngine.Material[] icon = null;
    /// <summary>
    /// Set by PrepareDescription when the arrival hour falls at night; Click uses it to show the
    /// sail-optimal checkbox.
    /// </summary>
    bool showOptimal;
    bool noGo;
    /// <summary>
    /// Awake runs before the first OnEnable, so the saved party is the one set before any conquest
    /// override.
    /// </summary>
    public virtual void  Awake (){
        originalParty = party;
    }
    public virtual void  RestoreOriginalParty (){
        party = originalParty;
    }
    public virtual void  OnEnable (){
        if(icon == null)
            InitIconMaterial();
        // A conquered town is drawn and treated as the player's.
        if(type == eLoc.town && Player.IsTownConquered(area))
            party = eParty.player;
        mission = null;
        if(type == eLoc.mission)
            mission = Player.GetMissionMission(area);
        // Shown when a mission marker has a mission, when a town's minTask is reached and premium
        // towns are owned if needed, when a base area is not banned, or for multiplayer; && binds
        // tighter than ||, so each clause stands alone.
        if(type == eLoc.mission && (mission != null) || type == eLoc.town && Player.task >= (int)minTask && (!premium || Player.special.HasPremiumTowns()) || type == eLoc.@base && !Player.IsAreaBanned(area) || type == eLoc.multiplayer)
            this.Show();
        else
            this.Hide();
        // Mission markers are scaled to 0.3, all others to 0.25.
        var fSize = 0.25f;
        if(type == eLoc.mission)
            fSize = 0.3f;
        this.transform.localScale = new UnityEngine.Vector3(fSize, fSize, fSize);
    }
    public virtual eParty  GetParty (){
        // Areas above maxBaseArea keep their own party; every other area reports the player.
        return Player.maxBaseArea < area ? party : eParty.player;
    }
    /// <summary>
    /// The current area uses the player's stored cargo; any other area derives one from area plus
    /// day, and eCargo.num means no expensive cargo.
    /// </summary>
    public virtual eCargo  GetExpensiveCargo (){
        int fCargo;
        if(area == Player.area)
            fCargo = ((int)(Player.expensiveCargo));
        else {
            var day = area + Player.day;
            // Odd sums give none, so for a given area this alternates day by day.
            if(day % 2 == 1)
                fCargo = ((int)(eCargo.num));
            else {
                // The compound assignment divides by (2 + area % 4): area 5 on day 9 gives 14 / 3
                // = 4, so index firstPriceChangeCargo + 4 % numPriceChangeCargo.
                day /= 2 + area % 4;
                fCargo = ((int)(Cargo.firstPriceChangeCargo)) + day % Cargo.numPriceChangeCargo;
            }
        }
        return ((eCargo)(fCargo));
    }
    /// <summary>
    /// Mirrors GetExpensiveCargo, but with the opposite parity, so an area other than the current
    /// one never has both an expensive and a cheap cargo on the same day.
    /// </summary>
    public virtual eCargo  GetCheapCargo (){
        int fCargo;
        if(area == Player.area)
            fCargo = ((int)(Player.cheapCargo));
        else {
            var day = area + Player.day;
            if(day % 2 == 0)
                fCargo = ((int)(eCargo.num));
            else {
                // Here the divisor is always 2: area 4 on day 7 gives 11 / 2 = 5, so index
                // firstPriceChangeCargo + 5 % numPriceChangeCargo.
                day /= 2;
                fCargo = ((int)(Cargo.firstPriceChangeCargo)) + day % Cargo.numPriceChangeCargo;
            }
        }
        return ((eCargo)(fCargo));
    }
    public virtual void  InitIconMaterial (){
        // Show uses slots 0–7 for missions, 8–10 for bases and 11–16 for towns, where the slot is
        // 11 plus the party value.
        icon = new UnityEngine.Material[17];
        icon[0] = UnityEngine.Resources.Load("Area/UI_mapicon_mission_cargo") as UnityEngine.Material;
        icon[1] = UnityEngine.Resources.Load("Area/UI_mapicon_mission") as UnityEngine.Material;
        icon[2] = UnityEngine.Resources.Load("Area/UI_mapicon_mission_fight") as UnityEngine.Material;
        icon[3] = UnityEngine.Resources.Load("Area/UI_mapicon_mission_convoy") as UnityEngine.Material;
        icon[4] = UnityEngine.Resources.Load("Area/UI_mapicon_mission_smuggler") as UnityEngine.Material;
        icon[5] = UnityEngine.Resources.Load("Area/UI_mapicon_mission_help") as UnityEngine.Material;
        icon[6] = UnityEngine.Resources.Load("Area/UI_mapicon_mission_pirates") as UnityEngine.Material;
        icon[7] = UnityEngine.Resources.Load("Area/UI_mapicon_mission_taxship") as UnityEngine.Material;
        icon[8] = UnityEngine.Resources.Load("Area/UI_mapicon_base") as UnityEngine.Material;
        icon[9] = UnityEngine.Resources.Load("Area/UI_mapicon_wic") as UnityEngine.Material;
        icon[10] = UnityEngine.Resources.Load("Area/UI_mapicon_base_attack") as UnityEngine.Material;
        icon[11] = UnityEngine.Resources.Load("Area/UI_mapicon_town_player") as UnityEngine.Material;
        icon[11 + 1] = UnityEngine.Resources.Load("Area/UI_mapicon_town_british") as UnityEngine.Material;
        icon[11 + 2] = UnityEngine.Resources.Load("Area/UI_mapicon_town_spanish") as UnityEngine.Material;
        icon[11 + 3] = UnityEngine.Resources.Load("Area/UI_mapicon_town_french") as UnityEngine.Material;
        icon[11 + 4] = UnityEngine.Resources.Load("Area/UI_mapicon_town_danish") as UnityEngine.Material;
        icon[11 + 5] = UnityEngine.Resources.Load("Area/UI_mapicon_town_dutch") as UnityEngine.Material;
    }
    /// <summary>
    /// Turns off both the renderer and the box collider, so the marker neither draws nor takes
    /// collider hits; Show turns both back on.
    /// </summary>
    public virtual void  Hide (){
        this.renderer.enabled = false;
        ((UnityEngine.BoxCollider)(this.GetComponent(typeof(UnityEngine.BoxCollider)))).enabled = false;
    }
    public virtual void  Show (){
        this.renderer.enabled = true;
        ((UnityEngine.BoxCollider)(this.GetComponent(typeof(UnityEngine.BoxCollider)))).enabled = true;
        // Missions choose by mission type, with unlisted types on slot 2, and keep their material
        // when no mission is set. Towns use 11 plus the party. Owned bases not under siege use
        // slot 8, other bases below area 12 slot 10, and the rest slot 9.
        if(type == eLoc.mission) {
            if(mission != null)
                if(mission.type == eMission.cargo)
                    this.renderer.material = icon[0];
                else if(mission.type == eMission.helpMerchant)
                    this.renderer.material = icon[5];
                else if(mission.type == eMission.killPirates)
                    this.renderer.material = icon[6];
                else if(mission.type == eMission.taxShip)
                    this.renderer.material = icon[7];
                else if(mission.type == eMission.intercept)
                    this.renderer.material = icon[1];
                else if(mission.type == eMission.smuggler)
                    this.renderer.material = icon[4];
                else if(mission.type == eMission.convoy)
                    this.renderer.material = icon[3];
                else
                    this.renderer.material = icon[2];
        } else if(type == eLoc.town) {
            // The party value must lie in 0–5 for the slot to stay inside the 17-entry table.
            var fIndex = 11;
            fIndex += ((int)(party));
            this.renderer.material = icon[fIndex];
        } else if(type == eLoc.@base)
            if(area <= Player.maxBaseArea && area != Player.special.GetBaseUnderSiege())
                this.renderer.material = icon[8];
            else if(area < 12)
                this.renderer.material = icon[10];
            else
                this.renderer.material = icon[9];
    }
    public virtual bool  In (int a){
        return a == area;
    }
    /// <summary>
    /// z is zeroed, so the result carries only the marker's x and y.
    /// </summary>
    public virtual UnityEngine.Vector3  Pos (){
        var p = this.transform.position;
        p.z = 0;
        return p;
    }
    /// <summary>
    /// Area 267 always gets a fixed translated name; mission areas get a generated name from their
    /// area index, which is also written into lName.
    /// </summary>
    public virtual string  GetName (){
        if(area == 267)
            return Trl.Get("tFirstIslandName");
        if(type == eLoc.mission)
            lName = LocationNameGenerator.Get(area);
        return lName;
    }
    /// <summary>
    /// Rebuilds description and showOptimal. Missions use the mission's own text, while towns and
    /// bases put together translated lines. Every type that gets past the mission check then
    /// receives the shared distance, travel time and experience block.
    /// </summary>
    public virtual void  PrepareDescription (){
        int fee;
        if(type == eLoc.mission) {
            lName = GetName();
            mission = Player.GetMissionMission(area);
            // A mission marker without a mission logs an error and hides itself, leaving
            // description as it was and showOptimal unchanged.
            if(mission == null) {
                UnityEngine.Debug.LogError("No mission for area");
                this.Hide();
                return;
            }
            description = mission.GetDescription();
        } else {
            description = "";
            if(type == eLoc.town) {
                // Stores the town's party on Player as the party of the next location.
                Player.nextLocationParty = party;
                if(Trl.Has("tPort_" + party))
                    description += Trl.Get("tPort_" + party) + "\n";
                if(GetExpensiveCargo() != eCargo.num)
                    description += "\n" + Trl.Get("tExpensiveWare") + "  " + Cargo.GetName(GetExpensiveCargo());
                if(GetCheapCargo() != eCargo.num)
                    description += "\n" + Trl.Get("tCheapWare") + "  " + Cargo.GetName(GetCheapCargo());
                // Reputation is listed only for towns not owned by the player.
                if(party != eParty.player)
                    description += "\n\n" + Trl.Get("tReputation") + ": " + Reputation.GetText(party);
                // A fee is shown only for a foreign town other than the current one, and only
                // while reputation is above the smuggler level.
                if(party != eParty.player && area != Player.area && !(Player.GetReputation(party) <= Reputation.smuggler)) {
                    fee = Player.GetTownFeeForCurrentFleet(party);
                    // A fee of 1 uses the singular key, 2–4 the tcoins24 form, and 5 or more the
                    // plural key; zero adds nothing.
                    if(fee > 0)
                        if(fee == 1)
                            description += ":  1 " + Trl.Get("tcoin");
                        else if(fee < 5)
                            description += ":  " + fee + " " + Trl.Get("tcoins24");
                        else
                            description += ":  " + fee + " " + Trl.Get("tcoins");
                }
            }
            // Areas above maxBaseArea get their own per-area text; otherwise a base under siege is
            // checked before the plain owned-base text.
            if(type == eLoc.@base)
                if(area > Player.maxBaseArea)
                    description += "\n" + Trl.Get("tMissionBase_" + area);
                else if(area == Player.special.GetBaseUnderSiege())
                    description += "\n" + Trl.Get("tYourBaseUnderSiege");
                else
                    description += "\n" + Trl.Get("tYourBase");
        }
        description += "\n";
        var miles = Map.GetDistanceInMiles(Player.area, area);
        showOptimal = false;
        // Zero or fewer miles skip the whole travel block, so showOptimal stays false.
        if(miles > 0) {
            description += "\n" + Trl.Get("tDistance") + ":  " + miles + " " + Trl.Get("tMiles");
            int fTotalHours;
            fTotalHours = Player.TripHours(miles);
            // Hour of arrival: starting at hour 20 with a 30-hour trip gives 50 % 24 = 2.
            var fDestinationHour = (Player.hour + fTotalHours) % 24;
            // Arrival from hour 23 through 3 counts as night.
            if(fDestinationHour < 4 || fDestinationHour > 22)
                showOptimal = true;
            else
                showOptimal = false;
            // When sailing each night is checked, and always for towns, a night arrival is pushed
            // to hour 9: arriving at 2 adds 7 hours, and arriving at 23 adds 10.
            if(MUI_data.Get(eCheck.sailEachNight) || type == eLoc.town)
                if(fDestinationHour < 4)
                    fTotalHours += (9 - fDestinationHour);
                else if(fDestinationHour > 22)
                    fTotalHours += (9 + 24 - fDestinationHour);
            // One point per 40 miles on a base of 1, capped at 8: 120 miles gives 4, and 280 or
            // more gives 8.
            var fExperience = UnityEngine.Mathf.Min(8, 1 + miles / 40);
            // Splits the total into whole days and leftover hours, so 33 hours becomes 1 day and 9
            // hours.
            var fDays = fTotalHours / 24;
            fTotalHours %= 24;
            if(fDays > 0) {
                if(fDays == 1)
                    description += "\n" + Trl.Get("tTravelTime") + ":  " + fDays + " " + Trl.Get("tday");
                else
                    description += "\n" + Trl.Get("tTravelTime") + ":  " + fDays + " " + Trl.Get("tDays");
                // Leftover hours pick a word form: over 4 takes tHours, 2–4 takes tHours24, and 1
                // takes tHour.
                if(fTotalHours > 4)
                    description += " " + fTotalHours + " " + Trl.Get("tHours");
                else if(fTotalHours > 1)
                    description += " " + fTotalHours + " " + Trl.Get("tHours24");
                else if(fTotalHours > 0)
                    description += " 1 " + Trl.Get("tHour");
            } else if(fTotalHours > 4)
                description += "\n" + Trl.Get("tTravelTime") + ":  " + fTotalHours + " " + Trl.Get("tHours");
            else if(fTotalHours > 1)
                description += "\n" + Trl.Get("tTravelTime") + ":  " + fTotalHours + " " + Trl.Get("tHours24");
            else if(fTotalHours > 0)
                description += "\n" + Trl.Get("tTravelTime") + ":  " + fTotalHours + " " + Trl.Get("tHour");
            description += "\n" + Trl.Get("tExperience") + ": +" + fExperience;
        }
    }
    /// <summary>
    /// Makes this the active map location, rebuilds its description, then fills the name and
    /// description objects and sets each button's visibility.
    /// </summary>
    public virtual void  Click (){
        Map.activeLocation = this;
        PrepareDescription();
        if(!buttonStart)
            Location.buttonStart = UnityEngine.GameObject.Find("Button_SetSailPivot");
        if(!buttonAttackTown)
            Location.buttonAttackTown = UnityEngine.GameObject.Find("Button_AttackTown");
        if(!buttonNoAttackTown)
            Location.buttonNoAttackTown = UnityEngine.GameObject.Find("Button_NoAttackTown");
        if(!checkbox)
            Location.checkbox = UnityEngine.GameObject.Find("Checkbox_SailOptimal");
        var pTxt = UnityEngine.GameObject.Find("LocationDescription");
        if(pTxt)
            pTxt.SendMessage("PrepareText", description);
        pTxt = UnityEngine.GameObject.Find("LocationName");
        if(pTxt)
            ((UnityEngine.TextMesh)(pTxt.GetComponent(typeof(UnityEngine.TextMesh)))).text = lName;
        // The checkbox appears only for non-town locations with a night arrival, because towns get
        // the night delay whatever it says.
        Location.checkbox.SetActive(type != eLoc.town && showOptimal);
        // Both attack buttons need task above 18 and an unconquered town; then exactly one of them
        // shows, depending on whether the fleet can attack.
        Location.buttonAttackTown.SetActive(Player.task > 18 && type == eLoc.town && !Player.IsTownConquered(area) && Player.HaveFleetToAttackTown());
        Location.buttonNoAttackTown.SetActive(Player.task > 18 && type == eLoc.town && !Player.IsTownConquered(area) && !Player.HaveFleetToAttackTown());
        // The next location is set before the town task and sail checks run.
        Player.SetNextLocation(this);
        if(type == eLoc.town)
            TaskManager.SolveTownsTask();
        // The start button follows Player.CanSailTo for this area and party, and is skipped if the
        // object was not found.
        if(Player.CanSailTo(area, party)) {
            if(buttonStart)
                buttonStart.SetActive(true);
        } else if(buttonStart)
            buttonStart.SetActive(false);
    }
    /// <summary>
    /// Instantiates the multiplayer prefab for the given type at the origin; from a town it is
    /// rotated 30 degrees per area index, so area 5 gives 150, and nothing happens if the prefab is
    /// missing.
    /// </summary>
    public virtual void  StartMissionMulti (int mType){
        var fLoc = ((UnityEngine.GameObject)(UnityEngine.Resources.Load("Area/Area_Multiplayer_" + mType)));
        if(fLoc) {
            fLoc = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(fLoc, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity)));
            if(type == eLoc.town)
                fLoc.transform.Rotate(0, area * 30, 0);
        }
    }
    /// <summary>
    /// Towns, bases and multiplayer load fixed prefabs, while missions load one named by area.
    /// </summary>
    public virtual void  StartMission (){
        UnityEngine.GameObject fPrefab;
        if(type == eLoc.town)
            fPrefab = ((UnityEngine.GameObject)(UnityEngine.Resources.Load("Area/Area_Town")));
        else if(type == eLoc.multiplayer)
            fPrefab = ((UnityEngine.GameObject)(UnityEngine.Resources.Load("Area/Area_Multiplayer")));
        else if(type == eLoc.@base)
            fPrefab = ((UnityEngine.GameObject)(UnityEngine.Resources.Load("Area/Area_base")));
        else
            fPrefab = ((UnityEngine.GameObject)(UnityEngine.Resources.Load("Area/Area_" + area)));
        // Any type whose prefab fails to load falls back to the generic mission area; if that is
        // missing too, nothing is created.
        if(!fPrefab)
            fPrefab = ((UnityEngine.GameObject)(UnityEngine.Resources.Load("Area/Area_Mission")));
        if(fPrefab)
            fPrefab = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(fPrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity)));
    }
}
