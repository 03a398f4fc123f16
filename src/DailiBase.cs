/*
 * Defines the daily quest kinds and rewards, plus DailyBase, which counts progress toward one
 * quest's target.
 */
using UnityEngine;


public enum DailyEnum {
	ChangeLane = 0,
	Distance = 1,
	DistanceSum = 2,
	ChangeLaneSum = 3,
	GameCountSum = 4
};

/// <summary>
/// DailyHolder casts day numbers straight to these values, so their order decides the reward for
/// each day.
/// </summary>
public enum DailyReward {
	Reward50 = 0,
	Reward75 = 1,
	Reward100 = 2,
	Reward125 = 3,
	Reward150 = 4,
	RewardTank = 5,
	Reward200 = 6,	//always reward
	NoReward = 7,
};


public class DailyBase {
	private int curCount;
	private int maxCount;
	private bool isIntegral;
	private bool isFinished;
	private DailyEnum dailyType;
	private string discription;

	public DailyBase (DailyEnum dailyType, string discription, bool isIntegral, int maxCount)
	{
		this.dailyType = dailyType;
		this.discription = discription;
		this.isIntegral = isIntegral;
		this.maxCount = maxCount;
		isFinished = false;
	}

	/// <summary>
	/// Non-integral quests always start from zero; integral ones take the saved count.
	/// </summary>
	public void InitDaliy(bool isFinished, int curCount=0) {
		this.isFinished=isFinished;
		if (isIntegral) {
			this.curCount = curCount;
		} else {
			this.curCount = 0;
		}
	}

	public bool IncCount(int amount=1) {
		curCount += amount;
		return CheckFinished ();
	}

	/// <summary>
	/// Once the target is reached, finished stays set until InitDaliy is called again.
	/// </summary>
	public bool CheckFinished() {
		if(isFinished) {
			return true;
		}

		isFinished = curCount >= maxCount;
		return isFinished;
	}

	public DailyEnum GetDailyType() {
		return dailyType;
	}

	/// <summary>
	/// Non-integral quests have to be completed within one game, so their count restarts each game.
	/// </summary>
	public void OnGameStart() {
		if (!isIntegral) {
			curCount = 0;
		}
	}

	public string GetDiscription() {
		return discription;
	}

}
