/*
 * Defines the ScoreName row and a Firebase-backed league client. Start signs in anonymously. The
 * user's record at users/{uid} then supplies a leagueId, and each change to it re-watches
 * leagues/{leagueId} for rankings and reward/{uid} for rewards, detaching any previous listener
 * first. Play writes the player's name and score to gameInbox/{uid}. Ranking changes are formatted
 * into text, with the current user's row marked by an arrow, and passed to onLeagueDataChange;
 * reward changes are passed on as raw JSON. Relogin signs out, clears the user and league, and
 * signs in again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using UnityEngine;

/// <summary>
/// One ranking entry: a display name that may be empty, the user id it is keyed by, and the score.
/// </summary>
[System.Serializable]
public struct ScoreName
{
    public string userName;
    public string userId;
    public int score;

    public ScoreName(string name, string userId, int score)
    {
        userName = name;
        this.score = score;
        this.userId = userId;
    }
}

public class LeagueTest : MonoBehaviour
{
    public static LeagueTest Instance;

    /// <summary>
    /// onUserAuth, onLeagueIdChange and onLeagueDataChange are invoked without a null check, so
    /// they must be assigned before those events fire; onRewardChange is checked.
    /// </summary>
    public Action<FirebaseUser> onUserAuth;
    public Action<string> onLeagueIdChange;
    public Action<string> onLeagueDataChange;
    public Action<string> onRewardChange;
    public FirebaseUser user;


    FirebaseAuth auth;
    DatabaseReference userRef;
    DatabaseReference leagueRef;
    DatabaseReference rewardRef;

    Dictionary<string, object> playPayload;

    string leagueId;

    void Awake()
    {
        // A second instance logs an error and keeps the first as Instance, but still initializes
        // its own fields.
        if (Instance != null)
        {
            Debug.LogError("More than one instance of League");
        }
        else
        {
            Instance = this;
        }
        auth = FirebaseAuth.DefaultInstance;
        this.playPayload = new Dictionary<string, object>();
    }

    // Start is called before the first frame update
    void Start()
    {
        auth.SignInAnonymouslyAsync().ContinueWithOnMainThread(SignInCallBack);
    }

    private void SignInCallBack(System.Threading.Tasks.Task<FirebaseUser> task)
    {
        // On cancel or fault, user is left unchanged and no listeners are registered.
        if (task.IsCanceled)
        {
            Debug.LogError("SignInAnonymouslyAsync was canceled.");
            return;
        }
        if (task.IsFaulted)
        {
            Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
            return;
        }

        user = task.Result;
        this.onUserAuth(user);
        Debug.LogFormat("User signed in successfully: {0} ({1})",
            user.DisplayName, user.UserId);

        // Registered only after user is set, since the listener path uses the user id.
        RegisterUserDataCallback();


    }

    internal void Play(int score)
    {
        // Scores sent before sign-in completes, or after Relogin clears the user, are ignored.
        if (user == null)
        {
            return;
        }

        // One payload dictionary is reused, and each call overwrites both fields.
        this.playPayload["name"] = Interface.playerName;
        this.playPayload["score"] = score;


        var dbReference = FirebaseDatabase.DefaultInstance.RootReference;
        // The write task is not awaited, so a failure here is not reported.
        dbReference.Child("gameInbox").Child(this.user.UserId).SetValueAsync(playPayload);
        Debug.Log("Play click");
    }

    private void RegisterLeagueCallback()
    {
        if (user == null || leagueId == null)
        {
            Debug.LogError("League callback: Not logged in, or no leagueId");
            return;
        }
        // Detaching first keeps exactly one league listener, even when leagueId changes.
        if (this.leagueRef != null)
        {
            leagueRef.ValueChanged -= OnLeagueUpdate;
        }
        leagueRef = FirebaseDatabase.DefaultInstance.GetReference("leagues").Child(leagueId);
        leagueRef.ValueChanged += OnLeagueUpdate;

    }

    void OnLeagueUpdate(System.Object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        // Example: {a:{name:"X",score:50}, b:{score:80}} seen by user b becomes "-->b: 80\nX:
        // 50\n". A row with no name falls back to its key.
        var newRankingData = (Dictionary<string, System.Object>)args.Snapshot.Value;

        var dataDict = new Dictionary<string, ScoreName>();

        foreach (var key in newRankingData.Keys)
        {
            var d = (Dictionary<string, System.Object>)(newRankingData[key]);
            string name = string.Empty;
            if (d.ContainsKey("name"))
            {
                name = d["name"].ToString();
            }
            // The score is parsed from its string form, and a row without "score" throws here.
            dataDict.Add(key, new ScoreName(name, key, int.Parse(d["score"].ToString())));
        }

        var result = new StringBuilder();
        // OrderByDescending is stable, so tied scores keep the dictionary's enumeration order.
        var scores = dataDict.OrderByDescending((pair) => pair.Value.score);
        foreach (var row in scores)
        {
            if (row.Key == user.UserId)
            {
                result.Append("-->");
            }
            if (row.Value.userName != string.Empty)
            {
                result.Append(row.Value.userName);
            }
            else
            {
                result.Append(row.Key);
            }
            result.Append(": ");
            result.Append(row.Value.score);
            result.Append("\n");
        }
        this.onLeagueDataChange(result.ToString());
    }

    private void RegisterUserDataCallback()
    {
        if (user == null)
        {
            Debug.LogError("League callback: Not logged in");
            return;
        }
        if (userRef != null)
        {
            userRef.ValueChanged -= OnUserDataChange;
        }
        userRef = FirebaseDatabase.DefaultInstance.GetReference("users").Child(user.UserId);
        userRef.ValueChanged += OnUserDataChange;
    }

    void OnUserDataChange(System.Object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        // A user with no record yet gets no league or reward listeners until one appears.
        if (args.Snapshot.Exists)
        {
            var resultDict = (Dictionary<string, System.Object>)args.Snapshot.Value;
            leagueId = (string)resultDict["leagueId"];
            onLeagueIdChange(leagueId);
            // Both listeners are re-registered on every change to the user record, even if
            // leagueId is the same.
            RegisterLeagueCallback();
            RegisterRewardCallback();
        }
    }


    private void RegisterRewardCallback()
    {
        if (user == null)
        {
            Debug.LogError("League callback: Not logged in");
            return;
        }
        if (rewardRef != null)
        {
            rewardRef.ValueChanged -= OnRewardChange;
        }
        rewardRef = FirebaseDatabase.DefaultInstance.GetReference("reward").Child(user.UserId);
        rewardRef.ValueChanged += OnRewardChange;
    }

    private void OnRewardChange(System.Object sender, ValueChangedEventArgs args)
    {
        if (hasDBError(args))
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        if (isSnapshoeExists(args))
        {
            Debug.Log("League - reward snapshot exists");

            InvokeOnReward(args);
        }
    }

    private void InvokeOnReward(ValueChangedEventArgs args)
    {
        // Passed on as raw JSON, so parsing is left to the subscriber.
        var resultValue = args.Snapshot.GetRawJsonValue();
        Debug.Log("RewardData " + resultValue);
        if (this.onRewardChange != null)
        {
            this.onRewardChange(resultValue);
        }
    }

    private static bool isSnapshoeExists(ValueChangedEventArgs args)
    {
        // Returns false when args is null.
        return args != null && args.Snapshot.Exists;
    }

    private static bool hasDBError(ValueChangedEventArgs args)
    {
        return args.DatabaseError != null;
    }

    public void Relogin()
    {
        // The userRef and rewardRef listeners stay attached until the next sign-in re-registers
        // and replaces them.
        FirebaseAuth.DefaultInstance.SignOut();
        this.leagueId = null;
        this.user = null;
        // The old league's rows have no user to mark until the new sign-in registers again.
        if (this.leagueRef != null)
        {
            leagueRef.ValueChanged -= OnLeagueUpdate;
        }
        auth.SignInAnonymouslyAsync().ContinueWithOnMainThread(SignInCallBack);
    }
}
