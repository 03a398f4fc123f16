/*
 * Records collisions against the player car. The first hit after spawn or rebirth raises
 * PlayerDeath and emits death particles, while every hit plays a collision sound. The wreck's
 * furthest point is stored for GetWreckPos. HitTrigger decides between forward and behind hits,
 * and SoftReborn clears hasBeenHit so the next hit counts again.
 */
using UnityEngine;

public class HitManager : MonoBehaviourEvent
{
	private DeathEmitter emitter;
	private Vector3 wreckMaxPosition;
	private Vector3 forwardCollierPos;
	[HideInInspector]
	public bool hasBeenHit;
	private PlayerSpeech playerSpeech;
	public bool hadHighScore = false;

	private void Awake ()
	{
		RegisterEvents (
			new KGEvent (Events.SoftReborn, OnReborn)
		);
	}

	private void Start ()
	{
		emitter = GetComponentInParent<DeathEmitter>();
		playerSpeech = GetComponentInChildren <PlayerSpeech>();
		FindForwardPosition();
	}

	private void OnReborn ()
	{
		hasBeenHit = false;
	}


	private void FindForwardPosition()
	{
		BoxCollider [] colliders = GetComponentsInChildren<BoxCollider>();
		foreach (var collider in colliders)
		{
			// Corner of each child box in local terms: centre plus half size plus the child's
			// local position.
			Vector3 posF = collider.center + (collider.size / 2f) + collider.transform.localPosition;
			// The box corner with the largest x wins; since forwardCollierPos starts at zero, a
			// corner only replaces it when its x is positive.
			if (posF.x > forwardCollierPos.x)
				forwardCollierPos = posF;
		}

    }
	public void RegisterForwardHit (Vector3 hitPosition, Vector3 wreckMaxPosition)
	{
		// Forward hit: the wreck reaches the other car's far corner, as computed by HitTrigger.
		this.wreckMaxPosition = wreckMaxPosition;
		RegisterHit (hitPosition);
	}
	public void RegisterBehindHit (Vector3 hitPosition)
	{
		// Behind hit: the wreck reaches this car's own front corner, found once in Start.
		wreckMaxPosition = transform.position + forwardCollierPos;
		RegisterHit (hitPosition);
	}

	private void RegisterHit (Vector3 hitPosition)
	{
		if (!hasBeenHit) 
		{
			hasBeenHit = true;
			EventManager.TriggerEvent (Events.PlayerDeath);
			emitter.Emit (hitPosition);
		}

		SoundManager.Instance.PlayCollisionSound ();
	}

	public Vector3 GetWreckPos()
	{
		return wreckMaxPosition;
	}

	public void TriggerSpeech()
	{
		// Fires at most once per car instance; nothing in this class clears the flag.
		if(!hadHighScore)
		{
			hadHighScore = true;
			if(playerSpeech != null)
			{
				playerSpeech.TriggerShowText();
			}			
			else
			{
				Debug.Log("No Speech component! on " + gameObject.name);
			}
		}
	}
}
