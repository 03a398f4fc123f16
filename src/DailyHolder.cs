/*
 * Keeps one daily quest per calendar day and saves its progress through Storage. The constructor
 * indexes the given quests by type, then restores today's saved state or, if the save is from
 * another day, picks a new quest. Progress counts only for the active type until that quest
 * finishes; finishing sets a pending reward, which stays until SetRewardGiven advances dailyIndex,
 * the day counter that also selects the reward. CheckNewDay switches to a new quest when the date
 * has changed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using System;

public class DailyHolder {
    private Dictionary<DailyEnum, DailyBase> holder;
    private int dailyIndex,currentDay;
    private DailyBase curDaily;
    //we give the reward in main screen. isPendingReward indacates that there is pending reward
    private bool isPendingReward;

    public DailyHolder(params DailyBase[] arr) {
        holder = new Dictionary<DailyEnum, DailyBase>();

        for (int i = 0; i < arr.Length; i++) {
            // A later quest of the same type replaces an earlier one.
            holder[arr[i].GetDailyType()] = arr[i];
        }

        LoadData();
    }

    private void LoadData() {
        currentDay = Storage.GetLastDailyDay();
        dailyIndex = Storage.GetLastDailyIndex();
        DailyEnum type = Storage.GetLastDailyType();
        // The saved type has to be one of the given quests, or the dictionary lookup throws.
        curDaily = holder[type];

        if (currentDay == CurrentDay()) {
            int count = Storage.GetLastDailyCount();
            bool isFinished = Storage.GetLastDailyFinished();
            curDaily.InitDaliy(isFinished, count);
            isPendingReward = Storage.GetLastDailyPendingReward();
            Debug.Log("Daily: loading daily data, type:" + type + " index:" + dailyIndex + " isF:" + isFinished);
        } else {
            Debug.Log("Daily: data is too old");
            SetNewDaily();
        }
    }


    public void OnGameStart() {
        curDaily.OnGameStart();
    }

	/// <summary>
	/// Picks from all enum values; a roll equal to the last type moves on to the next one, so a
	/// repeat is impossible and that next type gets twice the chance: with last 2, a roll of 2 or 3
	/// both give 3.
	/// </summary>
	private int NonRepeatRandom(int last) {
		int count = Enum.GetNames (typeof(DailyEnum)).Length;
		int rnd = UnityEngine.Random.Range (0, count);
		if (rnd == last) {
			rnd = (rnd + 1) % count;
		}

		return rnd;
	}


    private void SetNewDaily() {
		int index = (int)curDaily.GetDailyType ();
		currentDay = CurrentDay ();
        isPendingReward = false;
		int rndIndex = NonRepeatRandom (index);


        DailyEnum newType = (DailyEnum)rndIndex;
        curDaily = holder[newType];
        curDaily.InitDaliy(false);

        // dailyIndex carries over across days; only SetRewardGiven advances it.
        Storage.SetLastDailyIndex(dailyIndex);
        Storage.SetLastDailyDay(currentDay);
        Storage.SetLastDailyType(newType);
        Storage.SetLastDailyCount(0);
        Storage.SetLastDailyFinished(false);
        Storage.SetLastDailyPendingReward(false);
        Debug.Log("Daily: Set new daily(" + rndIndex + "): " + curDaily.GetDailyType());
    }

    public void IncCount(DailyEnum dailyType, int amount) {
        if (!curDaily.CheckFinished()) {
            if (dailyType == curDaily.GetDailyType()) {
                // The stored count and the quest's own count are advanced side by side.
                Storage.SetLastDailyCount(Storage.GetLastDailyCount() + amount);
                if (curDaily.IncCount(amount)) {
                    isPendingReward = true;
                    Storage.SetLastDailyFinished(true);
                    Storage.SetLastDailyPendingReward(true);
                }
            }
        }
    }

    public bool shouldGiveReward() {
        return isPendingReward;
    }

    public int DailyIndex() {
        //index begin from 0 so added 1
        return dailyIndex + 1;
    }

    public void SetRewardGiven() {
        Analytics.CustomEvent("DailyFinised", new Dictionary<string, object>{
            { "index", dailyIndex.ToString()}});
        isPendingReward = false;
        Storage.SetLastDailyPendingReward(false);
        dailyIndex++;
        Storage.SetLastDailyIndex(dailyIndex);
    }

    private int CurrentDay() {
        // Day number counted from DateTime.MinValue using the local date, so it changes at local
        // midnight.
        return (DateTime.Today - DateTime.MinValue).Days;
    }

    public bool CheckNewDay() {
        bool isNewDay = currentDay != CurrentDay();
        if (isNewDay) {
            SetNewDaily();
        }
        return isNewDay;
    }

    public string TimeToNewDaily() {
        if (!curDaily.CheckFinished()) {
            return "Daily quest";
        }
        return TimeToNextDay();
    }

    private string TimeToNextDay() {
        DateTime now = DateTime.Now;
        // Time left until midnight: at 22:15:30 this gives 1 hour 44 min; during the last hour,
        // minutes and seconds are shown instead.
        int hour = (23 - now.Hour);
        int min = (59 - now.Minute);
        int sec = (59 - now.Second);

        string str = string.Empty;
        if (hour == 0) {
            str = min + " <size=20>min</size> " + sec + " <size=20>sec</size>";
        } else {
            str = hour + " <size=20>hour</size> " + min + " <size=20>min</size> ";
        }
        return str;
    }

    public bool IsFinishedTotay() {
        return curDaily.CheckFinished();
    }

    public string GetCurDiscription() {
        return "<size=34>DAY " + (dailyIndex + 1) + ":</size>  " + curDaily.GetDiscription();
    }

    /// <summary>
    /// dailyIndex 0 to 3 gives day 1 to 4, cast to Reward75 through Reward150; day 5 gives the
    /// tank, and every later day gives Reward200.
    /// </summary>
    public DailyReward GetCurrentReward() {
        DailyReward reward;
        int index = dailyIndex + 1;
        if (index < 5) {

            reward = (DailyReward)index;
        } else if (index == 5) {
            reward = DailyReward.RewardTank;
        } else {
            reward = DailyReward.Reward200;
        }
        Debug.Log("Current reward index " + index + " level:" + reward);
        return reward;
    }
}
