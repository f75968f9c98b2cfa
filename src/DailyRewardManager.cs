/*
 * Fetches the player's game configuration from configURL with the saved user id appended, reads
 * the returned JSON and, when the user's daily bonus is active, turns on DailyRewardUI. The
 * server's user id and an ad network value are written back to PlayerPrefs. UpdateStatusOnServer
 * later posts a small JSON body marking the bonus as used. Both requests run as coroutines that
 * only log on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

public class DailyRewardManager : MonoBehaviour {

    /// <summary>
    /// Starts from PlayerPrefs, is replaced by the server's id once the configuration arrives, and
    /// is sent back in the status update.
    /// </summary>
    private int userID;
    private bool showDailyBonusPopup;
    GameObject soundManager;
    private int adNetwork;
    public string configURL;
    public string dailyRewardStatusURL;
    public GameObject DailyRewardUI;

    void OnEnable () {
        soundManager = GameObject.FindGameObjectWithTag ("soundManager");

        // Falls back to 0 when nothing is saved, so a first request ends its URL in "0".
        userID = PlayerPrefs.GetInt (CoreData.userID, 0);
        adNetwork = PlayerPrefs.GetInt (CoreData.defaultAdNetwork, 0);
        StartCoroutine (GetGameConfigurations ());
    }

    #region Show Reward Popup
    IEnumerator GetGameConfigurations () {
        // The id is appended with no separator, e.g. id 42 requests configURL followed by "42".
        string gameConfigURL = configURL + userID.ToString ();

        var gameConfigRequest = new WWW (gameConfigURL);
        yield return gameConfigRequest;

        // On a request error the popup stays hidden and nothing is saved.
        if (gameConfigRequest.error == null) {
            string requestData = gameConfigRequest.text;
            Debug.Log ("*** GameConfigRequest Data: ***" + requestData);

            if (!requestData.Contains ("null")) {
                var gameConfigData = JSON.Parse (requestData);

                // Int32.Parse and bool.Parse throw on malformed values, which ends the coroutine
                // before PlayerPrefs are touched.
                int currentUserId = System.Int32.Parse (gameConfigData["user"]["id"].Value);

                bool isDailyBonusActive = bool.Parse (gameConfigData["user"]["is_daily_bonus_active"].Value);
                int adNetworkId = 1;

                userID = currentUserId;
                showDailyBonusPopup = isDailyBonusActive;
                adNetwork = adNetworkId;

                // Saving here means the next OnEnable builds its URL from the server's id.
                PlayerPrefs.SetInt (CoreData.userID, userID);
                PlayerPrefs.SetInt (CoreData.defaultAdNetwork, adNetwork);

                ShowDailyBonusPopup (showDailyBonusPopup);
            }
        } else {
            Debug.Log ("*** GameConfig Not Fetched ***");
        }
    }

    void ShowDailyBonusPopup (bool show) {
        if (show) {
            DailyRewardUI.SetActive (true);
        }
    }

    #endregion

    #region UpdateStatusOnServer
    public void UpdateStatusOnServer () {
        // Marks the bonus as used locally, so the body always reports false.
        showDailyBonusPopup = false;
        string postData = composeGotRewardPostData (userID, showDailyBonusPopup);

        Debug.Log ("--> PostData:\t" + postData);
        StartCoroutine (UpdateDailyRewardStatus (postData));
    }

    private string composeGotRewardPostData (int id, bool gotDailyReward) {
        string jsonId = "\"id\":" + id.ToString ();
        // bool.ToString yields "False", so lowering it gives a JSON literal: id 42 becomes
        // {"id":42,"is_daily_bonus_active":false}.
        string jsonDailyBonus = "\"is_daily_bonus_active\":" + gotDailyReward.ToString ().ToLower ();
        return "{" + jsonId + "," + jsonDailyBonus + "}";
    }

    IEnumerator UpdateDailyRewardStatus (string postData) {
        string url = dailyRewardStatusURL;

        Dictionary<string, string> header = new Dictionary<string, string>( );

        header["Content-Type"] = "application/json";
        UTF8Encoding encoding = new UTF8Encoding( );

        // Passing a body makes WWW send a POST with the JSON content type header.
        var www = new WWW (url, encoding.GetBytes (postData), header);
        yield return www;

        if (www.error == null) {

            Debug.Log (www.text);
            CallbackRewardGet (www.text);
        } else {
            Debug.Log (www.error);
        }
    }

    public void CallbackRewardGet (string response) {
        Debug.Log ("-> Update Bet Status: " + response);
    }
    #endregion
}
