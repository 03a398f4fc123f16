/*
 * Drives the player car forward along its local x axis at curSpeed. Accelerate and Decelerate step
 * curSpeed by accel or decel per call, within 0..maxSpeed. Each step also updates engine pitch,
 * stop lights and, on hover or rocket cars, the special engine. Movement stops while the car is
 * hit, and during a lane change the speed is raised to at least 8.
 */
using UnityEngine;
 
public class PlayerMove : MonoBehaviour
{
    /// <summary>
    /// Set by PlayerCreator right after instantiation and applied once per call: with the controls
    /// calling once per frame, accel 0.5 reaches a maxSpeed of 20 in 40 frames.
    /// </summary>
    internal float accel;
    internal float decel;
    internal float maxSpeed;
    
    private LaneChanger laneChanger;
    public GameObject stopLights;
    
    private HitManager hitManager;
    private float curSpeed;
    
    
    private bool isSpecialEngineCar;
    private ISpecialEngine specialEngine;

    private bool isOdd;
    
    private void Awake()
    {
        laneChanger = GetComponent<LaneChanger>();
        hitManager = GetComponent<HitManager>();
    }

    private void SetupSpecialEngine()
    {
        HoverEngine hoverEngine = gameObject.GetComponent<HoverEngine>();
        RocketEngine rocketEngine = gameObject.GetComponent<RocketEngine>();

        // If both engines are present, HoverEngine is used.
        if (hoverEngine != null)
        {
            specialEngine = hoverEngine;
        }
        else if (rocketEngine != null)
        {
            specialEngine = rocketEngine;
        }

        if (specialEngine != null)
        {
            isSpecialEngineCar = true;
            specialEngine.Init(maxSpeed, accel, decel);
        }
    }

    void Start()
    {
        // After PlayerCreator has set the car's speeds.
        SetupSpecialEngine();
        curSpeed = 0;
        EventManager.TriggerEvent<float>(Events.SetZeroPosition, transform.position.x); 
    }

    public void Stop()
	{
		curSpeed = 0;
	}

    private void UpdateStoplights(bool isAccelerating)
    {
        // Lights are on whenever the car is not accelerating, except during a lane change.
        var stopLightIsOn = !isAccelerating && !laneChanger.isChangingLanes;
        if (stopLights != null)
        {
            stopLights.SetActive (stopLightIsOn);
        }        
    }

    public void Accelerate()
    {
        curSpeed = Mathf.Clamp(curSpeed + accel, 0, maxSpeed);
        ChangeEngineSound();
        
		if (isSpecialEngineCar)
		{
			specialEngine.Accelerate(curSpeed);
		} 

        UpdateStoplights(true);
    }

    public void Decelerate()
    {
        curSpeed = Mathf.Clamp(curSpeed - decel, 0, maxSpeed);
        ChangeEngineSound();
		if (isSpecialEngineCar)
		{
			specialEngine.Deccelerate(curSpeed);
		} 

        UpdateStoplights(false);
    }

    private void ChangeEngineSound()
    {
		if (!hitManager.hasBeenHit) 
		{
            EngineSoundManager.Instance.ChangePitch(curSpeed, maxSpeed);
        }
    }
    
    private void Move(float speed)
    {
        transform.Translate(Vector3.right * Time.deltaTime * speed);
        
        // The move event is raised only every second frame.
        if (isOdd)
        {
            EventManager.TriggerMoveEvent (transform.position.x);
        }

        isOdd = !isOdd;
    }
        
    void Update()
    {
		if (!hitManager.hasBeenHit)
		{
	        if (!laneChanger.isChangingLanes)
	        {
	            Move(curSpeed);
	        } 
	        else
	        {
	            // Keeps the car moving forward at a minimum speed while it slides between lanes,
	            // even from a standstill.
	            Move(Mathf.Clamp (curSpeed, 8f, maxSpeed));
	        }
        }
    }
}
