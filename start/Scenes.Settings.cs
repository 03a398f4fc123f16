// Scene 1 (game): the settings menu.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
        static void BuildSettings()
        {
            NavigationManager nav = menu.GetComponent<NavigationManager>();
            MenuPopUpManager popUpMenu = menu.GetComponent<MenuPopUpManager>();
            // The privacy button opens the consent pop-up; it shows once the player has answered.
            GDPRSettings gdpr = Add<GDPRSettings>(nav.settingsMenu);
            gdpr.adsPrivacyButton = Btn("Privacy", nav.settingsMenu.transform, popUpMenu, "ShowGDPR").gameObject;
            Btn("Consent", popUpMenu.gdprPopUp.transform, gdpr, "OnConsentClick");
            Btn("Dissent", popUpMenu.gdprPopUp.transform, gdpr, "OnDissentClick");
            // The sound button turns the stored setting over and applies it to the effects and weather.
            Btn("Sound", nav.settingsMenu.transform, null, null).onClick.AddListener(() => SoundManager.Instance.SetOnSound(Storage.ToggleEnableAudio()));
        }
    }
}
