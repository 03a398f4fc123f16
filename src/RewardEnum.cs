/// <summary>
/// What a rewarded video pays.
/// </summary>
public enum RewardEnum
{
    MoneyReward,
    Reborn,
    Car
}
