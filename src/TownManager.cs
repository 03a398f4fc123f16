using System;
using UnityEngine;

/// <summary>
/// Road pieces and missions of each town, indexed like TrafficAssets.GetTowns. Builds the current
/// town's road when a new player car is created.
/// </summary>
public class TownManager : MonoBehaviourEvent
{
    [Serializable]
    public class Town
    {
        public GameObject baseBlock;
        public GameObject[] roadPrefabs;
        /// <summary>
        /// Towns 3 and 4 hold one mission, whose prefab RoadCreator repeats.
        /// </summary>
        public Mission[] missions;
    }

    public Town[] towns;

    private RoadCreator roadCreator;

    private void Awake()
    {
        RegisterEvents(new KGEvent<RebornStruct>(Events.PlayerCarCreate, OnPlayerCarCreate));

        roadCreator = GetComponent<RoadCreator>();
    }

    private void OnPlayerCarCreate(RebornStruct reborn)
    {
        // A reborn keeps the road the player is on.
        if (!reborn.isReborn)
        {
            roadCreator.Initialise();
        }
    }

    public GameObject GetBaseBlock()
    {
        return towns[Storage.GetCurTownInd()].baseBlock;
    }

    public GameObject[] GetRoadPrefabs()
    {
        return towns[Storage.GetCurTownInd()].roadPrefabs;
    }

    public Mission[] GetMissions()
    {
        return towns[Storage.GetCurTownInd()].missions;
    }
}
