using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds the player's lane. It creates carCount cars, spreads them out from the player zone in
/// both directions, then hands the list to DistanceMaintainer. The list is ordered from rear (index
/// 0) to front (last).
/// </summary>
public class CarLaneCreator : MonoBehaviour {

    // Cars
	private static int carCount = 16;

    // Distance
    private static float maxSafeDist = 3f;

    // Distance
	private static float margin = 20f;

    private List<GameObject> carLane;
    private Transform parentTransform;
    private float initialHeadStart = 10;
    private Vector3 playerPosition;
    private Vector3 carBasePosition;
    private DistanceMaintainer distanceMantainer;
    private bool clearComplete;
    public float distance = 40f;

    void Awake() {
        distanceMantainer = GetComponent<DistanceMaintainer>();
        GameObject parent = new GameObject();
        parent.name = "Cars";
        parentTransform = parent.transform;
        carLane = new List<GameObject>(25);
        carBasePosition = transform.position;
    }

    public void OnPlayerCarCreate(RebornStruct reborn)
    {
        playerPosition = reborn.position;

        // Stops distance upkeep before the lane is rebuilt so it never works on cars that are
        // being destroyed.
        distanceMantainer.Stop();
        RecreateCarLane();
    }

    private void RecreateCarLane()
    {
        // PlaceCars waits on this flag, so it must be true before that coroutine starts.
        clearComplete = false;
        DestroyCarLane();
        clearComplete = true;
        for (int i = 0; i < carCount; i++) {
            CreateCar();
        }
        // With 16 cars the split is 8: indices 8..15 go ahead of the player and 0..7 behind.
        StartCoroutine(PlaceCars(carCount / 2));
    }

    /// <summary>
    /// index -1 appends at the front end of the lane; any other index inserts at that position,
    /// which must be within 0..Count.
    /// </summary>
    public GameObject CreateCar(int index = -1) {
        GameObject newCar = CarRepository.CreateCar();
        newCar.transform.parent = parentTransform;

        if(index == -1) {
            carLane.Add(newCar);
        } else {
            carLane.Insert(index, newCar);
        }

        return newCar;
    }

    public void RemoveCar(bool frontCar) {
        // Removing the front car also pulls this object back by the car's full length, 2 ×
        // halfSize. The lane is assumed to be non-empty.
        int index = frontCar ? carLane.Count - 1 : 0;
        GameObject car = carLane[index];
        carLane.RemoveAt(index);

        if (frontCar) {
            transform.position -= new Vector3(car.GetComponent<DistanceCache>().halfSize * 2f, 0);
        }

        Destroy(car);
    }

    /// <summary>
    /// Rotates the list without creating cars: toFront moves the rear car to the front end,
    /// otherwise the front car moves to the rear.
    /// </summary>
    public GameObject CycleCars(bool toFront) {
        GameObject car;
        if (toFront) {
            car = carLane[0];
            carLane.RemoveAt(0);
            carLane.Add(car);
            return car;
        }

        car = carLane[carLane.Count - 1];
        carLane.RemoveAt(carLane.Count - 1);
        carLane.Insert(0, car);
        return car;
    }

    public void DestroyCarLane() {
        for(int i = 0; i < carLane.Count; i++)
        {
            Destroy(carLane[i]);
        }
        carLane.Clear();
    }

    IEnumerator PlaceCars(int halfIndex) {
        //we don't want to place car right on the top of player, we simlulate that player stays alway at center of lane
        //so clear range for cars will be little wider on the larger(one where player is) side regarding center of lane (where theoretically player should be)
        float playerZoneEnd = playerPosition.x + 12;
        float playerZoneStart = playerPosition.x + CarStateMachine.playerCarSize / 2 - 20;
        
        //wait till initial clear of lane is completed
        yield return new WaitUntil(() => clearComplete);

        //placement should start from the center(player zone of cleaer);

        //place car after player
        yield return StartCoroutine(PlaceCarsAfter(halfIndex, playerZoneEnd));

        //place car before player
        yield return StartCoroutine(PlaceCarsBefore(halfIndex, playerZoneStart));

        // Runs only after both placement coroutines finish, so the last list entry is the real
        // front car.
        MoveSelf();

        distanceMantainer.MaintainDistance(distance, margin, carLane);

    }

    IEnumerator PlaceCarsBefore(int halfIndex, float playerZoneStart)
    {
        // Starts with the car just behind the split and places cars rearward, so its front edge
        // touches playerZoneStart.
        GameObject car = carLane[halfIndex - 1];
        float prevCarHalfSize = CarHalfSize(car);

        float pos = playerZoneStart - prevCarHalfSize;
        PlaceCarAtPosition(car, pos);

        //place all car before playe ONE BY ONE begining from the END moving to FRONT

        //foreach car assume only previous car horizontal size (around);
        //safe distance.
        //result example next 
        //carSapcing++(prevCarsize+safeDistance+curCarSize)

        //safe distance is randRange(maxSafe/2,maxSafe)
        //result example will be 
        //carSapcing++(prevCarsize+(randRange(maxSafe/2,maxSafe)+curCarSize)

        for (int i = halfIndex - 2; i >= 0; i--) {
            car = carLane[i];

            
            float curCarHalfSize = CarHalfSize(car);
            //pos -= (safe distance) + (car sizes);
            pos -= Random.Range(maxSafeDist / 2, maxSafeDist) + prevCarHalfSize + curCarHalfSize;

            PlaceCarAtPosition(car, pos);
            prevCarHalfSize = curCarHalfSize;
            // One car is placed per frame.
            yield return null; //wait
        }
    }

    IEnumerator PlaceCarsAfter(int halfIndex, float playerZoneEnd)
    {
        GameObject car = carLane[halfIndex];
        float prevCarHalfSize = CarHalfSize(car);

        // The car at halfIndex sits with its rear edge at playerZoneEnd, and each next car goes
        // further forward.
        float pos = playerZoneEnd + prevCarHalfSize; 
        PlaceCarAtPosition(car, pos);

        //place all ONE BY ONE begining from center(not counting car in center) moving to FRONT
 
        //foreach car assume only previous car horizontal size (around);
        //safe distance.
        //result example next 
        //carSapcing++(prevCarsize+safeDistance+curCarSize)
        
        //safe distance is randRange(maxSafe/2,maxSafe)
        //result example will be 
        //carSapcing++(prevCarsize+(randRange(maxSafe/2,maxSafe)+curCarSize)
 
        for (int i = halfIndex + 1; i < carLane.Count; i++)
        {
            car = carLane[i];

            float curCarHalfSize = CarHalfSize(car);
            //pos+= (safe distance) + (car sizes);
            pos += Random.Range(maxSafeDist / 2, maxSafeDist) + prevCarHalfSize + curCarHalfSize;
  
            PlaceCarAtPosition(car, pos);
            prevCarHalfSize = curCarHalfSize;
            yield return null; //wait
        }      
    }

    public float CarHalfSize(GameObject car) {
        // Every lane car must carry a DistanceCache component.
        return car.GetComponent<DistanceCache>().halfSize;
    }

    private void MoveSelf() {
        GameObject carFront = carLane[carLane.Count - 1];

        // Moves this object 10 units (initialHeadStart) past the front car.
        transform.position = carFront.transform.position + new Vector3(initialHeadStart, 0);
    }

    public void PlaceCarAtPosition(GameObject car, float posX) {
        // Keeps the lane's y and z from this object's position in Awake, so only x varies.
        Vector3 position = carBasePosition;
        position.x = posX;
        car.transform.position = position;
        car.SetActive(true);
    }
}
