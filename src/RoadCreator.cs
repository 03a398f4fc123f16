/*
 * Builds a road along the x axis by chaining prefabs end to end as the player moves. Initialise
 * clears any old blocks, loads the current town's base block, road pieces and missions, and places
 * the base block. After that, each PlayerMove event that comes within spawnDistance of the last
 * spawn point adds one more piece at the previous piece's NextPosition child. Mission pieces
 * appear at their placeIndex, and the other pieces are random but never repeat the previous pick.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class RoadCreator : MonoBehaviourEvent
{
    public float spawnDistance;
    public Transform baseBlockPos;
    
    private Mission[] missionPrefabs;

    private GameObject[] randomPrefabs;
    private GameObject basePrefab;
    
    private int curIndex;
    private int nextMissionPrefabNum;
    /// <summary>
    /// Road index where the next scheduled mission goes; -1 means none is scheduled.
    /// </summary>
    private int nextMissionAtIndex;
    
    private GameObject lastSpawnedPrefab;
    private Vector3 lastPrefabPosition;

    private TownManager townManager;
    private MissionManager missionManager;

    /// <summary>
    /// Last random road index, which NonRepeatingRandm uses to avoid repeats.
    /// </summary>
    private int lastRnd;

    private void Awake()
    {
        RegisterEvents(new KGEvent<float>(Events.PlayerMove, OnPlayerMove));
        
        townManager = GetComponent<TownManager>();
        missionManager = GetComponent<MissionManager>();
    }

    private void Start()
    {

    }


    public void Initialise()
    {
        // Clears the previous road so Initialise can be run again, turned off at once so its weather
        // is off before the new road's starts.
        foreach (Transform child in baseBlockPos)
        {
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
        
        basePrefab = townManager.GetBaseBlock();
        randomPrefabs = townManager.GetRoadPrefabs();
        missionPrefabs = townManager.GetMissions();
        
        curIndex = 0;
        nextMissionPrefabNum = 0;

        // A mission is scheduled by placeIndex only when there are two or more missions; otherwise
        // -1 turns on the periodic City3 and City4 branches.
        if (missionPrefabs.Length > 1)
        {
            nextMissionAtIndex = missionPrefabs[nextMissionPrefabNum].placeIndex;
        }
        else
        {
            nextMissionAtIndex = -1;
         
        }

        InitBaseBlock();
    }

    private void InitBaseBlockStatic()
    {
        
        lastSpawnedPrefab = Instantiate(basePrefab, baseBlockPos.position, Quaternion.identity);
        lastSpawnedPrefab.transform.SetParent(baseBlockPos);
        lastPrefabPosition = lastSpawnedPrefab.transform.position;
    }

    private void InitBaseBlock()
    {
        
        // Seeding lastRnd here makes the first random piece differ from this index.
        lastRnd = Random.Range(0, randomPrefabs.Length);
        lastSpawnedPrefab = Instantiate(basePrefab, baseBlockPos.position, Quaternion.identity);
        lastSpawnedPrefab.transform.SetParent(baseBlockPos);
        lastPrefabPosition = lastSpawnedPrefab.transform.position;
    }
    
    
    private void OnPlayerMove(float playerPos)
    {
        // For example, with the last piece at x 50, the player at 35 and spawnDistance 20, 15 <
        // 20, so one piece spawns for this event.
        if ((lastPrefabPosition.x - playerPos)< spawnDistance)
        {
            SpawnNextPrefab();
        }
    }
    private void SpawnNextPrefab()
    {
        if (curIndex == nextMissionAtIndex)
        {
            SpawnMissionPrefab();
        } 
        else if (nextMissionAtIndex == -1 && (((curIndex + 1) % 5) == 0) && Storage.GetCurTownInd() == (int)TrackEnum.City3)
        {
            InstantiatePrefab(missionPrefabs[0].prefab);
        }
        else if (nextMissionAtIndex == -1 && (((curIndex + 1) % 3) == 0) && Storage.GetCurTownInd() == (int)TrackEnum.City4)
        {
            InstantiatePrefab(missionPrefabs[0].prefab);
        }
        else
        {
            InstantiatePrefab(randomPrefabs[NonRepeatingRandm(randomPrefabs.Length)]);
        }

        
        curIndex++;
    }

    private int NonRepeatingRandm(int len)
    {
        var rnd = Random.Range(0, len);

        if (rnd == lastRnd)
        {
            // For example, with len 4 and rnd equal to lastRnd 3, the result is (3+1)%4 = 0, a
            // different index whenever len > 1.
            lastRnd = (rnd + 1) % len;
        }
        else
        {
            lastRnd =  rnd;
        }
        
        return lastRnd;
    }
    
    private void InstantiatePrefab(GameObject prefab)
    {
        // This must run before lastSpawnedPrefab is replaced, because the position comes from the
        // previous piece.
        var spawnPos = GetSpawnPosition();
        
        lastSpawnedPrefab = Instantiate(prefab, spawnPos, Quaternion.identity);
        lastSpawnedPrefab.transform.SetParent(baseBlockPos);
    }

    private void SpawnMissionPrefab()
    {
        
        var currentMission = missionPrefabs[nextMissionPrefabNum];
        InstantiatePrefab(currentMission.prefab);
        
        var missionCompleteTrigger = lastSpawnedPrefab.GetComponentInChildren<MissionCompleteTrigger>();
        var bilboard = lastSpawnedPrefab.GetComponentInChildren<Bilboard>();

        missionCompleteTrigger.missionIndex = nextMissionPrefabNum;

        // Missions below missionManager.curMission count as done, so their trigger is disabled.
        if (nextMissionPrefabNum < missionManager.curMission)
        {
            missionCompleteTrigger.DisableSelf();
        }
        bilboard.OnNextMission(new MissionData(missionManager.curMissionText, missionManager.curMissionReward));

        SetNextMissionIndex();
    }
    
    private void SetNextMissionIndex()
    {
        // After the last mission, nextMissionAtIndex keeps its value. Since curIndex then moves
        // past it, no further scheduled mission spawns.
        if (nextMissionPrefabNum + 1 < missionPrefabs.Length)
        {
            nextMissionPrefabNum++;
            nextMissionAtIndex = missionPrefabs[nextMissionPrefabNum].placeIndex;
        }
    }


    private Vector3 GetSpawnPosition()
    {
        var position =  lastSpawnedPrefab.transform.Find("NextPosition").position;

        // Stored so OnPlayerMove measures distance from the newest spawn point.
        lastPrefabPosition = position;

        return position;
    }
    
    
}
