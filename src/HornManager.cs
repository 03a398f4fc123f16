/*
 * When the Horn event fires, collects the car-layer colliders in a box offset by centerCor from
 * this object. It picks one at random and has its CarSpeech show the honk speech. boxSize is
 * passed as the box's half extents.
 */
using System;
using UnityEngine;

public class HornManager : MonoBehaviourEvent {

    public Vector3 centerCor;
    public Vector3 boxSize;

    void Awake()
    {
        RegisterEvents(
            new KGEvent(Events.Horn, Honk)
            );
    }

    private void Honk()
    {
        // Only the cars' layer 9 answers a honk.
        var nearCars = Physics.OverlapBox(transform.position + centerCor, boxSize, Quaternion.identity, 1 << 9);

        if (nearCars.Length == 0)
        {
            return;
        }

        // Integer Random.Range excludes its upper bound, so the index falls in 0 to Length − 1.
        var rndCar = nearCars[UnityEngine.Random.Range(0, nearCars.Length)];

        rndCar.GetComponent<CarSpeech>().HonkSpeech();
    }
}
