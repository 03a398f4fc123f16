/*
 * Subscribes caller-supplied ValueChanged handlers to Firebase Realtime Database locations for one
 * user: their user record, reward node, global league entry, the global top-100 query and a chosen
 * league. Each Register method first detaches the handler from the location stored earlier and
 * then subscribes to the new one, so calling it again moves the subscription instead of adding a
 * duplicate. The references are static, so they are shared across every RefManager instance.
 * Writes go to the user's game inbox once SetInboxRef has been called.
 */
using Firebase.Database;

using System;
using System.Collections.Generic;
using UnityEngine;

public class RefManager
{
    /// <summary>
    /// Static fields: they outlive a single instance, and a new instance's Register call detaches
    /// from the location a previous instance stored.
    /// </summary>
    static DatabaseReference userRef;
    static DatabaseReference leagueRef;
    static DatabaseReference rewardRef;
    static DatabaseReference inboxRef;
    static DatabaseReference globalPlaceRef;
    static Query globalRef;

    EventHandler<ValueChangedEventArgs> OnUserDataChange;
    EventHandler<ValueChangedEventArgs> OnLeagueUpdate;

    EventHandler<ValueChangedEventArgs> OnRewardChange;
    EventHandler<ValueChangedEventArgs> OnGlobalChange;
    EventHandler<ValueChangedEventArgs> OnGlobalPlaceChange;

    string userId;

    /// <summary>
    /// Only stores the handlers and id. Nothing is subscribed until a Register method is called.
    /// </summary>
    public RefManager(string userId, EventHandler<ValueChangedEventArgs> OnUserDataChange, EventHandler<ValueChangedEventArgs> OnLeagueUpdate,
                    EventHandler<ValueChangedEventArgs> OnRewardChange, EventHandler<ValueChangedEventArgs> OnGlobalChange, EventHandler<ValueChangedEventArgs> OnGlobalPlaceChange)
    {
        this.OnUserDataChange = OnUserDataChange;
        this.OnLeagueUpdate = OnLeagueUpdate;
        this.OnRewardChange = OnRewardChange;
        this.OnGlobalChange = OnGlobalChange;
        this.OnGlobalPlaceChange = OnGlobalPlaceChange;
        this.userId = userId;
    }

    public void RegisterGlobalLeagueCallback()
    {
        Debug.LogFormat("Register global league callback, user: {0}", userId);

        if (globalRef != null)
        {
            globalRef.ValueChanged -= OnGlobalChange;
        }

        // Ordering by "sum" and taking the last 100 gives the 100 entries with the highest sums,
        // returned in ascending order.
        globalRef = FirebaseDatabase.DefaultInstance.GetReference("globalLeague").OrderByChild("sum").LimitToLast(100);
        globalRef.ValueChanged += OnGlobalChange;
    }

    public void RegisterGlobalPlaceCallback()
    {
        Debug.LogFormat("Register global place callback, user: {0}", userId);

        if (globalPlaceRef != null)
        {
            globalPlaceRef.ValueChanged -= OnGlobalPlaceChange;
        }

        // Watches only this user's own entry under globalLeague, separately from the top-100
        // query.
        globalPlaceRef = FirebaseDatabase.DefaultInstance.GetReference("globalLeague").Child(userId);
        globalPlaceRef.ValueChanged += OnGlobalPlaceChange;
    }

    public void RegisterUserDataCallback()
    {
        Debug.LogFormat("Register user callback : {0}", userId);

        if (userRef != null)
        {
            userRef.ValueChanged -= OnUserDataChange;
        }

        userRef = FirebaseDatabase.DefaultInstance.GetReference("users").Child(userId);
        userRef.ValueChanged += OnUserDataChange;
    }

    public void RegisterRewardCalback()
    {
        Debug.LogFormat("Register reward callback, user: {0}", userId);
        if (rewardRef != null)
        {
            rewardRef.ValueChanged -= OnRewardChange;
        }

        rewardRef = FirebaseDatabase.DefaultInstance.GetReference("reward").Child(userId);
        rewardRef.ValueChanged += OnRewardChange;
    }

    /// <summary>
    /// Each call replaces the previous league subscription, so only one league is watched at a
    /// time.
    /// </summary>
    public void RegisterLeagueCallback(string leagueId)
    {
        Debug.LogFormat("Register callback to leagueId: {0}", leagueId);

        if (leagueRef != null)
        {
            leagueRef.ValueChanged -= OnLeagueUpdate;
        }

        leagueRef = FirebaseDatabase.DefaultInstance.GetReference("leagues").Child(leagueId);
        leagueRef.ValueChanged += OnLeagueUpdate;
    }

    /// <summary>
    /// SetInboxRef must run first, or inboxRef is null. The write is started and not awaited, so
    /// this returns before the database confirms it.
    /// </summary>
    public void WriteToInbox(Dictionary<string, object> playPayload)
    {
        inboxRef.SetValueAsync(playPayload);
    }

    public void SetInboxRef()
    {
        // Builds the path gameInbox/<userId> from the root reference.
        inboxRef = FirebaseDatabase.DefaultInstance.RootReference.Child("gameInbox").Child(userId);
    }

    public void WriteToInbox()
    {
    }
}
