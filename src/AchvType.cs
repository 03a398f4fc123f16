/// <summary>
/// Achievement kinds; the names are part of the storage keys, so renaming one loses progress.
/// </summary>
public enum AchvType
{
    BuyCar,
    Missions,
    GameCount,
    ChangeLane,
    ChangeLaneSum,
    Distance,
    DistanceSumReward,
    DistanceReward,
    ChangeLaneReward,
    MedalsCount
}
