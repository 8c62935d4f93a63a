using System;
using UnityEngine;

/// <summary>
/// What the cloud-save module asks of the game: its id and save name, the save as a string and how
/// two saves compare, where its status line and conflict box are, and its sounds and texts.
/// CloudSave_Controller drives it through the instance.
/// </summary>
[Serializable]
public abstract class CloudSave_GameInterface
{
	public enum SoundType
	{
		messageBox
	}

	public enum CompareSaveResult
	{
		equal,
		cloudOlderThanLocal,
		localOlderThanCloud
	}

	[NonSerialized]
	public static CloudSave_GameInterface instance;

	public CloudSave_GameInterface()
	{
		instance = this;
	}

	public abstract string GetTextsLanguageID();
	public abstract string GetGameID();
	public abstract string GetGameVersion();
	public abstract void BackToMainMenuScene();
	public abstract string GetSaveName();
	public abstract GameObject GetCloudStatusLineObject();
	public abstract bool CanSendChangedLocalSaveInCurrentLevel();
	public abstract bool ShowCloudSavesConflictMessageBox();
	public abstract void PlaySound(SoundType sndType);
	public abstract void OnShowCloudScreens();
	public abstract bool IsShowImportFromOldCloudButton();
	public abstract void OnImportFromOldCloud();
	public abstract bool IsShowFirstTimeLoginImportOldCloudMessage();
	public abstract string ExportGameSave();
	public abstract void ImportGameSave(string cloudSave);
	public abstract string GetSavePreviewLabels();
	public abstract string GetSavePreview(string save);

	/// <summary>
	/// Orders two saves; the first is the cloud one, the second the local one (the way
	/// CloudSave_Game's branches answer).
	/// </summary>
	public abstract CompareSaveResult CompareSave(string cloudSave, string localSave);

	public virtual string TranslateText(string text)
	{
		return Trl.Get(text);
	}
}
