/*
 * Lets the player choose between standard and alternative controls and stores the choice. Awake
 * loads the saved setting into PlayerControls; each choice button saves it through Storage, marks
 * the selected button and sends an analytics event. The inGame flag records that the how-to-play
 * popup opened automatically on the first game, in which case a choice also shows the HUD; the
 * flag is reset after each choice or cancel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ControlSwither : MonoBehaviour {

    public Image standardButtonImage;
    public Image advancedButtonImgage;
    public Sprite selectedButtonSprite;
    public Sprite notSelectedButtonSprite;

    NavigationManager navigationManager;
    MenuPopUpManager menuPopUp;
    bool inGame = false;

    // Use this for initialization
    void Awake () {
        navigationManager = GetComponent<NavigationManager>();
        menuPopUp = GetComponent<MenuPopUpManager>();
        PlayerControls.alternativeControls = Storage.isAlternativeControls();
    }

    public void ShowControlsFirstTime() {
        // Storage reports the alternative flag, so it is negated into the standard flag that
        // IndicateSelected expects.
        IndicateSelected(!Storage.isAlternativeControls());

        if (Storage.IsFirstGame()) {
            menuPopUp.ShowHowToPlay();
            inGame = true;
        }
        
    }

    public void ShowControls() {
        SoundManager.Instance.PlayButtonSound();

        // Opened from the menu, so a choice made here does not show the HUD.
        inGame = false;

        IndicateSelected(!Storage.isAlternativeControls());
        menuPopUp.ShowHowToPlay();
    }

    public void CloseControlsSelect() {
        SoundManager.Instance.PlayButtonSound();
        // Cancelling keeps the current scheme and reports it, along with whether this was the
        // first-game popup.
        menuPopUp.GoBack();

        //analitics
        Analytics.CustomEvent("SetControlsCanceled", new Dictionary<string, object>{
            { "isAlternative", PlayerControls.alternativeControls},
            { "isFirstTime", inGame}});
        inGame = false;
    }

    public void EnableAlternativeControlScheme() {
        SoundManager.Instance.PlayButtonSound();
        PlayerControls.alternativeControls = true;
        Storage.SetAlternativeControlsSettings(true);
     
        if(inGame) {
            navigationManager.DisplayHUDElements(true);
        }

        //analitics
        Analytics.CustomEvent("SetControls", new Dictionary<string, object>{
            { "isAlternative", true},
            { "isFirstTime", inGame}});
        inGame = false;

        IndicateSelected(false);
    }

    public void DisableAlternativeControlScheme() {
        SoundManager.Instance.PlayButtonSound();
        PlayerControls.alternativeControls = false;
        Storage.SetAlternativeControlsSettings(false);


        if(inGame) {
            navigationManager.DisplayHUDElements(true);
        }
        //analitics
        Analytics.CustomEvent("SetControls", new Dictionary<string, object>{
            { "isAlternative", false},
            { "isFirstTime", inGame}});
        inGame = false;

        IndicateSelected(true);
    }

    private void IndicateSelected(bool isStandardControls) {  
        // Exactly one of the two buttons shows the selected sprite.
        standardButtonImage.sprite = isStandardControls ? selectedButtonSprite : notSelectedButtonSprite;
        advancedButtonImgage.sprite = isStandardControls ? notSelectedButtonSprite : selectedButtonSprite;
    }
}
