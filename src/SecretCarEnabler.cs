/*
 * When the scene starts, shows the secret object with a chance of probabilitySantis in 10000, but
 * only if the player does not already own car_id.
 */
using UnityEngine;
using MySoomla.Store;
public class SecretCarEnabler : MonoBehaviour {
    public string car_id;
    public int probabilitySantis;
    public GameObject secretObject;

    void Start () {
        SecretEnable ();
    }

    void SecretEnable () {
        // Random.Range with ints excludes the maximum and yields 0–9999, so a value of 50 gives a
        // 0.5% chance.
        if (!HasThisCar () && Random.Range (0, 10000) < probabilitySantis) {
            secretObject.SetActive (true);
        }
    }

    bool HasThisCar () {
        return StoreInventory.GetItemBalance (car_id) > 0;
    }
}
