/*
 * Client side of an online score league, using Firebase anonymous auth and database listeners.
 * SignIn or Relogin authenticates the user. The sign-in callback then builds the daily and global
 * LeagueList objects and a RefManager, whose listeners feed the handlers below. Scores leave
 * through ReportScore as a payload written to an inbox. The handlers turn incoming snapshots into
 * status changes and calls to the public Action fields. ReportScore does nothing until sign-in has
 * set userId, and CheckDBError turns any database error into the Error status.
 */
using Firebase.Auth;
using Firebase.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class League
{

    /// <summary>
    /// Holds the last value passed to SetStatus; onStatusChange fires on every call, even when the
    /// status repeats.
    /// </summary>
    public LeagueStatus status;
    public Action<LeagueStatus> onStatusChange;
    public Action<int, int, List<ScoreName>> onListUpdate;

    public Action<List<ScoreName>, int> onGlobalListUpdate;
    public Action<string, int, int> onGlobalPlaceUpdate;

    public Action<long> onLeagueTimestampChange;

    FirebaseAuth auth;

    //League related
    LeagueList dailyList;
    LeagueList globalList;
    LeagueRewards leagueRewards;
    
    RefManager refManager;

    string userId;
    string userName;

    /// <summary>
    /// Used once, when the user record turns out empty, to report the locally kept score instead of
    /// setting Error.
    /// </summary>
    bool firstTime;
    /// <summary>
    /// Highest score sent since the last sign-in or user-data update; both of those reset it to 0.
    /// </summary>
    int bestScore;

    /// <summary>
    /// The same dictionary is reused for every report, so a key written once, such as nameChange,
    /// stays in all later payloads.
    /// </summary>
    Dictionary<string, object> playPayload;

    bool nameChangePending;

    string leagueId;


    /// <summary>
    /// OnNewReward is only handed to LeagueRewards; no network work starts until SignIn is called.
    /// </summary>
    public League(
        string userName,
        bool firstTime,
        Action<int, int, int> OnNewReward
        )
    {
        auth = FirebaseAuth.DefaultInstance;
        playPayload = new Dictionary<string, object>();

        leagueRewards = new LeagueRewards(OnNewReward);

        this.userName = userName;
        this.firstTime = firstTime;
        bestScore = 0;

        nameChangePending = false;
    }

    /// <summary>
    /// The new name goes out with the next ReportScore, which is then forced whatever the score.
    /// </summary>
    public void SetName(string userName)
    {
        this.userName = userName;
        nameChangePending = true;
    }

    public void SignIn() {

        SetStatus(LeagueStatus.Loading);

        auth.SignInAnonymouslyAsync().ContinueWithOnMainThread(SignInCallBack);
    }

    public void ReportScore(int score, bool force=false) {
        
        // userId is set only by SignInCallBack, so scores given before sign-in are dropped.
        if (userId == null) return;
        if (nameChangePending) force = true;

        // Example: with bestScore 500 and more than 120000 ticks left, 400 is dropped unless
        // forced, while 600 is sent and becomes bestScore. With 120000 or fewer ticks left, every
        // score is sent.
        bool isOk = (TimeConverter.TicksLeft() > 120000);
        if (!force && bestScore >= score && isOk) {
            return;
        }

        playPayload["name"] = userName;
        playPayload["score"] = score;
        playPayload["timestamp"] = TimeConverter.CurTimestamp();

        if (nameChangePending){
            playPayload["nameChange"] = true;
            nameChangePending = false;
        }

        if (score > bestScore)
             bestScore = score;
        
        Debug.LogFormat("League:: Report score: {0}, name = {1}", score, userName);

        refManager.WriteToInbox(playPayload);
    }


    private void SetStatus(LeagueStatus newStatus)
    {
        status = newStatus;
        if (onStatusChange != null) onStatusChange(status);
    }

    // SignIn Callback
    void SignInCallBack(System.Threading.Tasks.Task<FirebaseUser> task)
    {
        // On failure no user id or listeners are set up, so ReportScore keeps returning early.
        if (task.IsCanceled || task.IsFaulted)
        {
            // Handle the error...
            if (task.IsCanceled)
                Debug.Log("League:: SignInAnonymouslyAsync was canceled.");
            else Debug.Log("League:: SignInAnonymouslyAsync encountered an error: " + task.Exception);

            SetStatus(LeagueStatus.Error);
            return;
        }

        Firebase.Auth.FirebaseUser newUser = task.Result;
        userId = newUser.UserId;

        bestScore = 0;


        /* After we log in we can construct db */
        dailyList = new LeagueList(userId, "score");
        globalList = new LeagueList(userId, "sum");

        refManager = new RefManager(
            userId,
            OnUserDataChange,
            OnLeagueUpdate,
            OnRewardChange,
            OnGlobalUpdate,
            OnGlobalPlaceUpdate);

        // Try to register reward callback, continue regardless
        refManager.RegisterRewardCalback();

        refManager.RegisterUserDataCallback();
        refManager.RegisterGlobalLeagueCallback();
        refManager.RegisterGlobalPlaceCallback();

        refManager.SetInboxRef();
    }

    /// <summary>
    /// Unlike SignIn, this does not set the Loading status; clearing userId makes ReportScore
    /// ignore scores until the new sign-in completes.
    /// </summary>
    public void Relogin()
    {
        FirebaseAuth.DefaultInstance.SignOut();
        userId = null;
        bestScore = 0;

        auth.SignInAnonymouslyAsync().ContinueWithOnMainThread(SignInCallBack);
    }

    void OnUserDataChange(object sender, Firebase.Database.ValueChangedEventArgs args)
    {
        Debug.Log("League:: OnUserDataChange");
        if (args == null || CheckDBError(args.DatabaseError)) return;

        if (args.Snapshot != null && args.Snapshot.Exists) {
            var info = GetSnapshotValue(args);
            // A record missing leagueId or timestamp is ignored, with no status change.
            if (!isLeagueDataExists(info))
            {
                return;
            }

            // This also stores leagueId, which the listener registration below needs.
            long timestamp = ExtractLeagueData(info);
            
            if (onLeagueTimestampChange != null)
                onLeagueTimestampChange(timestamp);


            refManager.RegisterLeagueCallback(leagueId);
            // Probably wiped without reporting
            bestScore = 0;
            // An overdue league gets a forced report of 0, so a payload is still written even
            // though bestScore was just reset.
            if (TimeConverter.isTimestampOverdue(timestamp)) {
                Debug.Log("League is Old, reporting score=0");
                ReportScore(0, true);
            }

        } else if (firstTime) {
            /*If we've just installed the update and havenot got the league => report player score - don't write*/
            ReportScore(Mathf.FloorToInt(ScoreManager.score));
            // Cleared so that a later empty record leads to the Error status instead of another
            // report.
            firstTime = false;  // Just in case
        } else SetStatus(LeagueStatus.Error);

    }

    bool isLeagueDataExists(Dictionary<string, object> leagueData)
    {
        // Both keys must exist. ExtractLeagueData casts leagueId to string and timestamp to long,
        // so a value of another type would throw there.
        return leagueData.ContainsKey("leagueId") && leagueData.ContainsKey("timestamp");
    }

    long ExtractLeagueData(Dictionary<string, object> leagueData)
    {
        leagueId = ((string)leagueData["leagueId"]);
        return (long)leagueData["timestamp"];
    }

    private static Dictionary<string, object> GetSnapshotValue(Firebase.Database.ValueChangedEventArgs args)
    {
        return (Dictionary<string, object>)args.Snapshot.Value;
    }

    internal void Relink()
    {
        // leagueId is only set inside a refManager listener, so a non-empty id also means
        // refManager exists.
        if (leagueId == null || leagueId == string.Empty) return;
        Debug.Log("Relink");
        refManager.RegisterLeagueCallback(leagueId);
    }

    void OnLeagueUpdate(object sender, Firebase.Database.ValueChangedEventArgs args)
    {
        if (CheckDBError(args.DatabaseError)) return;

        if (args.Snapshot.Exists)
        {
            var sl = (Dictionary<string, object>)args.Snapshot.Value;
            Debug.LogFormat("League:: Recieved League update, count: {0}", sl.Count);
            dailyList.UpdateList(sl);
            if (onListUpdate != null)
            {
                onListUpdate(dailyList.GetPlayerIndex(), dailyList.GetChangeIndexStatus(), dailyList.GetList());
            }
            // Ready is set after the UI callback, so anything reacting to the status sees the list
            // already updated.
            SetStatus(LeagueStatus.Ready);
        }
        else SetStatus(LeagueStatus.Error);
    }

    void OnGlobalPlaceUpdate(object sender, Firebase.Database.ValueChangedEventArgs args)
    {
        Debug.Log("League:: OnGlobalPlaceUpdate");
        if (CheckDBError(args.DatabaseError)) return;

        if (args.Snapshot != null && args.Snapshot.Exists && args.Snapshot.Value != null)
        {
            var sl = (Dictionary<string, object>)args.Snapshot.Value;
            Debug.LogFormat("League:: Recieved Global place update");
            foreach (KeyValuePair<string, object> p in sl) {
                Debug.LogFormat("League GlobalPos:: k={0}, v={1}", p.Key.ToString(), p.Value.ToString());
            }
            // All three of sum, place and name are required. Numbers are parsed from their string
            // form: a stored sum of 1500 becomes "1500", then 1500.
            if (onGlobalPlaceUpdate != null && sl.ContainsKey("sum") && sl.ContainsKey("place") && sl.ContainsKey("name"))
            {
                onGlobalPlaceUpdate(
                    (string)sl["name"],
                    int.Parse(sl["sum"].ToString()),
                    int.Parse(sl["place"].ToString()));
                
            }
        }
        else { Debug.Log("League:: No Global Position!"); }
    }

    void OnGlobalUpdate(object sender, Firebase.Database.ValueChangedEventArgs args)
    {
        Debug.Log("League:: OnGlobalLeagueUpdate");
        if (CheckDBError(args.DatabaseError)) return;

        // Unlike OnLeagueUpdate, a missing global snapshot changes no status.
        if (args.Snapshot.Exists)
        {
            var sl = (Dictionary<string, object>)args.Snapshot.Value;
            Debug.LogFormat("League:: Recieved Global League update, count: {0}", sl.Count);
            globalList.UpdateList(sl);
            Debug.Log(globalList);
            if (onGlobalListUpdate != null)
                onGlobalListUpdate(globalList.GetList(), globalList.GetPlayerIndex());
        }
    }

    void OnRewardChange(object sender, Firebase.Database.ValueChangedEventArgs args) {       
        if (args == null || CheckDBError(args.DatabaseError)) return;

        // Rewards update only from an existing snapshot, but a reward read error still sets Error
        // through CheckDBError.
        if (args.Snapshot != null && args.Snapshot.Exists && leagueRewards != null)
        {
            leagueRewards.Update(GetSnapshotValue(args));
        }
        
    }

    // Check whether database caught error, return true if it's true
    bool CheckDBError(Firebase.Database.DatabaseError dbError) {
        // A true result means Error is already set and the calling handler stops processing the
        // snapshot.
        if (dbError == null) return false;

        Debug.LogError(dbError.Message);
        SetStatus(LeagueStatus.Error);
        return true;
    }
}
