/*
 * Sets up the daily tasks and keeps the DailySlider panel in step with them. Awake builds five
 * DailyBase tasks into a DailyHolder, then shows the holder's description and stamp index. Other
 * code reports progress through the static Instance with IncDaily. A claim is made with
 * TryUnlockDaily and completed with SetRewardGiven, and both paths refresh the description when
 * the holder reports a new day. While the panel is enabled and today's task is done, Update
 * refreshes the countdown at most once a second. dailySlider must be assigned before Awake, since
 * InitDaily writes to it.
 */
using MySoomla.Store;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class DailyManager : MonoBehaviourEvent {

    public DailySlider dailySlider;

    public static DailyManager Instance;

    private DailyHolder holder;
    private bool isShowing;
    private float lastUpdate;


    void Awake()
    {
        // Each Awake overwrites the static, so the last DailyManager to wake is the one that
        // IncDaily callers reach.
        Instance = this;

        InitDaily();

        RegisterEvents(
            new KGEvent(Events.StartGame, OnGameStart)
        );
    }

    void InitDaily()
    {
        var dChangeLane = new DailyBase(DailyEnum.ChangeLane, "Change lane 4 times in single game", false, 4);
        var dDistance = new DailyBase(DailyEnum.Distance, "Drive 60 meters in single game", false, 60);

        var dDistanceSum = new DailyBase(DailyEnum.DistanceSum, "Drive 200 meters in total", true, 200);
        var dChangeLaneSum = new DailyBase(DailyEnum.ChangeLaneSum, "Change lane 15 times in total", true, 15);
        var dGameCountSum = new DailyBase(DailyEnum.GameCountSum, "Play 10 games", true, 10);

        var dList = new DailyBase[] {
            dDistance,
            dDistanceSum, dChangeLane, dChangeLaneSum, dGameCountSum
        };
        holder = new DailyHolder(dList);

        dailySlider.SetDiscription(holder.GetCurDiscription());
        dailySlider.SetCurrentStamp(holder.DailyIndex());

        // If today's task is already finished, this replaces the description just set with the
        // wait message.
        FinishedCheck();
    }

    public void IncDaily(DailyEnum dailyType,int amount = 1)
    {
        holder.IncCount(dailyType, amount);
    }

    public DailyReward TryUnlockDaily()
    {
        // The reward state is read before FinishedCheck runs, and FinishedCheck only changes the
        // panel text.
        var hasReward = holder.shouldGiveReward();

        FinishedCheck();

        if(hasReward)
        {
            return holder.GetCurrentReward();
        }
        else
        {
            // With no reward to give, the day may have rolled over, so the description is
            // refreshed in case a new task started.
            NewDayCheck();
            return DailyReward.NoReward;
        }

    }

    private void FinishedCheck()
    {
        var isFinished = holder.IsFinishedTotay();

        if(isFinished)
        {
            dailySlider.SetDiscription("Come back later");
        }
    }

    public void SetRewardGiven()
    {
        holder.SetRewardGiven();

        // The new-day check runs after the reward is marked as given, so the stamp that follows
        // reflects the holder's updated index.
        NewDayCheck();

        dailySlider.SetCurrentStamp(holder.DailyIndex());
    }

    private void NewDayCheck()
    {
        if(holder.CheckNewDay())
        {
            dailySlider.SetDiscription(holder.GetCurDiscription());
        }
    }

    // Event handlers

    private void OnGameStart()
    {
        holder.OnGameStart();        
    }

    protected override void onenable()
    {
        isShowing = true;
    }

    public void OnDisable()
    {
        isShowing = false;
    }

    private void Update()
    {
        // lastUpdate throttles this block. For example, with lastUpdate at 10.0 a frame at 10.5 is
        // skipped and a frame at 11.1 runs. The bangs flag is read after NewDayCheck, so it shows
        // as soon as a new task is available.
        if(isShowing && holder.IsFinishedTotay() && Time.time - lastUpdate > 1)
        {
            NewDayCheck();
            dailySlider.SetButtonText(holder.TimeToNewDaily(), !holder.IsFinishedTotay());
            lastUpdate = Time.time;
        }
    }
}
