/*
 * A panel that shows what the LeagueTest singleton reports and lets the user drive it. Start
 * attaches four handlers that copy the signed-in user id, league id, league data and reward data
 * into text fields, then prefills the name input from the platform's local user. The name prompt
 * stores the entered name in the static playerName. The play button sends a random score to
 * LeagueTest.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using Firebase;
using Firebase.Auth;

public class Interface : MonoBehaviour {

    public static string playerName;
    public InputField nameInput;
    public GameObject namePanel;

    public Text userId;
    public Text leagueId;
    public Text leagueData;
    public Text userName;
    public Text gameScore;
    public Text rewardData;

    void Start() {
        // Each handler is added to the singleton's delegate, so handlers already attached there
        // keep firing alongside this one.
        if (LeagueTest.Instance.onUserAuth == null)
            LeagueTest.Instance.onUserAuth = OnUserAuth;
        else LeagueTest.Instance.onUserAuth += OnUserAuth;

        if (LeagueTest.Instance.onLeagueIdChange == null)
            LeagueTest.Instance.onLeagueIdChange = OnLeagueIdChange;
        else LeagueTest.Instance.onLeagueIdChange += OnLeagueIdChange;

        if (LeagueTest.Instance.onLeagueDataChange == null)
            LeagueTest.Instance.onLeagueDataChange = OnLeagueDataChange;
        else LeagueTest.Instance.onLeagueDataChange += OnLeagueDataChange;

        if (LeagueTest.Instance.onRewardChange == null)
            LeagueTest.Instance.onRewardChange = OnRewardChange;
        else LeagueTest.Instance.onRewardChange += OnRewardChange;

        SetDefaultName();
    }

    /* Callbacks */
    public void OnReloginButtonClick() {
        namePanel.SetActive(true);
        // The prompt is shown again before the new sign-in starts, so a fresh name can be entered
        // for the new account.
        LeagueTest.Instance.Relogin();
    }

    private void SetDefaultName() {
        ILocalUser user = Social.localUser;
        if (user == null)  return;

        // The literal "Uninitialized" is skipped, which leaves whatever text nameInput already
        // holds.
        if (user.userName != "Uninitialized")
            nameInput.text = user.userName;
    }

    private void OnUserAuth(FirebaseUser user) {
        userId.text = user.UserId;
    }

    private void OnLeagueIdChange(string league) {
        leagueId.text = league;
    }

    private void OnLeagueDataChange(string leagueData) {
        this.leagueData.text = leagueData;
    }

    private void OnRewardChange(string rewardData) {
        this.rewardData.text = rewardData;
    }

    public void NamePromptOk() {
        // playerName is static, so other code can read the last confirmed name without a reference
        // to this panel.
        playerName = nameInput.text;
        userName.text = playerName;
        namePanel.SetActive(false);
    }

    public void PlayClick() {
        // Unity's integer Random.Range excludes the upper bound, so the score falls between 0 and
        // 999.
        int score = Random.Range(0, 1000);
        gameScore.text = score.ToString();
        LeagueTest.Instance.Play(score);
    }
}
