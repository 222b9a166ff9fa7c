/*
 * Lazily created singleton over PlayerPrefs that keeps player progress and settings under fixed
 * keys. These cover stats, the coin total with an unlimited-coins flag, highscore, active mission
 * per difficulty, per-mission completion counts and running totals, music volume and the tutorial
 * flag. Most setters call SaveData to flush PlayerPrefs at once; SaveStat and ClearAll do not.
 */
using UnityEngine;

public class GameDataScript {

	private static GameDataScript s_instance;

	public static GameDataScript GetInstance(){
		if(s_instance == null){
			s_instance = new GameDataScript();
		}
		return s_instance;
	}

	public int GetStat(int statIndex){
		return PlayerPrefs.GetInt("Stat:"+statIndex, 0);
	}

	public void SaveStat(int statIndex, int statValue){
		PlayerPrefs.SetInt("Stat:"+statIndex, statValue);
	}
	
	/// <summary>
	/// While the unlimited flag is set, 99999 is reported whatever total is stored.
	/// </summary>
	public int GetNumCoins(){
		if(GetInstance().HasUnlimitedCoins()){
			return 99999;
		}
		return PlayerPrefs.GetInt("CoinTotal", 0);
	}
	public string GetNumCoinsString(){
		if(GetInstance().HasUnlimitedCoins()){
			// The unlimited case shows an infinity sign instead of a number.
			return "∞";
		}
		return PlayerPrefs.GetInt("CoinTotal", 0).ToString();
	}
	/// <summary>
	/// With the flag set, any value is stored as 99999, and that total stays after the flag is
	/// cleared unless set again.
	/// </summary>
	public void SetNumCoins(int numCoins){
		if(HasUnlimitedCoins()){
			numCoins = 99999;
		}
		PlayerPrefs.SetInt("CoinTotal", numCoins);
		SaveData();
	}
	
	public void SetPurchasedUnlimitedCoins(bool unlimited){
		PlayerPrefs.SetInt("UnlimitedCoins", unlimited?1:0);
		SaveData();
	}
	public bool HasUnlimitedCoins(){
		return PlayerPrefs.GetInt("UnlimitedCoins") > 0;
	}
	public int GetHighscore(){
		return PlayerPrefs.GetInt("Highscore", 0);
	}
	
	public void SetHighscore(int score){
		PlayerPrefs.SetInt("Highscore", score);
		SaveData();
	}

	/// <summary>
	/// The key carries the enum value's name through string concatenation; -1 marks no active
	/// mission, matching GetActiveMission's default.
	/// </summary>
	public void SetActiveMission(MissionScript.Difficulty difficulty, int index){
		PlayerPrefs.SetInt("ActiveMission:"+difficulty, index);
		SaveData();
	}
	public int GetActiveMission(MissionScript.Difficulty difficulty){
		return PlayerPrefs.GetInt("ActiveMission:"+difficulty, -1);
	}
	/// <summary>
	/// Resets Difficulty values 0, 1 and 2 to -1.
	/// </summary>
	public void ClearActiveMissions(){
		for(int i = 0; i<3; i++){
			SetActiveMission((MissionScript.Difficulty)i, -1);
		}
	}

	public void SetMusicVolumePercentage(int musicVolume){
		PlayerPrefs.SetInt("Option:MusicVolume", musicVolume);
		SaveData();
	}
	
	/// <summary>
	/// Counts completions per mission and level; mission 4, level 2 uses key "MissionComplete4:2".
	/// </summary>
	public int GetMissionComplete(int missionIndex, int missionLevelIndex){
		return PlayerPrefs.GetInt("MissionComplete"+missionIndex+":"+missionLevelIndex, 0);
	}
	public void SetMissionComplete(int missionIndex, int missionLevelIndex){
		// Increments the stored count, so a first completion goes from 0 to 1.
		PlayerPrefs.SetInt("MissionComplete"+missionIndex+":"+missionLevelIndex, GetMissionComplete(missionIndex, missionLevelIndex)+1);
		SaveData();
	}
	/// <summary>
	/// Deletes completion keys for missions 0 to 30 and levels 0 to 4, plus running totals for
	/// missions 0 to 30.
	/// </summary>
	public void ClearAllMissions(){
		for(int i=0; i<=30; i++){
			for(int j=0; j<5; j++){
				PlayerPrefs.DeleteKey("MissionComplete"+i+":"+j);
				PlayerPrefs.DeleteKey("MissionTotal"+i);
			}
		}
		SaveData();
	}

	
	public int GetMissionRunningTotal(int missionIndex){
		return PlayerPrefs.GetInt("MissionTotal"+missionIndex, 0);
	}
	public void SetMissionRunningTotal(int missionIndex, int runningTotal){
		PlayerPrefs.SetInt("MissionTotal"+missionIndex, runningTotal);
		SaveData();
	}
	public int GetMusicVolumePercentage(){
		// Reads 100 when the volume was never set.
		return PlayerPrefs.GetInt("Option:MusicVolume", 100);
	}

	public bool GetHasPlayedTutorial(){
		return PlayerPrefs.GetInt("TutorialLevelPlayed", 0) == 0 ? false : true;
	}
	public void SetHasPlayedTutorial(bool hasPlayed){
		PlayerPrefs.SetInt("TutorialLevelPlayed", hasPlayed?1:0);
		SaveData();
	}

	/// <summary>
	/// Wipes every PlayerPrefs key, coins and options included, without calling Save.
	/// </summary>
	public void ClearAll() 
	{
		PlayerPrefs.DeleteAll();
	}

	public void SaveData(){
		PlayerPrefs.Save();
	}
}
