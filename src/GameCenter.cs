using UnityEngine;

public class GameCenter : MonoBehaviour {
	
	void Start () {
		DontDestroyOnLoad(transform.gameObject);
	}
	

		
	/// <summary>
	/// Every achievement key starts with this fixed prefix.
	/// </summary>
	private static string user = "_nouser##_";
	void ProcessAuthentication( bool success ){
	}
	
	public static void ReportToLeaderBoard(string leaderboard, long record){
	}
		
	//ArchName has to be unique and the name couldnt contain any white spaces
	//maxArchValue is the maximum progress
	public static void ReportProgressTick(string archName, int maxArchValue){
		
		int oldValue = PlayerPrefs.GetInt(user + "_@_" + archName,0);
		int newValue = oldValue + 1;
		
		PlayerPrefs.SetInt(user + "_@_" + archName,newValue);
		
		PlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Deletes every stored preference, including the audio mode, not just achievement keys.
	/// </summary>
	public static void ResetAchievements(){
		
		//every achievement is a pref with the form user_@_name
		PlayerPrefs.DeleteAll();
	}
	

	
	//status == true means "reset succeeded!"
	private static void HandleAchievementsReset( bool status ){
		if(!status){
			Debug.Log("Error resetting Achivements");
		}
	}
}
