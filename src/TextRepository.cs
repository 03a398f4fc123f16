/*
 * Loads the phrase lists from the Resources asset "TextList" into static arrays in Awake and
 * serves random entries from them. Only collision text is localised: a Russian system language
 * gets the Ru variant and any other language gets En. Horn (score) text and backward text always
 * return En. The static getters need an instance to have run Awake first.
 */
using UnityEngine;

public class TextRepository : MonoBehaviour
{
    private static MultiText[] collisionText;
    private static MultiText[] scoreText;
    private static MultiText[] backwardText;
    private static bool isEnglish;

    private void Awake()
    {
        TextList list = Resources.Load<TextList>("TextList");
        scoreText = list.HornText;
        collisionText = list.CollisionText;
        backwardText = list.BackwardText;

        isEnglish = Application.systemLanguage != SystemLanguage.Russian;
    }

    public static string GetCollisionText()
    {
        return GetLocalisedText();
    }

    public static string GetBackwardText()
    {
        int id = Random.Range(0, backwardText.Length);
        MultiText item = backwardText[id];

        return item.En;
    }

    private static string GetLocalisedText()
    {
        int id = Random.Range(0, collisionText.Length);
        MultiText item = collisionText[id];

        if (isEnglish)
        {
            return item.En;
        }

        return item.Ru;
    }

    public static string GetScoreText()
    {
        return scoreText[Random.Range(0, scoreText.Length)].En;
    }
}
