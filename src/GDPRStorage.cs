/*
 * Persists consent state through StorageProvider under three boolean keys, each read as false when
 * unset.
 */
using UnityEngine;

public class GDPRStorage : MonoBehaviour {

    public static string show_personilised_ads = "GDPR_PERS";
    public static string asked_gdpr_key = "GDPR_ASKED_CONSENT";
    public static string gdpr_consent_key = "GDPR_GIVEN_CONSENT";
    /// <summary>
    /// Writes only the personalisation key and leaves the asked flag unset, so hadAskedGDPR still
    /// returns false.
    /// </summary>
    public static void SetAdsPersonalisation(bool isPersAds) {                        
        StorageProvider.SetBool(show_personilised_ads, isPersAds);
    }

    public static bool GetAdsPersonalisation() {        
        return StorageProvider.GetBool(show_personilised_ads, false);
    }

    public static bool hadAskedGDPR() {      
        return StorageProvider.GetBool(asked_gdpr_key, false);
    }

    public static bool GetGDPRAskedConsent() {
        return StorageProvider.GetBool(gdpr_consent_key, false);
    }

    /// <summary>
    /// Sets the asked flag and writes the same answer to both the consent and personalisation keys,
    /// so a later CheckGDPRConsent skips the panel.
    /// </summary>
    public static void SetConsentResult(bool hasConsented) {        
        StorageProvider.SetBool(asked_gdpr_key, true);
        StorageProvider.SetBool(gdpr_consent_key, hasConsented);              
        StorageProvider.SetBool(show_personilised_ads, hasConsented);
    }


}
