/*
 * Moves the block sideways in random jumps once the game starts and stops this on player death. On
 * each step, with even odds, it switches to one of the BlockMoveSettings components on the same
 * object. It then shifts right by a random distance from that range and waits a random time from
 * that range.
 */
using System.Collections;
using UnityEngine;

public class BlockMove : MonoBehaviourEvent
{
    public string curSettings;
    private float minDist;
    private float maxDist;

    private float minTime;
    private float maxTime;

    private BlockMoveSettings[] settings;

    private Coroutine savedCoroutine;

    private void Awake()
    {
        RegisterEvents(
            new KGEvent(Events.StartGame, OnGameStart),
            new KGEvent(Events.PlayerDeath, StopMovement)
        );

        settings = GetComponents<BlockMoveSettings>();
    }
    
    private void OnGameStart()
    {
        savedCoroutine = StartCoroutine(MoveBlock());
    }

    private void StopMovement()
    {
        StopCoroutine(savedCoroutine);
    }

    private void ApplyRandomSettings()
    {
        // The integer Range excludes its upper bound, so any index is valid; an empty settings
        // array makes the indexing below throw.
        int ind = Random.Range(0, settings.Length);
        minDist = settings[ind].minDist;
        maxDist = settings[ind].maxDist;
        minTime = settings[ind].minTime;
        maxTime = settings[ind].maxTime;
        curSettings = settings[ind].name;
    }

    private IEnumerator MoveBlock()
    {
        while (true)
        {
            // The integer Range gives 0 or 1, so this is a 50% chance. Until settings are first
            // applied, all ranges are 0, so the block moves 0 and waits 0 seconds.
            if (Random.Range(0, 2) == 0)
            {
                ApplyRandomSettings();
            }
            float rndDist = Random.Range(minDist, maxDist);
            transform.Translate(Vector3.right * rndDist);

            yield return new WaitForSeconds(Random.Range(minTime, maxTime));
        }
    }
}
