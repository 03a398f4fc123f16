/*
 * Per-car state machine for traffic cars. Awake builds one instance of each state, all sharing
 * this component as their data, and starts in the waiting state with the stop light on. Update
 * forwards each frame to the current state, StartGame is passed to it as an event, and a trigger
 * hit by an object tagged Player is passed to it as a collision. The states read speed,
 * acceleration and the start, brake and stop distances from here, and they move on through the
 * To...State calls they inherit.
 */
using UnityEngine;

public class CarStateMachine : MonoBehaviourEvent
{
    [HideInInspector]
    public float curSpeed;
    public float maxSpeed;
    public float startSpeed;
    public float accel;
    private float decel;
    public float maxStartDelay;

    public float startDistance;
    public float breakDistance;
    public float stopDistance;

    public static float playerCarSize;

    public string curStateInfo;

    public GameObject stopLight;

    public bool isWrongWayCar = false;

    [HideInInspector]
    public ICarState currentState;
    [HideInInspector]
    public WaitingForGameStart waitingForGameStart;
    [HideInInspector]
    public StartMovementState startMovementState;
    [HideInInspector]
    public SpeedUpState speedUpState;
    [HideInInspector]
    public BreakState breakState;
    [HideInInspector]
    public StopState stopState;
    [HideInInspector]
    public CollisionState collisionState;

    public float safeDistanceMargin = 1f;

    public Vector3 Position
    {
        get { return transform.position; }
    }

    private void Awake()
    {
        RegisterEvents(new KGEvent(Events.StartGame, OnGameStart));
        CreateStates();
    }

    private void CreateStates()
    {
        waitingForGameStart = new WaitingForGameStart(this);
        startMovementState = new StartMovementState(this);
        speedUpState = new SpeedUpState(this);
        breakState = new BreakState(this);
        stopState = new StopState(this);
        collisionState = new CollisionState(this);
        // The first state is assigned directly, so the stop light is switched on explicitly just
        // below.
        currentState = waitingForGameStart;
        SetStopLightStatus(true);
    }

    public void OnGameStart()
    {
        currentState.OnEvent(Events.StartGame);
    }

    void Update()
    {
        currentState.UpdateState();
    }   

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            currentState.OnCollision();
        }
    }

    public void SetStopLightStatus(bool isEnabled)
    {
        // Cars without a stop light object skip the toggle.
        if (stopLight != null)
        {
            stopLight.SetActive(isEnabled);
        }
    }
}
