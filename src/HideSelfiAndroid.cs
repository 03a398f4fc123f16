/*
 * Deactivates its GameObject as soon as Start runs; the code has no platform check.
 */
using UnityEngine;

public class HideSelfiAndroid : MonoBehaviour {

	void Start () {
        gameObject.SetActive(false);
	}
}
