using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GiveExtraAchiv : MonoBehaviour {
    // Start is called before the first frame update
    IEnumerator Start() {

        // Waits one second after the scene starts before granting.
        yield return new WaitForSeconds(1f);
        TryGiveAchiv();
    }

    void TryGiveAchiv() {
        AchvManager.Instance.GiveExtraAchiv();
    }
}
