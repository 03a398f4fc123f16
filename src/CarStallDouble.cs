/*
 * Spawns oncoming cars ahead of the player at two side offsets (z 4 and 8). StartGame starts a
 * coroutine that polls every 0.1 seconds and releases a lane pattern once enough distance has
 * built up; each chosen lane gets a delayed coroutine that instantiates a backward car under the
 * BackwardsCars parent and starts its state machine. The spawner is pushed ahead while the player
 * is near, repositioned on respawn, and stops releasing after PlayerDeath.
 */
using UnityEngine;
using System.Collections;

public class CarStallDouble : MonoBehaviourEvent {
    public float spawnDistance, minSpawnDistance, spawnDistanceCoeff;
    public float minDistance;
    public float minDiffTime;
    public float maxDiffTime;
    Transform parentTransform;
    bool enableSpawning;
    float curSpeed;
    float privPos, privTime;
    RandomPattern rndGen;

    Vector3 laneA = new Vector3(0, 0, 4);
    Vector3 laneB = new Vector3(0, 0, 8);

    void Awake() {
        RegisterEvents(new KGBase[] {
            new KGEvent (Events.StartGame, StartGame),
            new KGEvent <float> (Events.PlayerMove, OnPlayerMove),
            new KGEvent (Events.PlayerDeath, OnPlayerDeath)
        });

        GameObject parent = new GameObject();
        parent.name = "BackwardsCars";
        parentTransform = parent.transform;

        rndGen = new RandomPattern();
    }

    private void StartGame() {
        enableSpawning = true;
        StartCoroutine(CarSpawner());
        privTime = Time.time;
        privPos = transform.position.x;
    }

    IEnumerator CarSpawner() {
        float lastReleaseTime = Time.time;
        float lastReleasePos = transform.position.x;
        float minCarSpeed = 9;
        float timeDiff = 0, posDiff = 0, posX = 0;
        float curSpawnDistance = spawnDistance;

        while (enableSpawning) {
            curSpawnDistance = spawnDistance;
            yield return new WaitForSeconds(0.1f);

            timeDiff = Time.time - lastReleaseTime;
            posX = transform.position.x;
            posDiff = posX - lastReleasePos;

            // Shrinks with the distance travelled and stays within minSpawnDistance..100; e.g.
            // spawnDistance 40, coeff 0.01 and x 1000 give 30.
            curSpawnDistance = Mathf.Clamp(spawnDistance - posX * spawnDistanceCoeff, minSpawnDistance, 100);

            // The spawner's travel since the last release, plus a car's travel at minCarSpeed over
            // the elapsed time, must exceed that distance.
            if (posDiff + minCarSpeed * timeDiff > curSpawnDistance) {
                ReleaseRandomPattern();
                lastReleaseTime = Time.time;
                lastReleasePos = transform.position.x;
            }
        }
    }

    private void ReleaseRandomPattern() {
        // The integer Range gives 0, 1 or 2 with equal chance: lane B, lane A, or both.
        switch (Random.Range(0, 3)) {
            case 0:
                StartCoroutine(DiffTimeRelease(laneB));
                break;
            case 1:
                StartCoroutine(DiffTimeRelease(laneA));
                break;
            case 2:
                StartCoroutine(DiffTimeRelease(laneA));
                StartCoroutine(DiffTimeRelease(laneB));
                break;
        }
    }

    IEnumerator DiffTimeRelease(Vector3 position) {
        // Separate delays for each lane stagger the cars in the two-lane case.
        float diffTime = Random.Range(minDiffTime, maxDiffTime);
        yield return new WaitForSeconds(diffTime);
        Vector3 carPositon = transform.position + position;

        ReleaseCar(carPositon);
    }

    void ReleaseCar(Vector3 position) {
        GameObject car = CarRepository.CreateBackwardCar(position, parentTransform);
        CarStateMachine sm = car.GetComponent<CarStateMachine>();
        sm.OnGameStart();
    }

    public void OnPlayerCarCreate(RebornStruct reborn) {
        DestroyCars();
        Vector3 position = transform.position;
        // Puts the spawner 5 units beyond the push threshold used by OnPlayerMove.
        position.x = reborn.position.x + minDistance + 5;

        transform.position = position;
    }

    void OnPlayerDeath() {
        enableSpawning = false;
    }

    private void OnPlayerMove(float posX) {
        if (posX > transform.position.x - minDistance) {
            transform.Translate(2, 0, 0);
        }
    }

    public void DestroyCars() {
        if (parentTransform != null) {
            // Destroy is deferred to the end of the frame, so indexing up to childCount reaches
            // every child.
            for (int i = 0; i < parentTransform.childCount; i++) {
                Destroy(parentTransform.GetChild(i).gameObject);
            }
        }
    }
}
