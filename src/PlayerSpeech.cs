/*
 * Shows the score speech bubble by setting the text from TextRepository, enabling the canvas and
 * firing the animator's "Activ" trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSpeech : MonoBehaviour
{
	public Text text;
	public GameObject canvas;
    private Animator animator;

    void Start()
    {
        // Passing true includes inactive children, so an animator under a hidden canvas is still
        // found.
        animator = GetComponentInChildren<Animator>(true); 
    }
    
    public void TriggerShowText()
    {
        ShowText(TextRepository.GetScoreText());
    }
    
    private void ShowText(string speech)
    {
        text.text = speech;
        canvas.SetActive(true);
        animator.SetTrigger("Activ");
    }
}
