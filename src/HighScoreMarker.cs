/*
 * On PlayerCarCreate for a fresh start, places a marker at the stored high score's distance past
 * the spawn point, except on the City4 track. A reborn car keeps the existing marker.
 */
using UnityEngine;

public class HighScoreMarker : MonoBehaviourEvent {

    public GameObject highScoreMarker;
    GameObject marker;

    void Awake()
    {
        RegisterEvents(
            new KGEvent<RebornStruct>(Events.PlayerCarCreate, OnPlayerCarCreate)
        );
    }

    void OnPlayerCarCreate(RebornStruct reborn)
    {        
        // A fresh start removes the marker that the previous run placed.
        if (!reborn.isReborn)
        {
            Destroy(marker);
        }
        if (!reborn.isReborn && Storage.GetCurTownInd() != (int)TrackEnum.City4)
        {
            var highScore = Storage.GetHighScore();

            // For example, a spawn x of 5 and a high score of 120 put the marker at x 125. The y
            // and z values are fixed.
            var markerPos = new Vector3(reborn.position.x + highScore, 10.88f, 44.4f);

            marker = Instantiate(highScoreMarker, markerPos, Quaternion.identity);
        }
    }
}
