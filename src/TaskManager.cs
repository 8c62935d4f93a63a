/*
 * Drives a numbered task sequence stored in Player.task. Update polls game state, at most once per
 * throttle interval and only while not sailing with the in-game UI visible, and moves to the next
 * or a specific task when a condition holds. NextTask and SetTask reset subTask and call
 * OpenWindow, which needs inst from Awake and toggles the configured objects. Other code reports
 * events through static methods that set the flags the switch reads.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TaskManager : MonoBehaviour
{
	
	/// <summary>
	/// Activated by OpenWindow each time the task changes.
	/// </summary>
	public GameObject[] windowToOpen;
	[System.NonSerialized]
	public static bool windowOpened;
	[System.NonSerialized]
	public static bool movedCargo;
	[System.NonSerialized]
	public static bool attackTown;
	[System.NonSerialized]
	private static TaskManager inst;
	[System.NonSerialized]
	private static bool townsSolved;
	[System.NonSerialized]
	private static bool abordageDone;
	public GameObject[] objectToHide;
	/// <summary>
	/// Time.time after which Update may poll again, truncated to whole seconds.
	/// </summary>
	private int time;

	public virtual void Awake ()
	{
		inst = this;
		// The cast truncates, so Time.time 3.7 gives 5, about 1.3 seconds later.
		time = (int) (Time.time + 2);
		townsSolved = false;
	}

	public static void OpenWindow ()
	{
		windowOpened = true;
		for (int i = 0; i < inst.windowToOpen.Length; i++)
		{
			inst.windowToOpen[i].SetActive(true);
		}
		for (int i = 0; i < inst.objectToHide.Length; i++)
		{
			inst.objectToHide[i].SetActive(false);
		}
	}

	public virtual void Update ()
	{
		// These two subTask checks run every frame, outside the throttle below.
		if ((Player.task == 4) && ((bool) ShipControl.GetShip()) && (ShipControl.GetShip().HullCondition(true) > 0.95f) && (ShipControl.GetShip().HullCondition(false) > 0.95f))
		{
			Player.subTask = 1;
		}
		if (((Player.task == 20) && (Player.GetSkillPoints() == 0)) && (Player.area < 200))
		{
			Player.subTask = 1;
		}
		if ((time <= Time.time) && !( Player.isSailing ) &&  IngameUI.IsVisible())
		{
			if ((Player.task > 16))
			{
				// Truncation means Time.time 10.3 plus 0.5 stores 10, already due on the next
				// frame.
				time = (int) (Time.time + 5);
			}
			else
			{
				time = (int) (Time.time + 0.5);
			}
			// Task numbers without a case, such as 12, 13, 15, 22, 23 and 43, are not advanced by
			// this switch.
			switch (Player.task)
			{
			case 2:
			{
				if ((Player.area == 101))
				{
					NextTask();
				}
				break;
			}
			case 3:
			{
				// Once the hold is empty, the ship is replaced by type 304 with hull values
				// lowered by 10 and 15, and gold is raised to at least 60.
				if (((bool) ShipControl.GetShip()) && (ShipControl.GetShip().manifest.hold.GetTotalWeight() < 1))
				{
					if (Player.gold < 60)
					{
						Player.gold = 60;
					}
					// The current ship is kept so its manifest can be removed after the new one
					// spawns.
					Ship oldShip = ShipControl.GetShip();
					Manifest manifest = Player.AddShip(304);
					manifest.hull = manifest.hull - 10;
					manifest.hullLeft = manifest.hullLeft - 15;
					Player.SpawnNewShip(manifest);
					manifest.activeShip = true;
					manifest.myName = Trl.Get("tFirstShipName");
					Player.RemoveShip(oldShip.manifest);
					Message.Hide();
					NextTask();
				}
				break;
			}
			case 4:
			{
				if (((bool) ShipControl.GetShip()) && (ShipControl.GetShip().HullCondition(true) > 0.95f) && (ShipControl.GetShip().HullCondition(false) > 0.95f))
				{
					Player.GenerateSecondMission();
					NextTask();
				}
				break;
			}
			case 5:
			{
				if ((Player.area > 200))
				{
					NextTask();
				}
				break;
			}
			case 6:
			{
				break;
			}
			case 7:
			{
				if ((Player.area == 101))
				{
					// Tops gold up so gold plus cargo sale value reaches 60: gold 20 and cargo 25
					// give 45, so gold rises by 15 to 35.
					int newGold = Player.gold + ShipControl.GetShip().manifest.hold.GetTotalSellCargoValue();
					if (newGold < 60)
					{
						Player.gold += 60 - newGold;
					}
					// hm is 1 at 50 gold or less, otherwise 50 divided by gold; 200 gold gives
					// 0.25.
					float hm = ((Player.gold <= 50) ? ((float) 1) : ((50.0f) / Player.gold));
					MUI_data.SetFloat(eSlider.GoldHm, hm);
					SetTask(8);
					Debug.Log(Player.gold + "  had " + newGold + " hmul " + hm);
				}
				break;
			}
			case 8:
			{
				if ((IsReadyForBattle()))
				{
					Player.maxBaseArea = -1;
					NextTask();
				}
				break;
			}
			case 9:
			{
				// Set on every poll while task 9 is current.
				Player.maxBaseArea = -1;
				if ((Player.area == 0))
				{
					NextTask();
				}
				break;
			}
			case 10:
			{
				// Leaving area 0 during task 10 returns to task 9 without opening windows.
				if ((Player.area != 0))
				{
					Player.task = 9;
					windowOpened = false;
				}
				else if ((Player.maxBaseArea == 0))
				{
					NextTask();
				}
				break;
			}
			case 11:
			{
				if ((Player.area == 0) && ! ( Player.attackingEnemyBase ))
				{
					// Jumps from 11 to 14, skipping 12 and 13.
					SetTask(14);
				}
				break;
			}
			case 14:
			{
				if ((Player.area == 0) && ( movedCargo ))
				{
					SetTask(16);
				}
				break;
			}
			case 16:
			{
				if ((townsSolved))
				{
					Player.GenerateMission(eMission.intercept);
					NextTask();
				}
				break;
			}
			case 17:
			{
				if ((Player.gold >= 300))
				{
					NextTask();
				}
				break;
			}
			case 18:
			{
				if ((Player.maxMap > 0))
				{
					Player.GenerateMission(eMission.intercept);
					NextTask();
				}
				break;
			}
			case 19:
			{
				if ((Player.level > 1) && (Player.area < 200))
				{
					NextTask();
				}
				break;
			}
			case 20:
			{
				if ((Player.GetSkillPoints() == 0) && (Player.area < 200))
				{
					NextTask();
					abordageDone = false;
				}
				break;
			}
			case 21:
			{
				if ((( abordageDone )) && (Player.area < 200))
				{
					// Jumps from 21 to 24 and saves.
					SetTask(24);
					Player.SaveAfterBoughtPaidSku();
				}
				break;
			}
			case 27:
			{
				if (attackTown)
				{
					NextTask();
				}
				break;
			}
			case 26:
			{
				if (Player.maxMap >= 2)
				{
					attackTown = false;
					NextTask();
				}
				break;
			}
			case 29:
			{
				if (Player.maxMap >= 3)
				{
					NextTask();
				}
				break;
			}
			case 31:
			{
				if (Player.maxMap >= 4)
				{
					NextTask();
				}
				break;
			}
			case 34:
			{
				if (Player.maxMap >= 5)
				{
					NextTask();
				}
				break;
			}
			case 36:
			{
				if (Player.maxMap >= 6)
				{
					NextTask();
				}
				break;
			}
			case 39:
			{
				if (Player.maxMap >= 7)
				{
					NextTask();
				}
				break;
			}
			case 24:
			{
				if (Player.maxBaseArea >= 1)
				{
					NextTask();
				}
				break;
			}
			case 25:
			{
				if (Player.maxBaseArea >= 2)
				{
					NextTask();
				}
				break;
			}
			case 28:
			{
				if (Player.maxBaseArea >= 3)
				{
					NextTask();
				}
				break;
			}
			case 30:
			{
				if (Player.maxBaseArea >= 4)
				{
					NextTask();
				}
				break;
			}
			case 32:
			{
				if (Player.maxBaseArea >= 5)
				{
					NextTask();
				}
				break;
			}
			case 33:
			{
				if (Player.maxBaseArea >= 6)
				{
					NextTask();
				}
				break;
			}
			case 35:
			{
				if (Player.maxBaseArea >= 7)
				{
					NextTask();
				}
				break;
			}
			case 37:
			{
				if (Player.maxBaseArea >= 8)
				{
					NextTask();
				}
				break;
			}
			case 38:
			{
				if (Player.maxBaseArea >= 9)
				{
					NextTask();
				}
				break;
			}
			case 40:
			{
				if (Player.maxBaseArea >= 10)
				{
					NextTask();
				}
				break;
			}
			case 41:
			{
				if (Player.maxBaseArea >= 11)
				{
					NextTask();
				}
				break;
			}
			case 42:
			{
				if ((Player.area > 100) && (Player.area < 200))
				{
					// Task 42 skips 43 once the area lies between 101 and 199.
					SetTask(44);
				}
				break;
			}
			case 44:
			{
				if (Player.maxMap >= 8)
				{
					NextTask();
				}
				break;
			}
			case 45:
			{
				if (Player.maxBaseArea >= 12)
				{
					NextTask();
				}
				break;
			}
			case 46:
			{
				if (Player.maxMap >= 9)
				{
					NextTask();
				}
				break;
			}
			case 47:
			{
				if (Player.maxBaseArea >= 13)
				{
					NextTask();
				}
				break;
			}
			case 48:
			{
				if (Player.maxMap >= 10)
				{
					NextTask();
				}
				break;
			}
			case 49:
			{
				if (Player.maxBaseArea >= 14)
				{
					NextTask();
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Records the attack only while task 27 is current.
	/// </summary>
	public static void AttackTown ()
	{
		if ((Player.task == 27))
		{
			attackTown = true;
		}
	}

	/// <summary>
	/// Resets subTask and the window flag before OpenWindow sets it again.
	/// </summary>
	public static void NextTask ()
	{
		Player.task++;
		Player.subTask = 0;
		windowOpened = false;
		OpenWindow();
	}

	public static void SetTask ( int i  )
	{
		Player.task = i;
		Player.subTask = 0;
		windowOpened = false;
		OpenWindow();
	}

	public static void SolveTownsTask ()
	{
		townsSolved = true;
	}

	public static void MoveCargo ()
	{
		movedCargo = true;
	}

	public static void SolveAbordage ()
	{
		if (Player.task == 21)
		{
			abordageDone = true;
		}
	}

	/// <summary>
	/// True when a ship exists and holds at least 50 balls.
	/// </summary>
	public static bool IsReadyForBattle ()
	{
		Ship ship = ShipControl.GetShip();
		return ship && ship.manifest.hold.GetCount(eCargo.ball) > 49;
	}
}
