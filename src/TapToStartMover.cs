/*
 * Each time the object is enabled, sets the text's anchored y to moveLeftTo in the City4 town and
 * to 0 elsewhere, leaving x unchanged. Awake caches the RectTransform before OnEnable runs.
 */
using UnityEngine;

public class TapToStartMover : MonoBehaviour {

    public float moveLeftTo;

    RectTransform rectText;

    void Awake () {
        rectText = GetComponent<RectTransform> ();
    }

    void OnEnable () {
        if (Storage.GetCurTownInd () == (int)TrackEnum.City4) {
            Vector2 pos = rectText.anchoredPosition;
            pos.y = moveLeftTo;
            rectText.anchoredPosition = pos;
        } else {
            Vector2 pos = rectText.anchoredPosition;
            pos.y = 0.0f;
            rectText.anchoredPosition = pos;
        }
    }
}
