/*
 * Drives the reward buttons. Each index maps to one RateRewards entry and one coin label, and
 * claimed rewards hide their label. The counter shows how many rewards remain unclaimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateButtonsManager : MonoBehaviour
{
	public GameObject[] rewardCoinLablel;
	public Text rewardCountText;

	private RateRewards[] rateRewardsArray;

	private void Start()
	{
		InitRewards();
		UpdateRewardCount();
		UpdateRewardLabels();
	}

	private void InitRewards()
	{
		// This order sets the button indices: 0 TwitterReward, 1 FaceBookReward, 2
		// StoreRateReward; rewardCoinLablel must follow the same order.
		rateRewardsArray = new RateRewards[]
		{
			new TwitterReward(this),
			new FaceBookReward(this),
			new StoreRateReward(this)
		};
	}

	public void GiveReward(int rewardIndex)
	{
		Debug.LogFormat("Give reward index: {0}", rewardIndex);

		rateRewardsArray[rewardIndex].GiveReward();
		// The label is hidden on every press, even if the reward was already claimed.
		rewardCoinLablel[rewardIndex].SetActive(false);
		UpdateRewardCount();
	}

	private void UpdateRewardCount()
	{
		int count = GetRewardCount();
		rewardCountText.text = count.ToString();
	}

	private void UpdateRewardLabels()
	{
		for (int i = 0; i < rateRewardsArray.Length; i++)
		{
			if(rateRewardsArray[i].hasReward())
			{
				rewardCoinLablel[i].SetActive(false);
			}
		}
	}

	private int GetRewardCount()
	{
		int rewardCount = 0;

		for (int i = 0; i < rateRewardsArray.Length; i++)
		{
			// hasReward means already claimed, so only unclaimed rewards add to the count.
			rewardCount += rateRewardsArray[i].hasReward() ? 0 : 1;
		}
		return rewardCount;
	}
}
