/*
 * Stores the user id and a comma-joined status list under the key "UserData" in iCloud, and reads
 * it back as integers.
 */
using UnityEngine;
using System.Linq;

public class SynciCloudData : MonoBehaviour {

	public void InitICloud(){
		SaveToCloud ();
	}

	public void SaveToCloud(){

		string badgeStatus=string.Empty;

		if (badgeStatus.Length > 0) {
			// Drops the trailing comma, for example "1,0,1," becomes "1,0,1".
			badgeStatus = badgeStatus.Remove (badgeStatus.Length - 1);
		}

		Debug.Log ("CLoud Data: " + badgeStatus);

		string userInfoForCloud = PlayerPrefs.GetInt (CoreData.userID).ToString () + "," + badgeStatus;

		Debug.Log ("UserDataForCloud: " + userInfoForCloud);

		ISN_Singleton<iCloudManager>.Instance.setString("UserData",userInfoForCloud); 
		
	}

	public void LoadFromCloud(iCloudData data){

		Debug.Log ("UserData: " + data.stringValue);

		// Empty fields are dropped, so "42," parses to [42]; any field that is not a number makes
		// int.Parse throw.
		int[]splitUserInfo = data.stringValue.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(str => int.Parse(str)).ToArray();

		for(int i=1;i<4 && i<splitUserInfo.Length;i++){
			if(splitUserInfo[i]==1){
				continue;
			}
		}
	}
}
