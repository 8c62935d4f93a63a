/*
 * Runs the player's fleet controls. One scene instance holds the ships spawned in the area, which
 * of them is selected, and which of its four cannon batteries is aimed. It turns buttons, keys and
 * camera direction into calls on the selected Ship. Start waits a few frames, loads the ships and
 * starts two polling coroutines for battery and spyglass text. Each change of ship, mode, sail or
 * ammo ends by calling UpdateShipMode, UpdateBattery or UpdateAmmoText so the range wedges, icons
 * and counters match the ship. Update turns the battery compass, shows the wind dead-angle meter,
 * animates reloads and can auto-fire; static wrappers reach the single instance.
 */
using UnityEngine;
[System.Serializable]
public class ShipControl : MonoBehaviour
{
    [System.NonSerialized] public static float stern;

    /// <summary>
    /// Set in Awake; every static member below reads its fields through it.
    /// </summary>
    [System.NonSerialized] private static ShipControl instance;
    private Ship ship;
    public GameObject ammoWindow;
    public GameObject sailOnButton;
    public GameObject sailOffButton;
    public GameObject sailOnBackButton;
    public GameObject sailOffBackButton;
    public GameObject mortarRange;
    /// <summary>
    /// Ships selectable in this area; index points into this array and ship is the element
    /// ActivateShip last took from it.
    /// </summary>
    public Ship[] ships;
    public TextMesh infoLuneta;
    public TextMesh[] batteryInfo;
    public Transform batteryPivot;
    public Transform[] batteryPos;
    public Transform rangeR;
    public Transform rangeL;
    public Transform rangeIcon;
    public Transform rangeIcon2;
    public GameObject fireUI;
    public GameObject showFireUIbutton;
    public Material[] rangeIconMaterial;
    public Material[] ammoButtonMaterial;
    public Renderer ammoButton;
    public TextMesh[] ammoText;
    public GameObject buttonOpenSkills;
    public GameObject buttonCloseSkills;
    public TextMesh[] extraText;
    public GameObject[] zoomOnOffScreen;
    public Transform[] deadAngleMeter;
    public Material[] deadAngleMaterial;
    /// <summary>
    /// Position of the selected ship in ships; it is kept in range by the wrap-around in
    /// ChangeShip.
    /// </summary>
    int index;
    /// <summary>
    /// Selected battery direction, 0 to 3, cast to batteryDirection. UpdateLooker picks 2 when
    /// looking forward, 3 when looking back, 0 to the right and 1 to the left.
    /// </summary>
    int batteryDir;
    CannonBattery battery;
    /// <summary>
    /// Stays false until Start has loaded the ships, so Update does nothing before then.
    /// </summary>
    bool ready;
    /// <summary>
    /// Child of rangeIcon that the camera centres on in guns mode; see GetShipCameraCenter.
    /// </summary>
    Transform follow;
    public bool hasMortar;
    Ship enemy;
    Transform looker;
    public virtual void  ClearSavegame()
    {
        Player.ClearSavegame();
    }
    /// <summary>
    /// Bit mask with only layer 14 set; CastFire's sphere cast only hits colliders on that layer.
    /// </summary>
    [System.NonSerialized] static int layerMask = 1 << 14;
    public static int GetBatteryDir()
    {
        return instance.batteryDir;
    }
    /// <summary>
    /// In multiplayer this hands back to the mission's return-to-base routine. Otherwise it saves,
    /// waits one frame and loads the main menu level.
    /// </summary>
    public virtual System.Collections.IEnumerator  ExitGame()
    {
        if (MultiplayerGame.instance)
        {
            StartCoroutine_Auto(Mission_UI.Instance().BackFromMissionToBase());
        }
        else
        {
            Player.SaveOnExitToMainMenu();
            yield return null;
            LoadingLevel.LoadLevel(LoadingLevel.levelMainMenu, false);
        }
    }
    public virtual void  Awake()
    {
        instance = this;
        zoomOnOffScreen[1].SetActive(false);
        ready = false;
        follow = rangeIcon.Find("Follow");
        // The three dead-angle markers are detached from their parent. Update then sets their
        // world position and yaw directly, and no parent transform is combined with them.
        deadAngleMeter[0].parent = null;
        deadAngleMeter[1].parent = null;
        deadAngleMeter[2].parent = null;
    }
    /// <summary>
    /// Waits seven frames before asking Player for the spawned ships, then tells each ship its AI
    /// behaviour from its manifest before the first ship is activated.
    /// </summary>
    public virtual System.Collections.IEnumerator  Start()
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        
        if (Player.IsInBaseOrTown())
        {
            deadAngleMeter[2].gameObject.SetActive(false);
            deadAngleMaterial[0].SetColor("_TintColor", new Color (0,0,0,0));
        }

        ships = Player.GetSpawnedShipsInThisArea();
        ready = true;
        for (int i = 0, shipsLength = ships.Length; i < shipsLength; i++)
        {
            Ship s = ships[i];
            s.gameObject.SendMessage("SetBehaviour", s.manifest.aiType);
        }
        ActivateShip();
        // Three more frames pass between activating the ship and selecting battery 0 and starting
        // the info coroutines.
        yield return null;
        yield return null;
        yield return null;
        SetBattery(0);
        UpdateAmmoText();
        StartCoroutine_Auto(UpdateBatteryInfoCoroutine());
        StartCoroutine_Auto(UpdatePlayerAndEnemyInfo());
        // In a base or town the selected ship is stopped and every ship's sails are cleared to
        // none, so the fleet starts at rest.
        if (Player.IsInBaseOrTown())
        {
            ship.Stop();
            UpdateShipMode();
            for (int i = 0, shipsLength = ships.Length; i < shipsLength; i++)
            {
                Ship s = ships[i];
                s.SetSailState(eSailState.none);
            }
            Message.Hide();
        }
    }
    public static ShipControl Instance()
    {
        return instance;
    }
    /// <summary>
    /// Reloads the ship list. If the selected ship is still in it, the selection is kept. If not,
    /// index is set to -1 so ChangeShip(1) wraps it to 0 and the first ship is taken. A null list
    /// clears the selection.
    /// </summary>
    public static void  UpdateShips()
    {
        instance.ships = Player.GetSpawnedShipsInThisArea();
        if (instance.ships == null)
        {
            instance.ship = null;
        }
        else
        {
            foreach (Ship s in instance.ships)
            {
                if (s == instance.ship)
                {
                    return;
                }
            }
            instance.index = -1;
            instance.ChangeShip(1);
        }
    }
    /// <summary>
    /// Loads round shot and then sets the battery to double. The order matters: SetAmmo calls
    /// ship.SetDouble(..., false), so reversing the two calls would leave the battery single.
    /// </summary>
    public virtual void  SetDouble()
    {
        SetAmmo(eCargo.ball);
        ship.SetDouble(batteryDir, true);
        UpdateAmmoText();
        UpdateBattery();
    }
    public static Ship GetShip()
    {
        return instance.ship;
    }
    /// <summary>
    /// In guns mode the camera centres on the Follow marker under the range icon; in any other mode
    /// it centres on the ship itself.
    /// </summary>
    public static Transform GetShipCameraCenter()
    {
        if (instance.ship.mode == eShipMode.guns)
        {
            return instance.follow;
        }
        else
        {
            return instance.ship.transform;
        }
    }
    /// <summary>
    /// Refreshes the list and finds the selected ship's slot before stepping. If the ship is not
    /// found, index keeps its old value and the step starts from there.
    /// </summary>
    public virtual void  NextShip()
    {
        ships = Player.GetSpawnedShipsInThisArea();

        for (int i = 0; i < ships.Length; i++)
        {
            if (ships[i] == ship)
            {
                index = i;
                break;
            }
        }
        ChangeShip(1);
    }
    public virtual void  PreviousShip()
    {
        ships = Player.GetSpawnedShipsInThisArea();

        for (int i = 0; i < ships.Length; i++)
        {
            if (ships[i] == ship)
            {
                index = i;
                break;
            }
        }
        ChangeShip(-1);
    }
    /// <summary>
    /// Steps index with wrap-around. With 3 ships, +1 from 2 gives 0 and -1 from 0 gives 2. Any i
    /// greater than 0 steps forward; zero or less steps back. ActivateShip still runs on an empty
    /// list but returns early there. The town camera target is cleared first.
    /// </summary>
    public virtual void  ChangeShip(int i)
    {
        CameraMovement.town = null;
        if (ships != null && ships.Length > 0)
        {
            if (i > 0)
            {
                index = (index + 1) % ships.Length;
            }
            else
            {
                index--;
                if (index < 0)
                {
                    index = ships.Length - 1;
                }
            }
        }
        ActivateShip();
        UpdateBattery();
    }
    public static void  SelectShip(Ship s)
    {
        instance.SelectShipLocal(s);
    }
    /// <summary>
    /// Selects s only when it is in ships; otherwise the selection does not change.
    /// </summary>
    public virtual void  SelectShipLocal(Ship s)
    {
        for (int i = 0; i < ships.Length; i++)
        {
            if (ships[i] == s)
            {
                index = i;
                ActivateShip();
                break;
            }
        }
    }
    public static void  RemoveShip(Ship sr)
    {
        instance.RemoveShipLocal(sr);
    }
    /// <summary>
    /// When the selected ship is removed, the selection first moves to the next ship while sr is
    /// still in the list. The removed slot is then filled with the last element and the array
    /// shrinks by one, so order is not kept: [A,B,C] minus A becomes [C,B,C] and then [C,B].
    /// </summary>
    public virtual void  RemoveShipLocal(Ship sr)
    {

        if (sr == ship)
        {
            ChangeShip(1);
        }
        bool remove = false;
        for (int i = 0; i < ships.Length; i++)
        {
            if (ships[i] == sr)
            {
                ships[i] = ships[ships.Length - 1];
                remove = true;
                break;
            }
        }
        if (!remove)
        {
            return;
        }
        Ship[] oldShips = ships;
        ships = new Ship[oldShips.Length - 1];
        for (int i = 0; i < (oldShips.Length - 1); i++)
        {
            ships[i] = oldShips[i];
        }
    }
    public static void  AddShip(Ship sa)
    {
        instance.AddShipLocal(sa);
    }
    /// <summary>
    /// Ignores a ship already in the list; otherwise copies the array into one a slot longer and
    /// appends sa at the end.
    /// </summary>
    public virtual void  AddShipLocal(Ship sa)
    {
        for (int i = 0; i < ships.Length; i++)
        {
            if (ships[i] == sa)
            {
                return;
            }
        }
        Ship[] oldShips = ships;
        ships = new Ship[oldShips.Length + 1];
        int n = 0;
        for (var shipsLength = oldShips.Length; n < shipsLength; n++)
        {
            ships[n] = oldShips[n];
        }
        ships[n] = sa;
    }
    /// <summary>
    /// Returns without changing anything when index is outside the array. Otherwise it moves the
    /// range wedges, icons and mortar range under the new ship's transform so they follow it. It
    /// then reads the mortar upgrade and resets battery, so SetBattery or UpdateShipMode must pick
    /// a battery again for this ship.
    /// </summary>
    public virtual void  ActivateShip()
    {
        if (ships == null || ships.Length <= 0 || ships.Length <= index || index < 0)
        {
            return;
        }
        ship = ships[index];
        if (ship)
        {
            follow.rotation = ship.transform.rotation;
            rangeR.parent = ship.transform;
            rangeL.parent = ship.transform;
            rangeIcon.parent = ship.transform;
            rangeIcon2.parent = ship.transform;
            hasMortar = ship.manifest.upgrade.Has(eUpgrade.mortars);
            mortarRange.SetActive(hasMortar);
            mortarRange.transform.parent = ship.transform;
            battery = null;
            // A battery is only chosen at sea; in base or town, battery stays null until guns mode
            // asks for one.
            if (Player.IsInBaseOrTown() == false)
            {
                SetBattery(0);
            }
            StartCoroutine_Auto(SetShipMode(ship.mode));
            UpdateAmmoText();
            UpdateShipMode();
        }
    }
    public virtual void  FireMortar()
    {
        if (ship.FireMortar())
        {
            UpdateAmmoText();
        }
    }
    public virtual void  MoveMortar()
    {
        if (ship.MoveMortar())
        {
            UpdateShipMode();
        }
    }
    /// <summary>
    /// Refreshes every cargo counter from the selected ship. A counter is hidden when it would show
    /// zero or its upgrade is missing.
    /// </summary>
    public virtual void  UpdateAmmoText()
    {
        if (!ship)
        {
            return;
        }
        // Cargo kinds 0 to 3 map directly to ammoText[0..3]; any zero count hides its label.
        for (int i = 0; i < 4; i++)
        {
            int count = ship.GetCargoCount(i);
            if (count > 0)
            {
                ammoText[i].gameObject.SetActive(true);
                ammoText[i].text = string.Empty + count;
            }
            else
            {
                ammoText[i].gameObject.SetActive(false);
            }
        }
        // The mortar counter is shown whenever the ship has mortars, even at zero.
        if (hasMortar)
        {
            int mc = ship.GetCargoCount((int)eCargo.explball);
            ammoText[4].text = string.Empty + mc;
            ammoText[4].gameObject.SetActive(true);
        }
        else
        {
            ammoText[4].gameObject.SetActive(false);
        }
        int bc = ship.GetCargoCount((int)eCargo.barrelTrap);
        if (bc > 0 && Player.upgrade.Has(UPGRADE.BARREL_TRAP))
        {
            extraText[0].gameObject.SetActive(true);
            extraText[0].text = string.Empty + bc;
        }
        else
        {
            extraText[0].gameObject.SetActive(false);
        }
        int oc = ship.GetCargoCount((int)eCargo.oil);
        if (oc > 0 && Player.upgrade.Has(UPGRADE.HEAVY_BARREL_TRAP))
        {
            extraText[1].gameObject.SetActive(true);
            extraText[1].text = string.Empty + oc;
        }
        else
        {
            extraText[1].gameObject.SetActive(false);
        }

        int rc = ship.GetCargoCount((int)eCargo.rum);
        
        if (rc > 0 && !ship.UsesRum())
        {
            extraText[5].gameObject.SetActive(true);
            extraText[5].text = string.Empty + rc;
        }
        else
        {
            extraText[5].gameObject.SetActive(false);
        }

        // The open-skills button is changed only while the skills panel is closed. It then appears
        // only if barrel, oil or rum has a visible counter.
        if (!buttonCloseSkills.activeSelf)
        {
            buttonOpenSkills.SetActive(extraText[0].gameObject.activeSelf || extraText[1].gameObject.activeSelf || extraText[5].gameObject.activeSelf);
        }
        
        extraText[2].text = string.Empty + ship.GetCargoCount((int)eCargo.ball);
    }
    public virtual void  Fire(batteryDirection i)
    {
        ship.Fire(i);
    }
    public virtual void  FireAuto()
    {

        // Fires whichever battery batteryDir selects and refreshes counters and range display;
        // Fire(i) above does neither.
        ship.Fire((batteryDirection)batteryDir);
        UpdateAmmoText();
        UpdateBattery();
    }
    /// <summary>
    /// Does nothing until a battery is selected. Changing ammo also turns off double loading for
    /// the current direction.
    /// </summary>
    public virtual void  SetAmmo(eCargo a)
    {
        if (!battery)
        {
            return;
        }
        ship.SetDouble(batteryDir, false);
        ship.SetAmmo(batteryDir, (int)a);
        UpdateBattery();
        UpdateAmmoText();
    }
    /// <summary>
    /// Applies the ship's current mode to the UI. Sail mode hides the fire UI and all range
    /// markers. Guns mode selects a battery if none is set and shows the fire UI and markers. Both
    /// modes post a mode message, and the sail state adds another message at the end.
    /// </summary>
    public virtual void  UpdateShipMode()
    {
        eShipMode m = ship.mode;

        if (m == eShipMode.sail)
        {
            if (!Player.IsInBaseOrTown())
            {
                if (ship.sailState == eSailState.none)
                {
                   Message.Show(Trl.Get("tStopMode"), 3);
                }
                else
                {
                    Message.Show(Trl.Get("tSailingMode"), 3);
                }
            }

            fireUI.SetActive(false);
            // The button that reopens the fire UI is shown only at sea.
            if(showFireUIbutton && Player.IsInBaseOrTown() == false)
                showFireUIbutton.SetActive(true);

            rangeR.gameObject.SetActive(false);
            rangeL.gameObject.SetActive(false);
            rangeIcon.gameObject.SetActive(false);
            rangeIcon2.gameObject.SetActive(false);
            mortarRange.SetActive(false);
        }
        else if (m == eShipMode.guns)
        {
            if (!battery)
            {
                SetBattery(batteryDir);
            }

            if (ship.sailState == eSailState.none)
            {
                Message.Show(Trl.Get("tReloadMode"), 3);
            }
            else
            {
                Message.Show(Trl.Get("tBattleMode"), 3);
            }

            fireUI.SetActive(true);
            if (showFireUIbutton)
                showFireUIbutton.SetActive(false);

            rangeR.gameObject.SetActive(true);
            rangeL.gameObject.SetActive(true);
            rangeIcon.gameObject.SetActive(true);
            mortarRange.SetActive(hasMortar);
            // The mortar marker sits 170 units along the mortar's forward axis and is dropped to
            // height 0.
            if (hasMortar)
            {
                mortarRange.transform.position = ship.GetMortar().transform.position + (ship.GetMortar().transform.forward * 170);
                Vector3 mp = mortarRange.transform.position;
                mp.y = 0;
                mortarRange.transform.position = mp;
            }
        }

        if (ship.sailState == eSailState.front)
        {
            Message.Show(Trl.Get("tFrontSails"), 3);

        }
        else if (ship.sailState == eSailState.back)
        {
            Message.Show(Trl.Get("tBackSails"), 3);
        }
    }
    /// <summary>
    /// In a multiplayer match that has not started, waits one frame and leaves without changing
    /// mode. It also leaves if no ship is selected.
    /// </summary>
    public virtual System.Collections.IEnumerator  SetShipMode(eShipMode m)
    {

        if (MultiplayerGame.instance && !MultiplayerGame.instance.IsGameStarted())
        {
            yield return null;
            yield break;
        }
        if (!ship) {
            yield break;
        }        
        ship.mode = m;

        UpdateShipMode();
        UpdateBattery();
    }
    /// <summary>
    /// Steps along a three-state scale: sail mode, guns mode sailing, guns mode stopped. From guns
    /// and stopped, d&gt;0 sets full sail and stays in guns; a second d&gt;0 switches to sail mode.
    /// d&lt;0 from sail returns to guns, and from guns with full sail it stops. d equal to 0
    /// changes nothing but still refreshes the UI.
    /// </summary>
    public virtual void  ChangeShipMode(int d)
    {
        if (!ship)
        {
            return;
        }
        if (d > 0) {
            if (ship.mode == eShipMode.guns) {
                if(ship.sailState == eSailState.none)
                    ship.sailState = eSailState.full;
                else
                    ship.mode = eShipMode.sail;
            }
        }
        else if (d < 0)
        {
            if (ship.mode == eShipMode.sail) {
                ship.mode = eShipMode.guns;
            }
            else if (ship.mode == eShipMode.guns && ship.sailState == eSailState.full) {
                ship.sailState = eSailState.none;
            }
        }
        UpdateShipMode();
        UpdateBattery();
    }
    /// <summary>
    /// Front-sail control: raising from none calls FrontSail and from back calls FullSail; lowering
    /// from full calls BackSail and from front calls Stop. Each if reads sailState after the call
    /// above it.
    /// </summary>
    public virtual void  SetSail(float a)
    {
        if (MultiplayerGame.instance && !MultiplayerGame.instance.IsGameStarted())
        {
            return;
        }
        
        if (!ship)
        {
            return;
        }

        if (a > 0)
        {
            if (ship.sailState == eSailState.none)
            {
                ship.FrontSail();
            }

            if (ship.sailState == eSailState.back)
            {
                ship.FullSail();
            }
        }
        else
        {
            if (ship.sailState == eSailState.full)
            {
                ship.BackSail();
            }
            if (ship.sailState == eSailState.front)
            {
                ship.Stop();
            }
        }


        UpdateShipMode();
    }
    /// <summary>
    /// Back-sail control, mirroring SetSail: raising from none calls BackSail and from front calls
    /// FullSail; lowering from full calls FrontSail and from back calls Stop.
    /// </summary>
    public virtual void  SetSailBack(float a)
    {
        if (MultiplayerGame.instance && !MultiplayerGame.instance.IsGameStarted())
        {
            return;
        }

        if (!ship)
        {
            return;
        }

        if (a > 0)
        {
            if (ship.sailState == eSailState.none)
            {
                ship.BackSail();
            }

            if (ship.sailState == eSailState.front)
            {
                ship.FullSail();
            }
        }
        else
        {
            if (ship.sailState == eSailState.full)
            {
                ship.FrontSail();
            }
            if (ship.sailState == eSailState.back)
            {
                ship.Stop();
            }
        }
        UpdateShipMode();
    }
    /// <summary>
    /// Ignored in sail mode, in an unstarted multiplayer match, and with no ship selected.
    /// </summary>
    public virtual void  SetBattery(int a)
    {
        if (MultiplayerGame.instance && !MultiplayerGame.instance.IsGameStarted())
        {
            return;
        }
        if (!ship)
        {
            return;
        }
        if (ship.mode == eShipMode.sail)
        {
            return;
        }

        // If the requested direction has no active battery, tries 2, then 3, then 0, then 1. For
        // example, asking for 1 on a ship with only a rear battery ends at 3. With none active the
        // ship is put in sail mode, and batteryDir and battery keep their old values.
        if (ship.GetActiveBattery((batteryDirection)a) == false)
        {
            a = 2;
            if (ship.GetActiveBattery((batteryDirection)a) == false)
            {
                a = 3;
                if (ship.GetActiveBattery((batteryDirection)a) == false)
                {
                    a = 0;
                    if (ship.GetActiveBattery((batteryDirection)a) == false)
                    {
                        a = 1;
                        if (ship.GetActiveBattery((batteryDirection)a) == false)
                        {
                            ship.mode = eShipMode.sail;
                            return;
                        }
                    }
                }
            }
        }

        batteryDir = a;

        battery = ship.GetActiveBattery((batteryDirection)a);

        UpdateBattery();
        UpdateAmmoText();
    }
    /// <summary>
    /// Polls every 0.3 s after a one-second delay. It toggles the sail buttons, finds the nearest
    /// ship along the camera's flat heading, and fills the spyglass text while the zoom screen is
    /// active. The labels are translated once before the loop; t[3] and t[4] are distance and its
    /// unit.
    /// </summary>
    public virtual System.Collections.IEnumerator  UpdatePlayerAndEnemyInfo()
    {
        string[] t = {Trl.Get("tSail") + " ", Trl.Get("tCrew") + " ", Trl.Get("tHull") + " ", Trl.Get("tDistance") + " ", Trl.Get("tYards"), Trl.Get("tSpeed") + " "};

        yield return new WaitForSeconds(1);
        for(;;)
    {

        yield return new WaitForSeconds(0.3f);
        int yards;

        Manifest m = null;
        if (ship)
        {
            if (sailOnButton)
            {
                sailOnButton.SetActive(ship.sailState == eSailState.none || ship.sailState == eSailState.back);
            }
            // The off buttons are shown exactly when their matching on buttons are hidden, so each
            // pair always shows one button.
            if(sailOffButton)
                sailOffButton.SetActive(!sailOnButton.activeSelf);
        
            if (sailOnBackButton)
            {
                sailOnBackButton.SetActive(ship.sailState == eSailState.none || ship.sailState == eSailState.front);
            }
            if(sailOffBackButton)
                sailOffBackButton.SetActive(!sailOnBackButton.activeSelf);
            Vector3 dir = CameraMovement.t.forward;
            Vector3 pos = CameraMovement.t.position;
            pos.y = 0;
            dir.y = 0;

            enemy = ShipsManager.FindNearestShipInDirection(this.ship, pos, dir.normalized);
            if (enemy && zoomOnOffScreen[1].activeSelf)
            {
                m = enemy.manifest;

                // Distance in world units times 1.0936133, the metres-to-yards factor, truncated
                // to an integer: 100 units becomes 109.
                yards = (int)((enemy.transform.position - ship.transform.position).magnitude * 1.0936133f);
                infoLuneta.text = ShipData.GetTypeName(m.typeID) + "\n";
                infoLuneta.text += t[3] + yards + " " + t[4] + "\n";
                

                // Cargo ships show only type and distance; other ships also show speed, sails,
                // crew and hull.
                if (!ShipData.IsCargo(enemy.manifest.typeID))
                {
                    infoLuneta.text += t[5] + enemy.GetSpeedKNString() + " kn\n\n";
                    infoLuneta.text += t[0] + m.sail + " + " + m.sailBack + "\n";
                    infoLuneta.text += t[1] + m.crew + "\n";
                    infoLuneta.text += t[2] + m.hullLeft + " + " + m.hull;
                }
            }
            // Closes the scope when no ship is found in the view direction.
            if (!enemy && ZoomIsOn())
            {
                ZoomOnOff();
            }
        }
    }
    }

    /// <summary>
    /// Every 0.5 s after a one-second delay, refreshes the four battery compass labels. Directions
    /// without an active battery are hidden. The selected one is white and the rest tan. A ready
    /// battery shows its cannon count, twice when double-loaded; an empty one shows a red X; a
    /// reloading one shows dots.
    /// </summary>
    public virtual System.Collections.IEnumerator  UpdateBatteryInfoCoroutine()
    {
        yield return new WaitForSeconds(1);
        for(;;)
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < 4; i++)
        {
            if (ship && ship.GetActiveBattery((batteryDirection)i))
            {
                CannonBattery bat = ship.GetActiveBattery((batteryDirection)i);

                batteryInfo[i].gameObject.SetActive(true);
                batteryPos[i].gameObject.SetActive(true);

                Color color;
                if (i == batteryDir)
                {
                    color = Color.white;
                }
                else
                {
                    color = new Color(0.7f, 0.62f, 0.47f, 1);
                }
                batteryPos[i].renderer.material.SetColor("_Color", color);
                batteryInfo[i].color =  color;
                if (bat.Ready())
                {
                    int cc = bat.GetCannonsCount();
                    batteryInfo[i].text = string.Empty + cc;
                    if (bat.IsDouble())
                        batteryInfo[i].text += "\n" + cc;
                    batteryPos[i].gameObject.SetActive(true);
                }
                else if (bat.NoAmmo())
                {
                    batteryInfo[i].text = "X";
                    batteryInfo[i].color =  Color.red;
                }
                else
                {
                    batteryInfo[i].text = "...";
                }
            }
            else
            {
                batteryInfo[i].gameObject.SetActive(false);
                batteryPos[i].gameObject.SetActive(false);
            }
        }
    }
    }

    /// <summary>
    /// Places the two range wedges and ammo icons for the selected battery in ship-local space.
    /// Each wedge sits at an edge of the battery, turned outward by the angle offset, scaled v wide
    /// and range long; a negative x scale mirrors it. Nothing is placed while the fire UI is
    /// hidden.
    /// </summary>
    public virtual void  UpdateBattery()
    {
        if (!ship)
        {
            return;
        }
        int y = 1;

        float r = 100;

        if (battery && battery.IsDouble())
            rangeIcon2.gameObject.SetActive(ship.mode == eShipMode.guns);
        else
            rangeIcon2.gameObject.SetActive(false);

        if (!battery)
        {
            return;
        }
        if (!fireUI.activeSelf)
        {
            return;
        }

        if (battery.NoAmmo())
        {
            rangeIcon.gameObject.SetActive(false);
            rangeIcon2.gameObject.SetActive(false);
        }
        else
        {
            rangeIcon.gameObject.SetActive(true);
            rangeIcon2.gameObject.SetActive(battery.IsDouble());
        }

        r = battery.GetRange();

        const float v = 10;

        if (battery.IsDouble())
            ammoButton.material = ammoButtonMaterial[4];
        else
            ammoButton.material = ammoButtonMaterial[(int)battery.ammoType];
        rangeIcon.renderer.material = rangeIconMaterial[(int)battery.ammoType];
        rangeIcon2.renderer.material = rangeIconMaterial[(int)battery.ammoType];
        
        // Rear battery: wedges and icons go behind the stern, with the second icon 8 units further
        // back.
        if (batteryDir == 3)
        {
            rangeR.localPosition = new Vector3(battery.size / 2, y, -ship.sizeV.z / 2);
            rangeR.localEulerAngles = new Vector3(0, 180 + battery.GetAngleOffset(), 0);
            rangeR.localScale = new Vector3(v, 1, r);

            rangeL.localPosition = new Vector3(-battery.size / 2, y, -ship.sizeV.z / 2);
            rangeL.localEulerAngles = new Vector3(0, 180 - battery.GetAngleOffset(), 0);
            rangeL.localScale = new Vector3(-v, 1, r);

            rangeIcon.localPosition = new Vector3(+5, y, -ship.sizeV.z / 2 - 12);
            rangeIcon2.localPosition = rangeIcon.localPosition + new Vector3(0, 0, -8);
        }
        else if (batteryDir == 2)
        {
            rangeR.localPosition = new Vector3(battery.size / 2, y, ship.sizeV.z / 2);
            rangeR.localEulerAngles = new Vector3(0, -battery.GetAngleOffset(), 0);
            rangeR.localScale = new Vector3(-v, 1, r);

            rangeL.localPosition = new Vector3(-battery.size / 2, y, ship.sizeV.z / 2);
            rangeL.localEulerAngles = new Vector3(0, battery.GetAngleOffset(), 0);
            rangeL.localScale = new Vector3(+v, 1, r);
            
            rangeIcon.localPosition = new Vector3(+5, y, ship.sizeV.z / 2 + 12);
            rangeIcon2.localPosition = rangeIcon.localPosition + new Vector3(0, 0, 8);
        }else
        {
            if (batteryDir == 0)
            {
                // Right broadside: p is the battery's centre along the hull, and the wedges sit on
                // the right side at p minus and plus half the battery size.
                float p = -battery.center + battery.transform.localPosition.z;

                rangeR.localPosition = new Vector3(ship.sizeV.x / 2, y, p - battery.size / 2);
                rangeR.localEulerAngles = new Vector3(0, 90 - battery.GetAngleOffset(), 0);
                rangeR.localScale = new Vector3(-v, 1, r);

                rangeL.localPosition = new Vector3(ship.sizeV.x / 2, y, p + battery.size / 2);
                rangeL.localEulerAngles = new Vector3(0, 90 + battery.GetAngleOffset(), 0);
                rangeL.localScale = new Vector3(+v, 1, r);

                rangeIcon.localPosition = new Vector3(20, y, p);
                rangeIcon2.localPosition = rangeIcon.localPosition + new Vector3(11, 0, 0);
            }
            else if (batteryDir == 1)
            {
                // Left broadside: the centre offset has the opposite sign, and the wedges and
                // icons are placed on the left side.
                float p = battery.center + battery.transform.localPosition.z;

                rangeR.localPosition = new Vector3(-ship.sizeV.x / 2, y, p + battery.size / 2);
                rangeR.localEulerAngles = new Vector3(0, -90 - battery.GetAngleOffset(), 0);
                rangeR.localScale = new Vector3(-v, 1, r);

                rangeL.localPosition = new Vector3(-ship.sizeV.x / 2, y, p - battery.size / 2);
                rangeL.localEulerAngles = new Vector3(0, -90 + battery.GetAngleOffset(), 0);
                rangeL.localScale = new Vector3(+v, 1, r);

                rangeIcon.localPosition = new Vector3(-20, y, p);
                rangeIcon2.localPosition = rangeIcon.localPosition + new Vector3(-11, 0, 0);
            }
        }
        
    }
    /// <summary>
    /// Runs only after Start has loaded the ships. N cycles ships even when none is selected; every
    /// later step needs a selected ship.
    /// </summary>
    public virtual void  Update()
    {
        if (!ready)
        {
            return;
        }
        
        if (!LockGameInput.IsLockedInputKeys() && Input.GetKeyDown(KeyCode.N)) {
            ChangeShip(1);
        }

        if (!ship)
        {
            return;
        }
        int i;
        // The compass turns by camera yaw minus ship yaw minus 45 degrees, and each label is then
        // moved onto its marker.
        float angle = CameraMovement.t.eulerAngles.y - ship.transform.eulerAngles.y - 45;
        Vector3 pivotAngles = batteryPivot.localEulerAngles;
        pivotAngles.z = angle;
        batteryPivot.localEulerAngles = pivotAngles;
            
        for (i = 0; i < 4; i++)
            batteryInfo[i].transform.position = batteryPos[i].position;

        if (!Player.IsInBaseOrTown())
        {
            // w is 1 when windDir points straight against the ship's forward axis. The meter fades
            // in from 0.3 below the ship's dead-angle cosine t. With t=0.7, w=0.5 gives alpha 0.1
            // and w=0.9 gives 0.5. The two edge markers sit at the wind yaw plus 180, plus and
            // minus the ship type's dead angle.
            float w = Vector3.Dot(Weather.windDir, -ship.transform.forward);
            float t = ship.deadAngleCos;
            float m = ShipData.Get(ship.manifest.typeID).deadAngle;
            deadAngleMeter[2].position = ship.transform.position;

            Vector3 windAngles = deadAngleMeter[2].eulerAngles;
            windAngles.y = Weather.windAngle + 180;
            deadAngleMeter[2].eulerAngles = windAngles;

            if (w > (t - 0.3000f))
            {
                deadAngleMeter[0].position = ship.transform.position;
                deadAngleMeter[1].position = ship.transform.position;

                Vector3 edgeAngles = deadAngleMeter[0].eulerAngles;
                edgeAngles.y = Weather.windAngle + 180 + m;
                deadAngleMeter[0].eulerAngles = edgeAngles;

                edgeAngles = deadAngleMeter[1].eulerAngles;
                edgeAngles.y = Weather.windAngle + 180 - m;
                deadAngleMeter[1].eulerAngles = edgeAngles;

                deadAngleMaterial[0].SetColor("_TintColor", new Color(0.5f, 0, 0, w - t + 0.3f));
            }
            else
            {
                deadAngleMaterial[0].SetColor("_TintColor", new Color (0,0,0,0));
            }

        }

        // A ready battery shows a nearly empty progress value and stronger wedges and can
        // auto-fire when the aim option is on. A reloading one shows its load fraction plus 0.01
        // and faint wedges.
        if (!battery)
        {
        }
        else if (battery.Ready())
        {

            rangeIcon.renderer.material.SetFloat("_progress", 0.02f);
            rangeIcon2.renderer.material.SetFloat("_progress", 0.02f);
            rangeR.renderer.material.SetColor("_TintColor", new Color (0.2f,0.2f,0.2f,0.4f));
            rangeL.renderer.material.SetColor("_TintColor", new Color (0.2f,0.2f,0.2f,0.4f));

            if (MUI_data.Get(eCheck.batteryAim))
            {
                CheckAutoFire();
            }
        }
        else
        {
            rangeIcon.renderer.material.SetFloat("_progress", battery.LoadPercent() + 0.01f);
            rangeIcon2.renderer.material.SetFloat("_progress", battery.LoadPercent() + 0.01f);
            rangeR.renderer.material.SetColor("_TintColor", new Color (0.2f,0.2f,0.2f,0.1f));  
            rangeL.renderer.material.SetColor("_TintColor", new Color (0.2f,0.2f,0.2f,0.1f));  

        }
        if (!LockGameInput.IsLockedInputKeys())
    {
        if (!MultiplayerGame.instance || MultiplayerGame.instance.IsGameStarted())
        {
            if(Input.GetKeyDown(KeyCode.F))
                ZoomOnOff();
            if (Input.GetKeyDown(KeyCode.B))
                ThrowBarrel();
            // E and Q both fire the selected battery; C and V show and hide the ship's hold.
            if (Input.GetKeyDown(KeyCode.E))
                FireAuto();
            if (Input.GetKeyDown(KeyCode.Q))
                FireAuto();

            if (Input.GetKeyDown(KeyCode.C))
            {
                ship.manifest.hold.Show(Vector3.zero, gameObject, string.Empty);
            }
            if (Input.GetKeyDown(KeyCode.V))
            {
                ship.manifest.hold.Hide();
            }
        }
    }


        // Tilt steering: the device's x acceleration is multiplied by 5, clamped to [-1,1] and
        // scaled by 40. A tilt of 0.1 adds 20 and anything from 0.2 up adds 40.
        if (MUI_data.Get(eCheck.gyroscope) && !LockGameInput.IsLockedInputKeys())
        {
            if (!MultiplayerGame.instance || MultiplayerGame.instance.IsGameStarted())
                ship.SternAdd(40 * Mathf.Clamp(Input.acceleration.x * 5, -1, 1));
        }
    }
    public virtual void  ThrowBarrel()
    {
        if (!ship) {
            return;
        }        
        ship.ThrowBarrel();
        UpdateAmmoText();
    }
    public virtual void  ThrowOil()
    {
        if (!ship) {
            return;
        }        
        ship.ThrowOil();
        UpdateAmmoText();
    }

    public virtual void  UseRum()
    {
        if (ship == null)
            return;
        ship.UseRum();
        UpdateAmmoText();
    }

    /// <summary>
    /// A repair kit is used up only when Repair reports that it repaired something.
    /// </summary>
    public virtual void  UseRepairKit()
    {
        if (ship == null || Player.special.GetRepairKitCount() < 1)
            return;
        if (Ship_Info.Repair(ship, int.MaxValue) > 0)
            Player.special.AddRepairKit(-1);
    }

    public virtual bool  ZoomIsOn()
    {

        return CameraMovement.zoomTo;
    }
    /// <summary>
    /// Creates the camera look point on first use and re-parents it to whichever ship is selected
    /// now.
    /// </summary>
    public virtual Transform  Looker()
    {
        if (!looker)
        {
            looker = new GameObject().transform;
        }
        if (ship && looker.parent != ship.transform)
        {
            looker.parent = ship.transform;
        }
        return looker;

    }
    /// <summary>
    /// Picks the dominant axis of dir relative to the ship. In guns mode at sea it switches to the
    /// battery on that side: forward 2, back 3, right 0, left 1. The ship's head is moved to the
    /// side opposite the wind's sideways component when that component exceeds 0.1, and the look
    /// point eases toward the head at twice the frame time.
    /// </summary>
    public virtual void  UpdateLooker(Vector3 dir)
    {
        if (ship == null)
            return;
        float fb = Vector3.Dot(ship.transform.forward, dir);
        float lr = Vector3.Dot(ship.transform.right, dir);
        bool side = Player.IsInBaseOrTown() == false && ship.mode == eShipMode.guns;

        float wind = Vector3.Dot(ship.transform.right, Weather.windDir);
        if (Mathf.Abs(wind) > 0.1f && wind * ship.head.localPosition.x > 0)
        {
            Vector3 headPos = ship.head.localPosition;
            headPos.x = ship.head.localPosition.x * -1;
            ship.head.localPosition = headPos;
        }


        Vector3 pos = ship.head.position;
        if (Mathf.Abs(fb) > Mathf.Abs(lr))
        {
            if (fb > 0)
            {
                if (side && batteryDir != 2)
                    SetBattery(2);
            }
            else
            {
                if (side && batteryDir != 3)
                    SetBattery(3);
            }
        }
        else
        {
            if (lr > 0)
            {
                if (side && batteryDir != 0)
                    SetBattery(0);
            }
            else
            {
                if (side && batteryDir != 1)
                    SetBattery(1);
            }
        }
        Looker().position = Vector3.Lerp(Looker().position, pos, Time.deltaTime * 2);
    }


    /// <summary>
    /// Places the look point on the hull, on the side facing dir, as fractions of the ship's size.
    /// With sizeV (10,20,40) looking forward and wind not to the right, the offset is forward 22,
    /// up 11 and right 6. A rightward wind changes the sideways factor to -0.4.
    /// </summary>
    public virtual void  LunetaLooker(Vector3 dir)
    {
        Vector3 pos = ship.transform.position;

        float fb = Vector3.Dot(ship.transform.forward, dir);
        float lr = Vector3.Dot(ship.transform.right, dir);

        float offfb = 0.55f;
        float offud = 0.55f;
        float offlr = 0.60f;


        if (Mathf.Abs(fb) > Mathf.Abs(lr))
        {
            if (fb > 0)
            {
                float wind = Vector3.Dot(ship.transform.right, Weather.windDir);
                if (wind > 0)
                    offlr = -0.40f;
                pos += ship.transform.forward * ship.sizeV.z * offfb + Vector3.up * ship.sizeV.y * offud + ship.transform.right * ship.sizeV.x * offlr;
            }
            else
            {
                pos += -ship.transform.forward * ship.sizeV.z * offfb + Vector3.up * ship.sizeV.y * offud + ship.transform.right * ship.sizeV.x * offlr;
            }
        }
        else
        {
            if (lr > 0)
            {
                pos += ship.transform.right * ship.sizeV.x * offlr + Vector3.up * ship.sizeV.y * offud;
            }
            else
            {
                pos += -ship.transform.right * ship.sizeV.x * offlr + Vector3.up * ship.sizeV.y * offud;
            }
        }
        
        Looker().position = pos;
    }
    /// <summary>
    /// Turns the scope on only when no zoom target is set and both a ship and a spotted ship exist;
    /// otherwise it turns off an active zoom. The zoom starts from the look point, and the sea
    /// bottom is raised to -0.5 while zoomed and lowered back to -4.
    /// </summary>
    public virtual void  ZoomOnOff()
    {
        if (CameraMovement.zoomTo == null && enemy && ship)
        {
            Message.ScopeOn();
            CameraMovement.zoomTo = enemy.transform;
            CameraMovement.zoomFrom = Looker();
            LunetaLooker(enemy.transform.position - ship.transform.position);
            zoomOnOffScreen[0].SetActive(false);
            zoomOnOffScreen[1].SetActive(true);
            SeaBottom.UpdateY(-0.5f);
        }
        else if (CameraMovement.zoomTo)
        {
            Message.ScopeOff();
            CameraMovement.zoomTo = null;
            zoomOnOffScreen[0].SetActive(true);
            zoomOnOffScreen[1].SetActive(false);
            SeaBottom.UpdateY(-4f);
        }
    }
    /// <summary>
    /// Fires only in guns mode, when the ship can fire that battery and the sphere cast finds a
    /// hostile ship.
    /// </summary>
    public virtual void  CheckAutoFire()
    {
        if (ship.mode != eShipMode.guns)
        {
            return;
        }
        if (ship.CanFire((batteryDirection)batteryDir) && CastFire((batteryDirection)batteryDir))
        {
            FireAuto();
        }
    }
    /// <summary>
    /// Sweeps a sphere along the battery's direction, up to the battery's range. It starts outside
    /// the hull: 0.6 of the width plus the radius to the side, or of the length for bow and stern.
    /// For a beam of 10 the right cast starts 8 units out with radius 2.
    /// </summary>
    public virtual bool  CastFire(batteryDirection d)
    {
        Vector3 dir = Vector3.zero;
        Vector3 ofs = Vector3.zero;
        Vector3 pos = ship.transform.position;

        int m = 2;

        if (d == batteryDirection.right)
        {
            dir = ship.transform.right;
            ofs = ship.transform.right * (ship.sizeV.x * 0.6f + m);
        }
        else if (d == batteryDirection.left)
        {
            dir = -ship.transform.right;
            ofs = ship.transform.right * (ship.sizeV.x * -0.6f - m);
        }
        else if (d == batteryDirection.front)
        {
            m = 1;
            dir = ship.transform.forward;
            ofs = ship.transform.forward * (ship.sizeV.z * 0.6f + m);
        }
        else if (d == batteryDirection.back)
        {
            m = 1;
            dir = -ship.transform.forward;
            ofs = ship.transform.forward * (ship.sizeV.z * -0.6f - m);
        }

        RaycastHit hit = new RaycastHit();
        if (Physics.SphereCast(pos + ofs, m, dir, out hit, battery.GetRange(), layerMask))
        {

            // Collider hits count only when the collider's grandparent holds a Ship whose party is
            // neither the player ship's party nor white flag.
            if (hit.collider.transform.parent && hit.collider.transform.parent.parent)
            {
                if (hit.collider.transform.parent.parent.GetComponent(typeof(Ship)))
                {
                    Ship h = hit.collider.transform.parent.parent.GetComponent(typeof(Ship)) as Ship;
                    if (h.party != this.ship.party && h.party != eParty.whiteFlag)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
