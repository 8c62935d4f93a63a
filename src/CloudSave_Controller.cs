using System;
using UnityEngine;

/// <summary>
/// The cloud-save module: it makes the game's CloudSave_Game and keeps the account's save in step
/// with the local one. At start it reads the cloud save; a newer cloud save is offered in the
/// game's conflict box with both saves' previews (the box's buttons send UseCloudSave or
/// UseLocalSave here). A changed local save is sent at most once per sendInterval seconds, at
/// once after ResetLastSendTime.
/// </summary>
[Serializable]
public class CloudSave_Controller : MonoBehaviour
{
	public float sendInterval = 60;

	// The conflict box's texts: the preview labels, then the local and the cloud save's values.
	private const string previewPath = "MUI_Camera/CloudConflictMessage/";

	[NonSerialized]
	private static CloudSave_Controller inst;
	[NonSerialized]
	private static float lastSendTime = float.MinValue;

	private CloudSave_GameInterface game;
	private string lastSent;
	private string offered;
	private bool waitChoice;

	public static void ResetLastSendTime()
	{
		lastSendTime = float.MinValue;
	}

	public virtual void Awake()
	{
		if (inst && inst != this)
		{
			Destroy(gameObject);
			return;
		}
		inst = this;
		DontDestroyOnLoad(gameObject);
		ResetLastSendTime();
		game = CloudSave_GameInterface.instance ?? new CloudSave_Game();
	}

	public virtual void Start()
	{
		if (inst != this || !CloudSave_Game.IsCloudEnabled())
		{
			enabled = false;
			return;
		}
		string cloud = CloudStorage.Load(game.GetGameID(), game.GetSaveName());
		lastSent = cloud;
		if (cloud != null && game.CompareSave(cloud, game.ExportGameSave()) == CloudSave_GameInterface.CompareSaveResult.localOlderThanCloud)
			offered = cloud;
		else
			SetStatus("tCloudSynced");
	}

	public virtual void Update()
	{
		if (offered != null)
		{
			if (game.ShowCloudSavesConflictMessageBox())
			{
				game.PlaySound(CloudSave_GameInterface.SoundType.messageBox);
				SetStatus("tCloudNewerSave");
				SetText(GameObject.Find(previewPath + "Labels"), game.GetSavePreviewLabels());
				SetText(GameObject.Find(previewPath + "LocalSave"), game.GetSavePreview(game.ExportGameSave()));
				SetText(GameObject.Find(previewPath + "CloudSave"), game.GetSavePreview(offered));
				offered = null;
				waitChoice = true;
			}
			return;
		}
		if (waitChoice || Time.time - lastSendTime < sendInterval || !game.CanSendChangedLocalSaveInCurrentLevel())
			return;
		lastSendTime = Time.time;
		string local = game.ExportGameSave();
		if (local.Trim().Length == 0 || local == lastSent)
			return;
		CloudStorage.Save(game.GetGameID(), game.GetSaveName(), local);
		lastSent = local;
		SetStatus("tCloudSaved");
	}

	/// <summary>The conflict box's choice of the cloud save: it replaces the local one.</summary>
	public virtual void UseCloudSave()
	{
		string cloud = CloudStorage.Load(game.GetGameID(), game.GetSaveName());
		if (cloud == null)
			return;
		waitChoice = false;
		game.ImportGameSave(cloud);
		lastSent = cloud;
		SetStatus("tCloudLoaded");
		game.BackToMainMenuScene();
	}

	/// <summary>The conflict box's choice of the local save: it goes to the cloud.</summary>
	public virtual void UseLocalSave()
	{
		waitChoice = false;
		ResetLastSendTime();
	}

	private void SetStatus(string key)
	{
		SetText(game.GetCloudStatusLineObject(), game.TranslateText(key));
	}

	private static void SetText(GameObject obj, string text)
	{
		if (!obj)
			return;
		TextMesh t = (TextMesh)obj.GetComponent(typeof(TextMesh));
		if (!t)
			return;
		t.text = text;
		obj.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}
}
