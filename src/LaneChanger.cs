/*
 * Moves the player car between discrete lanes along z with a timed slide plus a yaw tilt and
 * return. A lane request updates curLane at once and starts a coroutine that holds isChangingLanes
 * until the slide ends, so a second request is ignored meanwhile. Requests are also refused after
 * the car has been hit. SetLanechangeParams must run before any lane change, as PlayerCreator does
 * on spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class LaneChanger : MonoBehaviour
{
	private int minLane;
	/// <summary>
	/// Lanes run from minLane (0, or -1 in 4-lane mode) up to 2, starting at lane 1.
	/// </summary>
	private int curLane = 1;
	private int maxLane = 2;

	private float laneWidth = 4f;

	[HideInInspector]
	public bool isChangingLanes;
    private HitManager hitManager;

    private float startRotationTime;
    private float endRotationTime;
    private float duration;
    private float speed;
    private int angle;
 
    private void Start()
    {
        hitManager = GetComponent <HitManager>(); 
    }

	public void Set4LaneMode (bool is4LaneMode)
	{
		minLane = is4LaneMode ? -1 : 0;
	}
	
	public float RelativeLanePos()
	{
		// Offset from lane 1: lane 0 gives -4, lane 2 gives 4, lane -1 gives -8.
		return (curLane - 1) * laneWidth;
	}

	private bool HasLaneToLeft()
	{
		return curLane > minLane;
	}

	private bool HasLaneToRight()
	{
		return curLane < maxLane;
	}
	
	
	public void GoToLeftLane()
	{
		if (!isChangingLanes && HasLaneToLeft ()  && !hitManager.hasBeenHit)
		{
			curLane -= 1;
			StartCoroutine (ChangeLaneIteration (true));
			EngineSoundManager.Instance.ChangeLane ();
			ReportLaneChange ();
		}
	}
 
	public void GoToRightLane()
	{
		if (!isChangingLanes && HasLaneToRight() && !hitManager.hasBeenHit)
		{
			curLane += 1;
			StartCoroutine (ChangeLaneIteration (false));
			EngineSoundManager.Instance.ChangeLane ();
			ReportLaneChange ();
		}
	}

	private static void ReportLaneChange ()
	{
		AchvManager.Instance.IncAchv(AchvType.ChangeLane , 1);
		AchvManager.Instance.IncAchv(AchvType.ChangeLaneSum , 1);
		AchvManager.Instance.IncAchv(AchvType.ChangeLaneReward , 1);
		DailyManager.Instance.IncDaily(DailyEnum.ChangeLane);
		DailyManager.Instance.IncDaily(DailyEnum.ChangeLaneSum);
	}

	IEnumerator ChangeLaneIteration (bool goLeft)
	{
		// Going left moves toward +z.
		Vector3 direction = new Vector3 (0, 0, goLeft ? laneWidth : - laneWidth);
		Vector3 startPos = transform.position;
		
		float t = 0;

		Vector3 currentPosition = startPos;

		isChangingLanes = true;

		Quaternion initialRotation = transform.rotation;

		Vector3 startRotation = initialRotation.eulerAngles;
		Vector3 midRotation = new Vector3 (transform.rotation.eulerAngles.x,initialRotation.eulerAngles.y + (goLeft ? -angle : angle), initialRotation.eulerAngles.z);

		// t grows by speed per second, so with speed 3 and duration 1 the slide lasts about a
		// third of a second; if speed is still zero, t never grows and the loop does not end.
		while (t <= duration)
		{
			t += speed * Time.deltaTime;
			currentPosition = transform.position;
			// Only z is driven here, so PlayerMove's forward x movement carries on during the
			// slide; Vector3.Lerp clamps t above 1.
			currentPosition.z = Vector3.Lerp(startPos, startPos + direction, t).z;
			transform.position = currentPosition;

			// With defaults, yaw turns toward midRotation while t is below 0.45, holds until 0.5,
			// then returns: at t 0.75 the factor is (0.75-0.5)/0.5 = 0.5, reaching 1 at t = 1.
			if (t < startRotationTime)
			{
				transform.rotation = LerpRotation(	startRotation,	midRotation ,  t / startRotationTime);
			}
			else if (t > endRotationTime)
			{
				transform.rotation = LerpRotation(midRotation, startRotation, (t - endRotationTime) / endRotationTime);
			}

            // Freezes the slide while the car is hit, resuming once rebirth clears hasBeenHit.
            yield return new WaitUntil(()=> !hitManager.hasBeenHit);

		    yield return new WaitForEndOfFrame();
		}

		isChangingLanes = false;
		
	}

	public void SetLanechangeParams(float startRotationTime = 0.45f, float endRotationTime = 0.5f, float duration = 1f, float speed = 3f, int angle = 45)
	{
		this.startRotationTime = startRotationTime;
		this.endRotationTime = endRotationTime;
		this.duration = duration;
		this.speed = speed;			
		this.angle = angle;			
	}

	Quaternion LerpRotation (Vector3 from, Vector3 to , float t)
	{
		Vector3 lerpedRotation = new Vector3(	Mathf.LerpAngle(from.x,to.x,t),
												Mathf.LerpAngle(from.y,to.y,t),
												Mathf.LerpAngle(from.z,to.z,t));

		return Quaternion.Euler(lerpedRotation);
	}
}
