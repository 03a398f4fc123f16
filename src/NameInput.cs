/*
 * Name entry screen. It pre-fills the field from the platform's local user name and allows
 * confirmation only for names of at least two characters. On confirmation it navigates back and
 * hands the name to the league manager, either renaming or storing it and accepting the league.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class NameInput : MonoBehaviour
{
    public Button okButton;
    public InputField nameInput;
    public NavigationManager navigationManager;
    void Start()
    {
        // The listener is added before the prefill below, so assigning the text also updates the
        // button.
        nameInput.onValueChanged.AddListener(OnInputChange);

        ILocalUser profile = Social.localUser;
        // A user name of "Uninitialized" is not copied into the field.
        if (profile != null && profile.userName != "Uninitialized")
        {
            nameInput.text = profile.userName;
        }
    }

    public void ChangeNameClick()
    {
        navigationManager.GoBack();
        LeagueManager.Instance.ChangeName(nameInput.text);
    }

    public void AcceptButtonClick()
    {
        navigationManager.GoBack();
        // The name is saved locally before AcceptLeague is called.
        Storage.SetLeagueName(nameInput.text);

        LeagueManager.Instance.AcceptLeague(nameInput.text);
    }

    void OnEnable()
    {
        // Re-checks the button each time the screen is shown, because the text may already hold a
        // value.
        OnInputChange(nameInput.text);
    }

    void OnInputChange(string nameText)
    {
        // One-character and empty names keep the button disabled.
        okButton.interactable = nameText.Length > 1;
    }
}
