/*
 * Converts the player's x distance from the start into a score by dividing by scoreDivider, then
 * shows it on the odometer. It also places a high-score post ahead of each newly created car. The
 * start x is re-read on every soft restart, and the static score can be read elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using MySoomla;

public class ScoreManager : MonoBehaviourEvent {

    public Odometr odometr;
    public static float score;
    public float scoreDivider;
    public Transform playerStartPosition;
    public GameObject highScorePost;
    public Vector3 biasPos;

    float x0;

    void Awake() {
        RegisterEvents(new KGEvent<float>(Events.PlayerMove, OnPlayerMove), new KGEvent<RebornStruct>(Events.PlayerCarCreate, OnPlayerCarCreate), new KGEvent(Events.SoftRestart, OnRestart));

        x0 = playerStartPosition.position.x;
    }

    void OnPlayerCarCreate(RebornStruct reborn) {
        // A reborn car keeps the post where it already is.
        if (reborn.isReborn) {
            return;
        }

        // This inverts the score formula: a high score of 50 with a divider of 0.2 gives 50 × 0.2
        // + 1 = 11 world units ahead.
        float distance = Storage.GetHighScore() * scoreDivider + 1.0f;

        Vector3 pos = biasPos + new Vector3 (reborn.position.x + distance, 0.0f);
        // Only distances over 6 move the post; shorter ones leave its previous position.
        if (distance > 6.0f) {
            highScorePost.transform.position = pos;
        }
        highScorePost.SetActive(Storage.GetCurTownInd() != (int)TrackEnum.City4);
    }

    void OnRestart() {
        x0 = playerStartPosition.position.x;
    }

    void OnPlayerMove (float playerPos) {
        // For example, x0 = 10, position 30 and divider 2 give a score of 10.
        score = (playerPos - x0) / scoreDivider;
        odometr.SetValue (score);
    }
}
