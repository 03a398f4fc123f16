/*
 * Base class and subclasses for one-time link rewards, where each subclass supplies a link, an
 * analytics name and a stored claimed flag. Every press logs an analytics event, plays a sound and
 * opens the link. Only the first press stores the flag and, one second later, adds 100 coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using MySoomla.Store;

public abstract class RateRewards
{
	private const int rewardAmount = 100;
	private const float delay = 1f;
	protected string url;
	protected string name;
	
	private MonoBehaviour coroutineParent;

	protected abstract void Setup();
	protected abstract void SetReward();
	public abstract bool hasReward();

	public RateRewards(MonoBehaviour coroutineParent)
	{
		this.coroutineParent = coroutineParent;
		// Calls the subclass override from the base constructor; this works because subclasses
		// only assign fields there and their own constructors do nothing else.
		Setup();
	}

	public void GiveReward()
	{
		string eventLable = "rewardButtonPress";

		var analiticsParams = new Dictionary<string, object>();
		analiticsParams.Add("button", name);

		Analytics.CustomEvent(eventLable, analiticsParams);

		SoundManager.Instance.PlayButtonSound();
		Application.OpenURL(url);
		if (!hasReward())
		{
			// The flag is stored before the coins arrive, so a second press within the delay
			// cannot grant twice.
			SetReward();
			// The coroutine runs on the given MonoBehaviour, so that object must stay active until
			// the delay ends.
			coroutineParent.StartCoroutine(DelayedReward());
		}
	}

	private IEnumerator DelayedReward()
	{
		yield return new WaitForSeconds(delay);
		StoreInventory.GiveItem
		(
			TrafficAssets.COIN_CURRENCY.ItemId,
			rewardAmount
		);
	}
}

public class FaceBookReward : RateRewards
{
	public FaceBookReward(MonoBehaviour coroutineParent) : base(coroutineParent) {}

	protected override void Setup()
	{
		url = "https://www.facebook.com/kiarygames";
		name = "Facebook_reward";
	}

	/// <summary>
	/// True once this reward has been claimed, read from Storage.
	/// </summary>
	public override bool hasReward()
	{
		return Storage.GetFaceBookReward();
	}

	protected override void SetReward()
	{
		Storage.SetFaceBookReward();
	}

}

public class TwitterReward : RateRewards
{
	public TwitterReward(MonoBehaviour coroutineParent) : base(coroutineParent) {}

	protected override void Setup()
	{
		url = "https://twitter.com/CalsazaGames";
		name = "Twitter_reward";
	}

	public override bool hasReward()
	{
		return Storage.GetTwitterReward();
	}
	protected override void SetReward()
	{
		Storage.SetTwitterReward();
	}

}

public class StoreRateReward : RateRewards
{
	public StoreRateReward(MonoBehaviour coroutineParent) : base(coroutineParent) {}

	protected override void Setup()
	{
		url =
			"https://play.google.com/store/apps/details?id=com.kiarygames.traffic&referrer=utm_source%3Dtraffic%26utm_medium%3Dapp%26utm_campaign%3Dreview";
		name = "StoreRate_reward";
	}

	public override bool hasReward()
	{
		return Storage.GetRateReward();
	}

	protected override void SetReward()
	{
		Storage.SetRateReward();
	}

}
