/*
 * Keeps a trigger about minDistance ahead of the player along x. The trigger is placed at the
 * spawn x plus minDistance. It then moves one unit forward on each PlayerMove event that finds the
 * player closer than that. Cars entering it show their backward text with a chance-percent
 * probability.
 */
using System;
using UnityEngine;

public class MoveRoadTrigger : MonoBehaviourEvent {

    [Range(0, 100)]
    public int chance;
    public float minDistance;

    private int rnd;

    private void Awake()
    {
        RegisterEvents(
            new KGEvent<float>(Events.PlayerMove, OnPlayerMove),
            new KGEvent<RebornStruct>(Events.PlayerCarCreate,OnPlayerCarCreate)
        );
    }

    public void OnPlayerCarCreate(RebornStruct reborn)
    {
        var pos = transform.position;
        pos.x = reborn.position.x + minDistance;
        transform.position = pos;
    }

    private void OnPlayerMove(float posX)
    {
        // The trigger moves only one unit per event, so it can fall behind a faster player.
        if (posX > transform.position.x - minDistance) transform.Translate(1, 0, 0);
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Car"))
        {
            // The range 0–99 makes chance a percentage. For example, chance 30 passes on 0 to 29,
            // chance 100 always passes and 0 never does.
            rnd = UnityEngine.Random.Range(0, 100);

            if (chance > rnd)
            {
                other.gameObject.GetComponent<CarSpeech>().BackwardText();
            }
        }
    }
}
