/*
 * At the end of a run this grants the day's quest reward, turns the score into coins, shows the
 * score and a high-score flag, and rolls an odometer up to the coin total. Coins are paid through
 * AddCoins, which runs right away, when the odometer finishes and on disable. A flag lets only the
 * first of those calls pay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MySoomla;
using MySoomla.Store;

public class EndPlayScoreManager : MonoBehaviour
{
    public float displayTime;
    public float scoreToCoinCoeff;
    public float wrongScoreToCoinCoeff;

    public Text scoreText;
    public Text dailyRewardText;
    Odometr odometr;
    float earnedCoins;
    public Text floatingCoins;
    public Animator anim;
    public Animator dailyCoinAnim;
    public GameObject hiScoreFlag;

    private bool hasGivenCoins;
    private bool hasGivenDailyCoins;

    void Awake()
    {
        odometr = GetComponent<Odometr>();
    }

    public void ShowEndGameCoins()
    {
        hasGivenCoins = false;
        hasGivenDailyCoins = false;

        // The day's quest reward: the tank, or the coins its name says (Reward75 pays 75).
        DailyReward daily = DailyManager.Instance.TryUnlockDaily();
        dailyRewardText.text = string.Empty;
        // A tank reward gives one "Tank_id" item and sets no coin text; any reward other than
        // NoReward is then marked as given.
        if (daily == DailyReward.RewardTank)
        {
            StoreInventory.GiveItem("Tank_id", 1);
        }
        else if (daily != DailyReward.NoReward)
        {
            string coins = daily.ToString().Substring("Reward".Length);
            StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, int.Parse(coins));
            dailyRewardText.text = "+" + coins;
        }
        if (daily != DailyReward.NoReward)
        {
            DailyManager.Instance.SetRewardGiven();
        }

        DisplayErnedCoins(ScoreManager.score);
    }

    public void DisplayErnedCoins(float score)
    {
        float mult = IsDoubleCoinCar() ? 2f : 1f;

        int roundedScore = Mathf.FloorToInt(score);

        // City3 uses its own coefficient. For example, a score of 250 with a double-coin car and a
        // coefficient of 0.1 earns 50 coins.
        earnedCoins = score * mult * (Storage.GetCurTownInd() == (int)TrackEnum.City3
                                      ? wrongScoreToCoinCoeff
                                      : scoreToCoinCoeff);

        scoreText.text = roundedScore.ToString();

        if (roundedScore >= 10000)
        {
            scoreText.fontSize = 125;
        }
        else
        {
            scoreText.fontSize = 150;
        }

        hiScoreFlag.SetActive(Storage.isNewHighScore(roundedScore));

        // Below one coin nothing is animated or paid here; paying drops the fraction, so 49.8
        // gives 49.
        if (earnedCoins >= 1)
        {
            floatingCoins.text = "+" + Mathf.FloorToInt(earnedCoins).ToString();
            anim.SetTrigger("CoinMove");

            AddCoins();
            StartCoroutine(RotateOdometr());
        }
    }

    bool IsDoubleCoinCar()
    {
        int carInd = Storage.GetCurCarInd();
        // Loads the car list asset from Resources on each call and indexes it by the stored car
        // index.
        CarList carList = Resources.Load<CarList>("CarArray");

        return carList.carArray[carInd].isDoubleCoin;
    }

    void AddCoins()
    {
        // Once set, the flag stops later calls from paying again until ShowEndGameCoins clears it.
        if (!hasGivenCoins)
        {
            StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, Mathf.FloorToInt(earnedCoins));
            hasGivenCoins = true;
        }
    }

    void OnDisable()
    {
        AddCoins();
    }

    IEnumerator RotateOdometr()
    {
        float t = 0;
        // The odometer counts linearly from 0 to the earned coins over displayTime seconds, then
        // lands on the whole number. For example, 50 coins over 2 s shows 25 after 1 s.
        while (t < displayTime)
        {
            SetScore(t / displayTime * earnedCoins);
            t += Time.deltaTime;

            yield return null;
        }
        SetScore(Mathf.FloorToInt(earnedCoins));
        AddCoins();
    }

    void SetScore(float curScore)
    {
        odometr.SetValue(curScore);
    }
}
