/*
 * Spawns the equipped player car and configures it. On Start and on every SoftRestart it destroys
 * any existing car and instantiates the equipped model at startPostion. It then copies speed stats
 * and lane-change settings into the car's components, records the car's length for CarStateMachine
 * and raises PlayerCarCreate. SoftReborn keeps the same car and only raises PlayerCarCreate,
 * flagged as a rebirth, at the car's current position.
 */
using UnityEngine;
 
public class PlayerCreator : MonoBehaviourEvent
{
	public Transform startPostion;
	private GameObject playerCar;
	public static int carIndex;
	public bool invicibilityMove = false;

    [Header("Lane Change")]
    public float startRotationTime = 0.45f;
    public float endRotationTime = 0.5f;
    public float duration = 1f;
    public float speed = 3f;
    public int angle = 45;
    /// <summary>
    /// Lookup tables indexed by each car's stat levels; each must be longer than the highest stat
    /// index any car uses.
    /// </summary>
    public float[] accelArr;
    public float[] brakeArr;
    public float[] speedArr;

	private void Awake()
	{
		RegisterEvents (
			new KGEvent (Events.SoftRestart, OnRestart),
			new KGEvent (Events.SoftReborn, OnReborn)
			);
	}
 
	void Start()
	{
		OnRestart ();
	}
	
	private void OnRestart()
	{
		if (playerCar != null)
		{
			Destroy (playerCar);
		}
		CreatePlayerCar(startPostion.position);
	}

	private void OnReborn()
	{
		Vector3 curPos = playerCar.transform.position;
	    EventManager.TriggerEvent<RebornStruct>(Events.PlayerCarCreate, new RebornStruct (true, curPos));
	}

	private void CreatePlayerCar(Vector3 position, bool isReborn = false)
	{
		if (invicibilityMove)
		{
			// Spawns the car 8 units back along z.
			position -= new Vector3(0, 0,8f);
		}
		CarInfo equippedCar = GetEquippedCar ();
		playerCar = Instantiate (equippedCar.gameModel, position, Quaternion.identity);
		SetCarParams(playerCar, equippedCar);
		CarStateMachine.playerCarSize = GetCarSize(playerCar);
		playerCar.GetComponent<DeathEmitter>().ChangeColor(equippedCar.kakahColor);
	    // Four-lane mode only when the current town index equals City4.
	    playerCar.GetComponent<LaneChanger>().Set4LaneMode(Storage.GetCurTownInd() == (int)TrackEnum.City4);
        playerCar.GetComponent<LaneChanger>().SetLanechangeParams( startRotationTime,  endRotationTime,  duration,  speed,  angle);
	    // Raised only after all components have been configured.
	    EventManager.TriggerEvent<RebornStruct>(Events.PlayerCarCreate, new RebornStruct (false, position));
	}

    private void SetCarParams(GameObject car, CarInfo carInfo)
    {
        PlayerMove playerMove = car.GetComponent<PlayerMove>();
        
        playerMove.accel = accelArr [carInfo.accelerationStats];
        playerMove.decel = brakeArr [carInfo.breaksStats];
        playerMove.maxSpeed= speedArr [carInfo.speedStats];
    }

	private CarInfo GetEquippedCar()
	{ 
	    int carInd = Storage.GetCurCarInd();
	    var carList = Resources.Load <CarList>("CarArray");
	    CarInfo[] carArray = carList.carArray;
		return carArray[carInd];
	}

	private float GetCarSize(GameObject car)
	{
		// Uses the first child MeshFilter, and bounds.size.z is returned in the mesh's local
		// units, without the object's scale.
		Mesh mesh = car.GetComponentInChildren<MeshFilter>().mesh;
		float height = mesh.bounds.size.z;
		float width = mesh.bounds.size.y;
		float lenth  = mesh.bounds.size.x;

		return height;
	}
}
