/*
 * Smoothly follows the player car along x. Each PlayerMove event sets a target position, and
 * LateUpdate eases the camera toward it with SmoothDamp. The target's y and z come from
 * preStartPos while centered on the player, or from the current town's play offset otherwise, and
 * its x is the player's x minus that offset's x. CenterOnPlayer switches between these offsets
 * and, in the two special towns, starts a slerp to the play rotation or back to the initial one.
 * PlayerCarCreate sets which town mode applies and, for a fresh car, snaps the camera back to its
 * start position.
 */
using System.Collections;
using UnityEngine;

public class CameraDampFollow : MonoBehaviourEvent
{
    public float smoothTime;

    private Vector3 velocity = Vector3.zero;

    private Vector3 playPos;
    public Vector3 preStartPos;
    public Vector3 playPosNormal;
    public Vector3 playPosWrongTurn;
    public Vector3 playRotationWrongTurn;

    public Vector3 playPosDoubleTown;
    public Vector3 playRotationDoubleTown;
    public float rotationSpeed;

    private Vector3 initRotation;

    private bool centerOnPlayer = true;

    private Vector3 initialPos;
    private Vector3 moveTo;
    private Vector3 rotateTo;

    private float lastPos;

    private bool wrongTurnMode;
    private bool doubleTownMode;

    private void Awake()
    {
        RegisterEvents(
            new KGEvent<bool>(Events.CenterOnPlayer, OnCenterOnPlayer),
            new KGEvent<float>(Events.PlayerMove, OnPlayerMove),
            new KGEvent<RebornStruct>(Events.PlayerCarCreate, OnPlayerCarCreate)
        );

        initialPos = transform.position;
        moveTo = transform.position;
        initRotation = transform.rotation.eulerAngles;
    }

    private void OnCenterOnPlayer(bool isCenterOnPlayer)
    {
        if (isCenterOnPlayer)
        {
            centerOnPlayer = true;
            // Re-targets with the last known player x so the switch takes effect without waiting
            // for the next move.
            OnPlayerMove(lastPos);
            if (wrongTurnMode)
            {
                StartCoroutine(Rotate(initRotation));
                playPos = playPosWrongTurn;
            }
            else if (doubleTownMode)
            {
                StartCoroutine(Rotate(initRotation));
                playPos = playPosDoubleTown;
            }
            else
            {
                playPos = playPosNormal;
            }
        }
        else
        {
            centerOnPlayer = false;
            if (wrongTurnMode)
            {
                StartCoroutine(Rotate(playRotationWrongTurn));
                playPos = playPosWrongTurn;
            }
            else if (doubleTownMode)
            {
                StartCoroutine(Rotate(playRotationDoubleTown));
                playPos = playPosDoubleTown;
            }
            else
            {
                playPos = playPosNormal;
            }
        }
    }

    private void OnPlayerCarCreate(RebornStruct reborn)
    {
        wrongTurnMode = Storage.GetCurTownInd() == (int)TrackEnum.City3;
        doubleTownMode = Storage.GetCurTownInd() == (int)TrackEnum.City4;

        if (!reborn.isReborn)
        {
            transform.position = initialPos;
            // Zeroing velocity stops SmoothDamp from carrying the old motion past the snap.
            velocity = Vector3.zero;
            OnPlayerMove(reborn.position.x);
        }
    }

    private void OnPlayerMove(float newPos)
    {
        lastPos = newPos;
        Vector3 pos;
        if (centerOnPlayer)
        {
            pos = preStartPos;
        }
        else
        {
            pos = playPos;
        }
        // Example: a player at x 20 with an offset x of 3 gives a target x of 17.
        pos.x = newPos - pos.x;
        moveTo = pos;
    }

    private IEnumerator Rotate(Vector3 to)
    {
        float t = 0;
        float startTime = Time.time;
        Quaternion fromQ = transform.rotation;
        Quaternion toQ = Quaternion.Euler(to);

        while (t <= 1.0f)
        {
            // t grows by rotationSpeed per second, so a value of 2 makes the turn take half a
            // second. The loop runs one frame past t = 1, and Slerp clamps t, so the rotation ends
            // exactly on the target.
            t = (Time.time - startTime) * rotationSpeed;
            transform.rotation = Quaternion.Slerp(fromQ, toQ, t);
            yield return null;
        }
    }

    private void LateUpdate()
    {
        transform.position = Vector3.SmoothDamp(transform.position, moveTo, ref velocity, smoothTime);
    }
}
