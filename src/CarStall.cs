/*
 * Spawns oncoming cars ahead of the player at three side offsets (z -4, 0, 4). After the StartGame
 * event, a coroutine polls every 0.1 seconds and, once enough distance has built up, releases a
 * random lane pattern; each lane in that pattern gets its own delayed coroutine, which
 * instantiates a backward car under the BackwardsCars parent and starts its state machine. The
 * spawner is pushed forward while the player is close, moved ahead on respawn, and stops releasing
 * after PlayerDeath.
 */
using UnityEngine;
using System.Collections;

public class CarStall : MonoBehaviourEvent {
    public float spawnDistance, minSpawnDistance, spawnDistanceCoeff;
    public float minDistance;
    public float minDiffTime;
    public float maxDiffTime;
    Transform parentTransform;
    bool enableSpawning;
    float curSpeed;
    float privPos, privTime;
    RandomPattern rndGen;

    Vector3 leftPosition = new Vector3(0, 0, -4);
    Vector3 rightPosition = new Vector3(0, 0, 4);
    Vector3 centerPosition = new Vector3(0, 0, 0);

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

            // Spawn distance shrinks as the spawner travels farther and stays between
            // minSpawnDistance and 100; e.g. 40 - 1000 × 0.01 = 30.
            curSpawnDistance = Mathf.Clamp(spawnDistance - posX * spawnDistanceCoeff, minSpawnDistance, 100);

            // Releases once the spawner's own travel, plus the ground a car at minCarSpeed would
            // cover since the last release, exceeds the spawn distance: 15 + 9 × 2 = 33 > 30
            // releases.
            if (posDiff + minCarSpeed * timeDiff > curSpawnDistance) {
                ReleaseRandomPattern();
                lastReleaseTime = Time.time;
                lastReleasePos = transform.position.x;
            }
        }
    }

    private void ReleaseRandomPattern() {
        // Cases 1 to 6 pick one or two lanes; any other value releases nothing.
        switch (rndGen.GenerateRandom()) {
            case 1:
                StartCoroutine(DiffTimeRelease(rightPosition));
                break;
            case 2:
                StartCoroutine(DiffTimeRelease(centerPosition));
                break;
            case 3:
                StartCoroutine(DiffTimeRelease(rightPosition));
                StartCoroutine(DiffTimeRelease(centerPosition));
                break;
            case 4:
                StartCoroutine(DiffTimeRelease(leftPosition));
                break;
            case 5:
                StartCoroutine(DiffTimeRelease(leftPosition));
                StartCoroutine(DiffTimeRelease(rightPosition));
                break;
            case 6:
                StartCoroutine(DiffTimeRelease(leftPosition));
                StartCoroutine(DiffTimeRelease(centerPosition));
                break;

        }
    }

    IEnumerator DiffTimeRelease(Vector3 position) {
        // Each lane draws its own delay, so cars in two-lane patterns are usually staggered; the
        // position is read after the wait.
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
        // Places the spawner 5 units past the distance at which OnPlayerMove starts pushing it;
        // spawning itself resumes only through StartGame.
        position.x = reborn.position.x + minDistance + 5;

        transform.position = position;
    }

    void OnPlayerDeath() {
        enableSpawning = false;
    }

    private void OnPlayerMove(float posX) {
        // On each PlayerMove event where the player is within minDistance, the spawner moves 2
        // units along its local x.
        if (posX > transform.position.x - minDistance) {
            transform.Translate(2, 0, 0);
        }
    }

    public void DestroyCars() {
        if (parentTransform != null) {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // this loop and every child is reached.
            for (int i = 0; i < parentTransform.childCount; i++) {
                Destroy(parentTransform.GetChild(i).gameObject);
            }
        }
    }
}
