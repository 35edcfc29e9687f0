/*
 * Writes and reads the game's progress as encrypted JSON under Unity's persistent data path. Save
 * gathers state from Global and other managers in SetGameDataToSave, and SaveGame encrypts and
 * writes it to save1.sav, appending an eight-character marker for versions above 1.03. Loading
 * tries save1.sav, then save2.sav, and finally a fresh Save from CreateNewSave, so a missing or
 * broken file still yields a Save. A stored LocalVersion above 1.03 makes the marker mandatory
 * when reading. ComparedSave reports whether a local save matches, or is newer than, a cloud save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Analytics;
using System;
using System.Globalization;


public class Utils_GameSave : Singleton<Utils_GameSave>{
	public void QuickSave()
	{
		QuickSave (true);
	}

	public void QuickSave(bool uploadToCloud)
	{
		// The file is written before the cloud upload starts. The upload is skipped during an
		// adventure or when uploadToCloud is false.
		Save save = new Save ();
		save.SetGameDataToSave ();
		Utils_GameSave.Instance.SaveGame (save, "save1.sav");

		if (!Global.InAdventure && uploadToCloud)
		{
			SingletonComponent<Utils_CloudSave>.Instance.UploadCloudSave();
		}
	}
	/// <summary>
	/// Saves the game.
	/// </summary>
	/// <param name="save">Save.</param>
	/// <param name="FileName">File name.</param>
	public void SaveGame(Save save, string FileName)
	{
		Utils_Log.Log ("SaveGame");
				// Global.Saving blocks a second write while one is in progress; a call made
				// meanwhile is dropped, not queued.
				if (!Global.Saving) {
						Global.Saving = true;
						// encrypt the save data
						string[] strArr = {
								Utils_Decrypt.Encrypt (JsonUtility.ToJson (save), Utils_Decrypt.GetKeyInString (string.Empty))
						};
						// The version is parsed with the invariant culture, so "1.05" reads as
						// 1.05 on any locale. Versions above 1.03 get the marker that
						// ConvertStringToSave checks for. The file holds the whole encrypted save
						// as one line.
						if (float.Parse (save.SaveVersion, CultureInfo.InvariantCulture) > 1.03f) {
								strArr [0] = strArr [0] + "DrareFen";
								Utils_File.CreateFile (GetSavePath (), FileName, strArr);
						} else {
								Utils_File.CreateFile (GetSavePath (), FileName, strArr);
						}
						Global.Saving = false;
				}
	}

	/// <summary>
	/// Loads the game.
	/// </summary>
	/// <returns>The game.</returns>
	public Save LoadGame()
	{
		Utils_Log.Log ("SaveGame");
		Save save =null;
		try
		{
			// HasSave is set as soon as the file exists. An unmarked save1.sav yields null here
			// and falls through to the backup.
			if(File.Exists(GetSavePath() + "/save1.sav")){
				PlayerPrefs.SetInt ("HasSave", 1);
				string[] lines = Utils_File.ReadFileAllLines(GetSavePath(), "save1.sav");
				save = ConvertStringToSave(lines[0]);
			}
			if(save==null)
			{
				save = LoadBackupSave ();
			}
		}
		catch (Exception) {
			// Any exception, such as a decryption or JSON failure, also falls back to save2.sav
			// and tells the player the save is broken.
			save = LoadBackupSave ();
			PlayerPrefs.SetInt ("HasSave", 1);
			MessageView.ShowConfirmMessage (LocalizationManager.GetParam("UI_Text_CloudSaveisBroken"), 0u, null);
		}
		return save;
	}


	/// <summary>
	/// Loads the backup save.
	/// </summary>
	/// <returns>The backup save.</returns>
	public Save LoadBackupSave()
	{
		Utils_Log.Log ("SaveGame");
		Save save = null;
		try {
			if (File.Exists (GetSavePath () + "/save2.sav")) {
				PlayerPrefs.SetInt ("HasSave", 1);
				string[] lines = Utils_File.ReadFileAllLines (GetSavePath (), "save2.sav");
				save = ConvertStringToSave (lines [0]);
			}
			// With no usable backup a fresh Save is built. CreateNewSave clears all PlayerPrefs,
			// so any HasSave set above is removed again.
			if(save==null){
				Utils_Log.Log("No game saved!");
				save = new Save ();
				save.CreateNewSave ();
			}
		} catch (Exception) {
			save = new Save ();
			save.CreateNewSave ();
			// Set after CreateNewSave so the flag survives that method's PlayerPrefs.DeleteAll.
			PlayerPrefs.SetInt ("HasSave", 1);
			MessageView.ShowConfirmMessage (LocalizationManager.GetParam("UI_Text_CloudSaveisBroken"), 0u, null);
		}
		return save;
	}


	public static Save ConvertStringToSave(string str){
		Save save = null;

		// Newer local versions require the marker; a string without it returns null, so the caller
		// moves to its next fallback. An empty LocalVersion, for example after PlayerPrefs were
		// cleared, takes the other path and decrypts the whole string.
		if(PlayerPrefs.GetString("LocalVersion").Length>0 && float.Parse(PlayerPrefs.GetString("LocalVersion"), CultureInfo.InvariantCulture) > 1.03f){
			if (CheckSave(str)) {
				// The last eight characters are the marker and must be removed before decryption.
				str = str.Remove (str.Length - 8, 8);
				// decrypt and convert to save
				save = JsonUtility.FromJson <Save>(Utils_Decrypt.Decrypt(str,Utils_Decrypt.GetKeyInString(string.Empty)));
				stringIntKV data = save.SingAttributes.Find (x=>x.name == "IsCrack");
			}
		}else{
			save = JsonUtility.FromJson <Save>(Utils_Decrypt.Decrypt(str,Utils_Decrypt.GetKeyInString(string.Empty)));
		}

		return save;
	}
		
	/// <summary>
	/// Checks the save.
	/// </summary>
	/// <returns><c>true</c>, if save was checked, <c>false</c> otherwise.</returns>
	/// <param name="saveData">Save data.</param>
	public static bool CheckSave(string saveData){
		// The length must exceed 8, so a string that is only the marker is rejected.
		if(saveData.Length>8 && saveData.Substring(saveData.Length - 8) == "DrareFen"){
			return true;
		}
		return false;
	}


	/// <summary>
	/// Gets the save path.
	/// </summary>
	/// <returns>The save path.</returns>
	public static string GetSavePath(){
		string savePath = null;

		savePath = Application.persistentDataPath;	
		return savePath;
	}


	public static void BackupSave(){
	}
}

[Serializable]
public class Save
{
	
	#region 游戏存档数据
	public string SaveVersion = "1.0";
	public long CreateDate = 0;
	public string CreateMachine = string.Empty;
	public long SaveDate = 0;
	public string SaveMachine = string.Empty;
	public List<stringIntKV> SingAttributes;
	public List<stringIntKV> UnlockDatas;
	public List<stringIntKV> AdventureDatas;
	public List<stringIntKV> BattleDatas;
	public List<int> RandomData;
	public List<int> RandomRewardData;
	#endregion

	public void CreateNewSave()
	{
		// Every PlayerPrefs entry is wiped first. The running version is then stored, so later
		// loads take the marker-checking path. The default attributes start the tutorial entries
		// at 0 and the volumes at 55 and 70.
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetString("LocalVersion",Global.version);

		CreateDate = (int)Utils_Time.GetCurrentTime ().TotalSeconds;
		CreateMachine = Global.deviceInfo; 
		SingAttributes = new List<stringIntKV>();
		UnlockDatas = new List<stringIntKV>();
		SingAttributes.Add(new stringIntKV("Tutorial_AllFinish",0));
		SingAttributes.Add(new stringIntKV("Tutorial_Battle",0));
		SingAttributes.Add(new stringIntKV("Toturial_Reward",0));
		SingAttributes.Add(new stringIntKV("Tutorial_Shop",0));
		SingAttributes.Add(new stringIntKV("Tutorial_Tavern",0));
		SingAttributes.Add(new stringIntKV("Tutorial_Event",0));
		SingAttributes.Add(new stringIntKV("Tutorial_Boss",0));
		SingAttributes.Add(new stringIntKV("BgmVolume",55));
		SingAttributes.Add(new stringIntKV("SoundsVolume",70));
		SingAttributes.Add(new stringIntKV("Gold",0));
		SingAttributes.Add(new stringIntKV("Repute",0));
		SingAttributes.Add(new stringIntKV("Playtime",0));
		GameManager.GetFreeItem ();
	}


	/// <summary>
	/// Sets the game data to save.
	/// </summary>
	public void SetGameDataToSave()
	{
		// SaveVersion becomes the running version, which SaveGame compares against 1.03 to decide
		// on the marker.
		SaveVersion = Global.version;
		CreateDate = Global.CreateDate;
		CreateMachine = Global.CreateMachine;
		SaveDate = (long)Utils_Time.GetCurrentTime ().TotalSeconds;
		SaveMachine = Global.deviceInfo;
		PlayerPrefs.SetString("LocalVersion",Global.version);
		Global.SingleDatas.SetData ("FoundCount", Global.FoundCount);
		Global.SingleDatas.SetData ("AchievementCount", AchievementControl.Instance.UnlockCount);
		if(PlayerPrefs.GetInt("IsCrack")==1){
			Global.SingleDatas.SetData ("IsCrack", 1);
		}
		Global.SingleDatas.SetData ("IsCrack", 0);
		SingAttributes = Global.SingleDatas.ToArray ();
		UnlockDatas = Global.UnlockDatas.ToArray ();
		// The random sequences stay null outside an adventure. AdventureDatas, RandomRewardData
		// and BattleDatas keep whatever this object already held in that case. BattleDatas is
		// passed to SaveAdventure with its current value.
		RandomData = null;
		if (Global.InAdventure) {
			AdventureDatas = Global.AdventureData.ToArray ();
			RandomData = Utils_Mathf.randomRet;
			RandomRewardData = Utils_Mathf.randomRewardRet;
			BattleDatas=AdventureControl.Instance.SaveAdventure(BattleDatas);
		}
	}

	/// <summary>
	/// Sets the save data to game.
	/// </summary>
	public void SetSaveDataToGame()
	{
		// A zero CreateDate or null CreateMachine is replaced by the current time or this device.
		// SingAttributes and UnlockDatas must be non-null for the loops.
		Global.CreateDate = CreateDate > 0 ? CreateDate : (long)Utils_Time.GetCurrentTime ().TotalSeconds;
		Global.CreateMachine = CreateMachine != null ? CreateMachine : Global.deviceInfo;
		foreach(var item in SingAttributes){
			Global.SingleDatas.SetData( item.name , item.value);
		}
		foreach(var item in  UnlockDatas){
			Global.UpdateUnlockData( item.name , item.value );
		}
	}

	/// <summary>
	/// Returns true only in this case: the versions are equal or the local one is newer, both saves
	/// came from the same machine, and either the save dates match or the cloud save is older with
	/// the same creation machine and date. Local 1.05 against cloud 1.04 on one machine, with
	/// SaveDate 2000 against 1500 and equal creation data, gives true. Equal version strings skip
	/// parsing. An exception, such as an unparsable version, is logged and gives false.
	/// </summary>
	public static bool ComparedSave(Save savelocal,Save savecloud){
		bool ret = false;
		try{
			if (savelocal.SaveVersion == savecloud.SaveVersion || float.Parse (savelocal.SaveVersion, CultureInfo.InvariantCulture) > float.Parse (savecloud.SaveVersion, CultureInfo.InvariantCulture)) {
				if (savecloud.SaveMachine == savelocal.SaveMachine) {
					if(savecloud.SaveDate == savelocal.SaveDate){
						ret = true;
					}else{
						Utils_Log.Log ("Different-SaveDate:"+savelocal.SaveDate+"-"+savecloud.SaveDate);
					}
					if (savecloud.SaveDate < savelocal.SaveDate && savecloud.CreateMachine == savelocal.CreateMachine && savecloud.CreateDate == savelocal.CreateDate) {
						ret = true;
					}else{
						Utils_Log.Log ("Different-CreateDate:"+savelocal.CreateDate+"-"+savecloud.CreateDate);
					}
				}else{
					Utils_Log.Log ("Different-SaveMachine:"+savelocal.SaveMachine+"-"+savecloud.SaveMachine);
				}
			}else{
				Utils_Log.Log ("Different-Version:"+savelocal.SaveVersion+"-"+savecloud.SaveVersion);
			}
		}catch(Exception e){
			Utils_Log.Log ("CompareSaveException:"+e);
		}
		return ret;
	}
}
