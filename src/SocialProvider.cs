/*
 * Activates Google Play Games as the Social platform when this component starts and signs the user
 * in. The achievement and leaderboard screens first try to sign in if needed. ReportScore picks a
 * leaderboard by the current town and sends the score floored to an int.
 */
using UnityEngine;
using GooglePlayGames;


public class SocialProvider : MonoBehaviour {

	public void Start () {
        Activate();
    }

	public static void Activate() {
        GooglePlayGames.PlayGamesPlatform.Activate();
        Authenticate(false);
    }

    static void Authenticate(bool silent) {
        Social.localUser.Authenticate((bool success) => {
            Debug.Log("Authentication status: " + success);
        });
    }

    public static void ShowAchievements() {
        // Authentication completes through a callback, so the screen below is requested without
        // waiting for it to finish.
        if (!Social.localUser.authenticated) {
            Authenticate(false);
        }
        Social.ShowAchievementsUI();
    }

    public static void ShowLeaderboard() {
        if (!Social.localUser.authenticated) {
            Authenticate(false);
        }
        Social.ShowLeaderboardUI();
    }

    public static void ReportScore(float scoreFlt) {
        string levelLeaderboardID;
        if (Storage.GetCurTownInd() == (int)TrackEnum.City3) {
            levelLeaderboardID = "YOUR_LEADERBOARD_ID_TOWN_3";
        }
        else if (Storage.GetCurTownInd() == (int)TrackEnum.City4) {
            levelLeaderboardID = "YOUR_LEADERBOARD_ID_TOWN_4";
        } else {
            levelLeaderboardID = "YOUR_LEADERBOARD_ID_DEFAULT";
        }
        // Flooring turns 41.9 into 41.
        int score = Mathf.FloorToInt(scoreFlt);
        Social.ReportScore(score, levelLeaderboardID, (bool success) => {
            Debug.Log("Report score status: " + success);
        });
    }
}
