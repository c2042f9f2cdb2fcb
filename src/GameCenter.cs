using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenter : MonoBehaviour {
	
	void Start () {
		DontDestroyOnLoad(transform.gameObject);
		Social.localUser.Authenticate(ProcessAuthentication);
	}
	

		
	/// <summary>
	/// Every achievement key starts with this fixed prefix.
	/// </summary>
	private static string user = "_nouser##_";
	void ProcessAuthentication( bool success ){
	}
	
	public static void ReportToLeaderBoard(string leaderboard, long record){
		Social.ReportScore(record, leaderboard, success => {});
	}
		
	//ArchName has to be unique and the name couldnt contain any white spaces
	//maxArchValue is the maximum progress
	public static void ReportProgressTick(string archName, int maxArchValue){
		
		int oldValue = PlayerPrefs.GetInt(user + "_@_" + archName,0);
		int newValue = oldValue + 1;
		
		PlayerPrefs.SetInt(user + "_@_" + archName,newValue);
		Social.ReportProgress(archName, Mathf.Min(100f, newValue * 100f / maxArchValue), success => {});
		
		PlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Deletes every stored preference, including the audio mode, not just achievement keys.
	/// </summary>
	public static void ResetAchievements(){
		
		//every achievement is a pref with the form user_@_name
		PlayerPrefs.DeleteAll();
		GameCenterPlatform.ResetAllAchievements(HandleAchievementsReset);
	}
	

	
	//status == true means "reset succeeded!"
	private static void HandleAchievementsReset( bool status ){
		if(!status){
			Debug.Log("Error resetting Achivements");
		}
	}
}
