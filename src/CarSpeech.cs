/*
 * Shows a speech bubble above a car. Each public call takes random text from TextRepository,
 * writes it, enables the canvas and fires the "Activ" animation trigger. The backward text appears
 * at most once per instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSpeech : MonoBehaviour
{
    public Text text;
    public GameObject canvas;

    private Animator animator;

    public bool adjustSize = false;
    private bool alreadyShowedBackwardText = false;

    private void Start()
    {
        // Includes inactive children, so an animator under the hidden canvas is still found.
        // ShowText relies on Start having run first.
        animator = GetComponentInChildren<Animator>(true);
    }

    private void ShowText(string speech)
    {
        if (adjustSize)
        {
            AdjustSize(speech.Length);
        }

        text.text = speech;
        canvas.SetActive(true);
        animator.SetTrigger("Activ");
    }

    /// <summary>
    /// Shorter text gets a larger font: for example, 5 characters gives 24, and anything over 18
    /// characters stays at 13.
    /// </summary>
    private void AdjustSize(int len)
    {
        int size = 13;
        if (len <= 3)
        {
            size = 40;
        }
        else if (len <= 7)
        {
            size = 24;
        }
        else if (len <= 11)
        {
            size = 22;
        }
        else if (len <= 18)
        {
            size = 18;
        }
        text.fontSize = size;
    }

    public void ForwardCrash()
    {
        ShowText(TextRepository.GetCollisionText());
    }

    public void BackwardChash()
    {
        ShowText(TextRepository.GetCollisionText());
    }

    public void HonkSpeech()
    {
        ShowText(TextRepository.GetScoreText());
    }

    public void BackwardText()
    {
        if (!alreadyShowedBackwardText)
        {
            ShowText(TextRepository.GetBackwardText());
            alreadyShowedBackwardText = true;
        }
    }
}
