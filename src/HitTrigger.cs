/*
 * Trigger volume on a player car part, with hitPlace naming its side. On contact with a Car-tagged
 * collider it classifies the hit as from behind or ahead, forwards it to the parent HitManager,
 * then makes the other car speak or marks it for removal. A HighScore-tagged collider instead
 * triggers the player's high-score speech.
 */
using UnityEngine;

public class HitTrigger: MonoBehaviour
{
	public HitPlace hitPlace;
	private HitManager HitManager;
 
	private void Start() {
		HitManager = GetComponentInParent<HitManager>();
	}
 
	public void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Car") && HitManager != null)
		{
			Vector3 curPosition = other.transform.position;
			// The other collider is used as a BoxCollider, and its half size plus its position
			// gives its far corner: at x 10 with size.x 4 that is 12, so a trigger at x 13 counts
			// as a hit from behind.
			Vector3 colliderSizePos = (other as BoxCollider).size / 2;
			Vector3 wreckMaxPos = curPosition +  colliderSizePos;
			
			if (this.transform.position.x > wreckMaxPos.x) 
			{
				HitManager.RegisterBehindHit (this.transform.position);
			}
			else 
			{
				HitManager.RegisterForwardHit (this.transform.position, wreckMaxPos);
			}

			CarSpeech carSpeech = other.gameObject.GetComponent <CarSpeech>();
			if( carSpeech != null)
			{
				TriggerCarSpeech(carSpeech);
			}
			else
			{
				other.gameObject.AddComponent<WreckRemover>();
			}
		}
		else if(other.CompareTag("HighScore") && HitManager != null)
		{
			HitManager.TriggerSpeech();
		}		
	}

	/// <summary>
	/// Back, Left and Right all use ForwardCrash; only Forward uses BackwardChash.
	/// </summary>
	private void TriggerCarSpeech(CarSpeech carSpeech)
	{
		switch (hitPlace)
		{
			case HitPlace.Back:
				carSpeech.ForwardCrash();
				break;

			case HitPlace.Left:
				carSpeech.ForwardCrash();
				break;
				
			case HitPlace.Right:
				carSpeech.ForwardCrash();
				break;

			case HitPlace.Forward:
				carSpeech.BackwardChash();
				break;		
		}
	}	
	   
}
