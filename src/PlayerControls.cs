/*
 * Turns player touch input into throttle and lane changes each frame once the game has started.
 * Only the first touch is read: a horizontal drag longer than swipeLength pixels requests a lane
 * change, and holding a touch accelerates. In the alternative scheme, a touch that begins in the
 * bottom strip of the screen acts as a brake and raises BreakPress whenever that state flips.
 * SoftReborn stops the car and ignores touches until StartGame reloads the stored swipe length.
 */
using UnityEngine;
using CnControls;

public class PlayerControls : MonoBehaviourEvent
{
    private PlayerMove playerMove;
    int upperWindow;
    private LaneChanger laneChanger;

    private Vector2 startPos;
    /// <summary>
    /// Default swipe distance in pixels, replaced on game start by the stored value.
    /// </summary>
    private float swipeLength = 33;

    private bool hasTouch;
    public static bool alternativeControls = false; 
    /// <summary>
    /// Starts true, so no input is processed before StartGame.
    /// </summary>
    private bool ignoreTouch = true;

    private bool breakTouch = false;
    private bool lastBreakStatus = false;

    private void Awake()
    {
        // Brake strip height is 18.75% of the screen, e.g. 360 px on a 1920 px screen; touch y is
        // measured from the bottom edge.
        upperWindow = Mathf.CeilToInt ( Screen.height * 0.1875f);
		RegisterEvents (
			new KGEvent (Events.SoftReborn, OnReborn),
			new KGEvent (Events.StartGame, OnGameStart)
		);
	}
 
    void Start()
    {
        playerMove = GetComponent<PlayerMove>();
        laneChanger = GetComponent<LaneChanger>();
    }

    private void OnReborn()
    {
		hasTouch = false;
		ignoreTouch = true;
	    playerMove.Stop();
    }

	private void OnGameStart ()
	{
		swipeLength = Storage.GetSwipeLength ();
		ignoreTouch = false;
	}
    
    private void ProcessTouch()
    {
		if (Input.touchCount > 0)
		{
            Touch touch = Input.GetTouch(0);
            
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			    hasTouch = false;
            else
                hasTouch = true;
     
			if (touch.phase == TouchPhase.Began)
			{
				startPos = touch.position;	
			}
			
            if (touch.phase == TouchPhase.Moved)
            {
                Vector2 difference = touch.position - startPos;    

                // A rightward drag beyond the threshold goes right; otherwise a drag that still
                // exceeds it in size must be leftward. Resetting startPos after each change lets
                // one long drag step across several lanes.
                if (difference.x > swipeLength)
                {
                    laneChanger.GoToRightLane();
					startPos = touch.position;
                }
                else if (Mathf.Abs(difference.x) > swipeLength)
                {
                    laneChanger.GoToLeftLane();
					startPos = touch.position;
                }
            }
		}
        else
        {
            hasTouch = false;
        }
        
        if (hasTouch)
        {
            playerMove.Accelerate();
        }
        else
        {
            // With no touch, or a touch that just ended, the car brakes every frame.
            playerMove.Decelerate();
        }
    }

    private void ProcessTouchAlternativeControl()
    {
		if (Input.touchCount > 0)
		{
            Touch touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Began)
            {
				startPos = touch.position;	
                // The brake or drive role is fixed when the touch begins and kept for its whole
                // life.
                breakTouch =  touch.position.y < upperWindow;
            }  
            
			// Brake touches skip swipe handling, so they cannot change lanes.
			if(!breakTouch)
			{			
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			    hasTouch = false;
            else
                hasTouch = true;
     
                if (touch.phase == TouchPhase.Began)
                {
                    startPos = touch.position;	
                }
                
                if (touch.phase == TouchPhase.Moved)
                {
                    Vector2 difference = touch.position - startPos;    

                    if (difference.x > swipeLength)
                    {
                        laneChanger.GoToRightLane();
                        startPos = touch.position;
                    }
                    else if (Mathf.Abs(difference.x) > swipeLength)
                    {
                        laneChanger.GoToLeftLane();
                        startPos = touch.position;
                    }
                }
			}
            
		}
        else
        {
            breakTouch = false;
            // Lifting all fingers ends braking; with no touch neither Accelerate nor Decelerate is
            // called, so speed holds.
            hasTouch = false;
        }
        
		if (lastBreakStatus != breakTouch) 
		{
            lastBreakStatus = breakTouch;
            // Raised only on a change, so listeners get one event per press and one per release.
            EventManager.TriggerEvent<bool>(Events.BreakPress, breakTouch);
        }        
        
        if (breakTouch)
        {
            playerMove.Decelerate();
        }
        else if (hasTouch)
        {
            playerMove.Accelerate();
        }     
    }

    private void ProcessKeys()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            playerMove.Accelerate();
        }
        else 
        {
            playerMove.Decelerate();
        }
        
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            laneChanger.GoToLeftLane();
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            laneChanger.GoToRightLane();
        }
    }
        
	void Update ()
	{
        // alternativeControls is static, so the chosen scheme applies to every instance.
        if (!ignoreTouch)
        {
            if(alternativeControls)
            {
                ProcessTouchAlternativeControl();
            }
            else
            {            
                ProcessTouch();
            }
        }
	}
}
