using UnityEngine;

public class HideSelfiOS : MonoBehaviour
{


	// Use this for initialization
	void Awake ()
    {
#if UNITY_ANDROID
        gameObject.SetActive(false);
#endif
    }
}
