/*
 * Connects the game to the cloud-save layer by overriding CloudSave_GameInterface. It supplies
 * fixed identifiers, finds menu UI objects by path, and moves the save string between the
 * PlayerPrefs key SaveGame and the cloud. The save is a semicolon-separated list of integers, and
 * its fields are read by position: 0 version, 1 gold, 3 day, 4 hour, 5 minute, 6 bases and 9
 * experience. GetSavePreviewLabels and GetSavePreview return newline-separated lists whose lines
 * pair up in the same order.
 */
using System;
using UnityEngine;

[Serializable]
public class CloudSave_Game : CloudSave_GameInterface
{
	/// <summary>
	/// Cloud saving is on unless Platform.testVersionWithoutSaves is set.
	/// </summary>
	public static bool IsCloudEnabled()
	{
		return !Platform.testVersionWithoutSaves;
	}
	

	public  CloudSave_Game()
	{
	}
	
	public override string GetTextsLanguageID()
	{
		return Trl.GetLanguage();
	}
	
	public override string GetGameID()
	{
		return "ThePirate";
	}
	
	public override string GetGameVersion()
	{
		return "1.0.0.0";
	}	
	
	public override void BackToMainMenuScene()
	{
		Application.LoadLevel( LoadingLevel.levelMainMenu );
	}
	
	public override string GetSaveName()
	{
		return "gameplay";
	}
	
	public override GameObject GetCloudStatusLineObject()
	{
		// Returns null when the MUI_Camera object or its Cloud_Status_Text child path is missing
		// from the loaded scene.
		GameObject obj = GameObject.Find( "MUI_Camera" );
		
		if ( !obj ) return null;
		Transform t = obj.transform.Find( "MainScreen/Anchor Lower Left/Cloud_Status_Text" );
		if ( !t ) return null;
		
		return t.gameObject;
	}
	
	/// <summary>
	/// Local save changes may be sent from every scene except the one named loading, compared
	/// ignoring case.
	/// </summary>
	public override bool CanSendChangedLocalSaveInCurrentLevel()
	{
		return !string.Equals( Application.loadedLevelName, "loading", StringComparison.OrdinalIgnoreCase );
	}
	
	/// <summary>
	/// Shows the box only in the mainmenu scene when MUI_Camera and its CloudConflictMessage child
	/// exist, and otherwise returns false with nothing shown. Before the box is shown, the rest of
	/// the menu is hidden through MUI_setup_ShowHide if that component is present.
	/// </summary>
	public override bool ShowCloudSavesConflictMessageBox()
	{
		if ( !string.Equals( Application.loadedLevelName, "mainmenu", StringComparison.OrdinalIgnoreCase ) ) return false;
		
		GameObject obj = GameObject.Find( "MUI_Camera" );
		if ( !obj ) return false;
		
		Transform tp = obj.transform.Find( "CloudConflictMessage" );
		if ( !tp ) return false;
		
		Component comp = obj.GetComponent( "MUI_setup_ShowHide" );
		if ( comp ) comp.SendMessage( "MUISetupHideAll", true, SendMessageOptions.DontRequireReceiver );
		
		tp.gameObject.SetActive( true );
		
		return true;
	}
	
	public override void PlaySound( CloudSave_GameInterface.SoundType sndType )
	{
		if ( sndType == CloudSave_GameInterface.SoundType.messageBox )
			MUI_Sound.Play( 0 );
	}
	
	public override void OnShowCloudScreens()
	{
	}
	
	public override bool IsShowImportFromOldCloudButton()
	{
		return false;
	}
	
	public override void OnImportFromOldCloud()
	{
	}
	
	public override bool IsShowFirstTimeLoginImportOldCloudMessage()
	{
		return false;
	}
	
	/// <summary>
	/// A missing SaveGame key exports a single space, which CompareSave trims to an empty save.
	/// </summary>
	public override string ExportGameSave()
	{
		return PlayerPrefs.HasKey( "SaveGame" ) ? PlayerPrefs.GetString( "SaveGame" ) : " ";
	}
	
	/// <summary>
	/// The string is written and flushed to PlayerPrefs before Player.OnImportedCloudSave runs, and
	/// the remove-ads state is pushed to GameAdsController after that.
	/// </summary>
	public override void ImportGameSave( string cloudSave )
	{
		PlayerPrefs.SetString( "SaveGame", cloudSave );
		PlayerPrefs.Save();
		Player.OnImportedCloudSave();
		if ( Player.HasRemovedAds() )
			GameAdsController.OnHasRemovedAds();
	}
	
	public override string GetSavePreviewLabels()
	{
		string h = string.Empty;
		
		h += Trl.Get("tDay");
		h += "\n" + Trl.Get("tHourBig");
		h += "\n" + Trl.Get("tGold");
		h += "\n" + Trl.Get("tBases");
		h += "\n" + Trl.Get("tExperience");
		
		return h;
	}
	
	/// <summary>
	/// Returns empty unless the save is longer than 10 characters and has at least 10 fields. A
	/// non-numeric field makes int.Parse throw.
	/// </summary>
	public override string GetSavePreview( string save )
	{
		if (save.Length > 10)
		{
			Debug.Log ("save string:" + save);
			var savesArray = save.Split (';');
			if (savesArray.Length > 9) {
				var day = int.Parse (savesArray [3]);
				var hour = int.Parse (savesArray [4]);
				var minute = int.Parse (savesArray [5]);
				var gold = int.Parse (savesArray [1]);
				// The bases count is field 6 plus one, clamped at zero, so -1 shows 0 and 4 shows
				// 5.
				var bases = int.Parse (savesArray [6]) + 1;
				var exp = int.Parse (savesArray [9]);

				if ( bases < 0 ) bases = 0;

				var result = string.Empty;
				result += day;
				result += "\n" + hour;
				result += "\n" + gold;
				result += "\n" + bases;
				result += "\n" + exp;
				return result;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// cloudSave is the cloud save and localSave the local one. The newer format version wins; at equal
	/// versions, elapsed play time decides.
	/// </summary>
	public override CloudSave_GameInterface.CompareSaveResult CompareSave( string cloudSave, string localSave )
	{
		cloudSave = cloudSave.Trim();
		localSave = localSave.Trim();
		if ( cloudSave == localSave ) return CloudSave_GameInterface.CompareSaveResult.equal;
		// An empty cloud save with a local save present returns cloudOlderThanLocal. The
		// empty-versus-empty case is already caught by the equality check.
		if ( cloudSave.Length == 0 ) return localSave.Length > 0 ? CloudSave_GameInterface.CompareSaveResult.cloudOlderThanLocal : CloudSave_GameInterface.CompareSaveResult.equal;
		if ( localSave.Length == 0 ) return CloudSave_GameInterface.CompareSaveResult.localOlderThanCloud;
		
		// Each save needs at least six fields. Fewer fields throw IndexOutOfRangeException, and
		// non-numeric text throws FormatException.
		var savesArray = cloudSave.Split (';');
		var cloudVersion = int.Parse (savesArray[0]);
		var cloudDay = int.Parse (savesArray[3]);
		var cloudHour = int.Parse (savesArray[4]);
		var cloudMinute = int.Parse (savesArray[5]);

		savesArray = localSave.Split (';');
		var localVersion = int.Parse (savesArray[0]);
		var localDay = int.Parse (savesArray[3]);
		var localHour = int.Parse (savesArray[4]);
		var localMinute = int.Parse (savesArray[5]);

		// Days are folded into hours so that time compares as one number. At equal versions, a
		// cloud save at day 2 hour 5 (53) beats a local save at day 1 hour 20 (44), giving
		// localOlderThanCloud.
		cloudHour += cloudDay * 24;
		localHour += localDay * 24;

		// A later local version, more local hours, or more local minutes at the same hour all
		// return cloudOlderThanLocal. Otherwise the result is localOlderThanCloud, or equal when
		// the times match.
		return cloudVersion <= localVersion ?
				localVersion == cloudVersion ?
					(cloudHour == localHour ?
						(cloudMinute <= localMinute ? 
							(cloudMinute >= localMinute ? CloudSave_GameInterface.CompareSaveResult.equal	: CloudSave_GameInterface.CompareSaveResult.cloudOlderThanLocal)
							: CloudSave_GameInterface.CompareSaveResult.localOlderThanCloud)
					:	(cloudHour <= localHour ? CloudSave_GameInterface.CompareSaveResult.cloudOlderThanLocal : CloudSave_GameInterface.CompareSaveResult.localOlderThanCloud))
				: CloudSave_GameInterface.CompareSaveResult.cloudOlderThanLocal
			: CloudSave_GameInterface.CompareSaveResult.localOlderThanCloud;
	}
}
