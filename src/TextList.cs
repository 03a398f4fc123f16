/*
 * Asset holding the collision, horn and backward phrase lists that TextRepository loads from
 * Resources.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TextList", menuName = "Text/TextList")]
[System.Serializable]
public class TextList : ScriptableObject
{
    public MultiText[] CollisionText;
    public MultiText[] HornText;
    public MultiText[] BackwardText;
}
