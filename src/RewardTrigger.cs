/*
 * A level pickup. On contact with the player it deactivates itself, plays its popup animation, and
 * gives either 10 coins or one of the configured car.
 */
using UnityEngine;
using UnityEngine.UI;
using MySoomla.Store;

public class RewardTrigger : MonoBehaviour {
    public Animator anim;
    public string car_id;
    public bool giveCar;
    int reward = 10;

    public void OnTriggerEnter (Collider other) {
        if (other.CompareTag("Player")) {
            // Deactivating first stops further trigger messages, so the same pickup cannot pay
            // twice.
            DisableSelf();
            TriggerCoinPopUp();
            if (!giveCar) {
                StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, reward);
            }
            else {
                // The car's stored count goes up by one. The coin sound plays only in this branch.
                StoreInventory.GiveItem(car_id, 1);
                SoundManager.Instance.PlayCoinSound();
            }
        }
    }

    public void TriggerCoinPopUp () {
        if (anim != null)
            anim.SetTrigger ("Activ");
        else {
            Debug.Log ("Error No coin popUp");
        }
    }

    public void DisableSelf () {
        gameObject.SetActive (false);
    }
}
