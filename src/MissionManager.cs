using UnityEngine;
using MySoomla.Store;

/// <summary>
/// The current town's next mission. Completing it pays its reward and shows the mission after it
/// on the billboards.
/// </summary>
public class MissionManager : MonoBehaviourEvent
{
    [HideInInspector]
    public int curMission;
    [HideInInspector]
    public string curMissionText;
    [HideInInspector]
    public int curMissionReward;

    private TownManager townManager;

    private void Awake()
    {
        RegisterEvents(
            new KGEvent<RebornStruct>(Events.PlayerCarCreate, OnPlayerCarCreate),
            new KGEvent<int>(Events.MissionTrigger, OnMissionTrigger)
        );

        townManager = GetComponent<TownManager>();
    }

    private void OnPlayerCarCreate(RebornStruct reborn)
    {
        LoadMission(Storage.GetCurMissionInTown(Storage.GetCurTownInd()));
    }

    /// <summary>
    /// Past the last mission the text is empty and the reward 0.
    /// </summary>
    private void LoadMission(int index)
    {
        Mission[] missions = townManager.GetMissions();
        bool hasMission = index < missions.Length;

        curMission = index;
        curMissionText = hasMission ? missions[index].Disc : string.Empty;
        curMissionReward = hasMission ? missions[index].reward : 0;
    }

    private void OnMissionTrigger(int missionIndex)
    {
        // Only the current mission counts; one already done does nothing.
        if (missionIndex != curMission)
        {
            return;
        }

        StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, curMissionReward);
        AchvManager.Instance.IncAchv(AchvType.Missions);
        Storage.SetCurMissionInTown(Storage.GetCurTownInd(), curMission + 1);

        LoadMission(curMission + 1);
        EventManager.TriggerEvent(Events.NextMission, new MissionData(curMissionText, curMissionReward));
    }
}
