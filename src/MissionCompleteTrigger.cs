/*
 * The first time a Player-tagged collider enters, deactivates its own GameObject, plays the
 * animator's Activ trigger and raises MissionTrigger with missionIndex.
 */
using UnityEngine;

public class MissionCompleteTrigger : MonoBehaviour {

    public Animator anim;
    [HideInInspector]
    public int missionIndex;

    private bool isComleated;

    public void OnTriggerEnter(Collider other)
    {
        // The flag stops a second entry from completing the mission twice.
        if(!isComleated && other.CompareTag("Player"))
        {
            isComleated = true;
            DisableSelf();
            TriggerCoinPopUp();
            // The index is sent as an int, so MissionTrigger listeners must subscribe with int.
            EventManager.TriggerEvent(Events.MissionTrigger, missionIndex);
        }
    }

    public void TriggerCoinPopUp()
    {
        if(anim != null)
        {
            anim.SetTrigger("Activ");
        }
        else
        {
            Debug.Log("Error No coin popUp");
        }
    }

    public void DisableSelf()
    {
        gameObject.SetActive(false);
    }
}
