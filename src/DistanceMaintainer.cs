using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a lane's cars around the player: a car more than distance + margin behind the player
/// goes to the front end of the lane, one that far ahead goes to the rear end.
/// </summary>
public class DistanceMaintainer : MonoBehaviourEvent {

    // Same safe distance as CarLaneCreator
    private static float maxSafeDist = 3f;

    private CarLaneCreator carLaneCreator;
    private List<GameObject> carLane;
    private float maxDistance;

    void Awake() {
        RegisterEvents(new KGEvent<float>(Events.PlayerMove, OnPlayerMove));
        carLaneCreator = GetComponent<CarLaneCreator>();
    }

    /// <summary>
    /// carLane is ordered from rear (index 0) to front, as CarLaneCreator builds it.
    /// </summary>
    public void MaintainDistance(float distance, float margin, List<GameObject> carLane) {
        this.carLane = carLane;
        maxDistance = distance + margin;
    }

    public void Stop() {
        carLane = null;
    }

    private void OnPlayerMove(float playerPos) {
        if (carLane == null) {
            return;
        }

        if (playerPos - carLane[0].transform.position.x > maxDistance) {
            MoveCar(true);
        } else if (carLane[carLane.Count - 1].transform.position.x - playerPos > maxDistance) {
            MoveCar(false);
        }
    }

    /// <summary>
    /// Moves the end car to the other end, placed next to the car there with the lane's spacing.
    /// </summary>
    private void MoveCar(bool toFront) {
        GameObject car = carLaneCreator.CycleCars(toFront);
        GameObject endCar = toFront ? carLane[carLane.Count - 2] : carLane[1];

        float spacing = Random.Range(maxSafeDist / 2, maxSafeDist) + carLaneCreator.CarHalfSize(endCar) + carLaneCreator.CarHalfSize(car);
        carLaneCreator.PlaceCarAtPosition(car, endCar.transform.position.x + (toFront ? spacing : -spacing));
    }
}
