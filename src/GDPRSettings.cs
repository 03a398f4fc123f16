/*
 * Settings-screen controls: the privacy button appears only after consent was asked, and its
 * buttons overwrite the stored choice.
 */
using UnityEngine;
public class GDPRSettings : MonoBehaviour {

    #region Inspector fields
    public GameObject adsPrivacyButton;

    #endregion

    private void OnEnable() {
        adsPrivacyButton.SetActive(GDPRStorage.hadAskedGDPR());
    }

    public void OnConsentClick() {
        GDPRStorage.SetConsentResult(true);
    }

    public void OnDissentClick() {
        GDPRStorage.SetConsentResult(false);
    }
}
