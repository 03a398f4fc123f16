/*
 * One leaderboard row that shows a place, a score and a name, all tinted with the player colour or
 * the base colour. SetVisible toggles the row's whole GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueListItem : MonoBehaviour
{

    public Text placeText;
    public GameObject[] medals; // Top 3 Medal sprites
                                // Child element with the medal sprite. 


    public Text scoreText;
    public Text nameText;
    public Color playerColor;
    public Color baseColor;

    /// <summary>
    /// Places 1 to 3 activate medals[place - 1]. Nothing here deactivates a medal, so a medal stays
    /// on once it has been shown.
    /// </summary>
    public void SetMedal(int place)
    {
        if (place <= 3)
        {
            Debug.Log("Setting Medal: " + place);
            var medal = medals[place - 1];
            Debug.Log("Medal " + medal);
            medal.SetActive(true);
        }
    }

    public void SetData(int place, int score, string name, bool isPlayer)
    {

        this.placeText.text = place.ToString();
        this.scoreText.text = score.ToString();
        this.nameText.text = name;

        Color color = isPlayer ? playerColor : baseColor;

        placeText.color = color;
        scoreText.color = color;
        nameText.color = color;
    }

    public void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }
}
