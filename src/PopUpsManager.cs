using UnityEngine;

public class PopUpsManager : MonoBehaviour
{
    /// <summary>
    /// The pop-up offering to continue the run; it holds ContinueClose.
    /// </summary>
    public GameObject continuePopUp;

    public void ShowContinuePopUp(bool isShow)
    {
        continuePopUp.SetActive(isShow);
    }
}
