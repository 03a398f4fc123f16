/*
 * On each PlayerCarCreate, chooses the traffic setup for the town stored in Storage. City4 uses
 * the double lane creators and CarStallDouble. City3 uses CarStall and talkTrigger with no lane
 * creators at all. Any other town uses only the single lane creators. Each branch first destroys
 * the cars of the setups it turns off and deactivates them. It then activates the chosen parts and
 * passes them the RebornStruct directly.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class ModeSelector : MonoBehaviourEvent {

    public CarLaneCreator[] carLaneCreatorArr;
    public CarLaneCreator[] carLaneDobuleCreatorArr;
    public GameObject carStall;
    public GameObject carStallDouble;
    public GameObject talkTrigger;

    void Awake()
    {
        RegisterEvents(
            new KGEvent<RebornStruct>(Events.PlayerCarCreate, OnPlayerCarCreate)
        );
    }

    void OnPlayerCarCreate(RebornStruct reborn)
    {
        // City4 clears the single lanes and CarStall before enabling the double-lane parts.
        if (Storage.GetCurTownInd() == (int)TrackEnum.City4)
        {
            for (var ii = 0; ii < carLaneCreatorArr.Length; ii++)
            {
                carLaneCreatorArr[ii].DestroyCarLane();
                carLaneCreatorArr[ii].gameObject.SetActive(false);
            }

            carStall.GetComponent<CarStall>().DestroyCars();
            carStall.SetActive(false);
            talkTrigger.SetActive(false);

            carStallDouble.GetComponent<CarStallDouble>().OnPlayerCarCreate(reborn);
            carStallDouble.SetActive(true);

            for (var ii = 0; ii < carLaneDobuleCreatorArr.Length; ii++)
            {
                carLaneDobuleCreatorArr[ii].gameObject.SetActive(true);
                carLaneDobuleCreatorArr[ii].OnPlayerCarCreate(reborn);
            }
        }
        else if (Storage.GetCurTownInd() == (int)TrackEnum.City3)
        {
            for (var ii = 0; ii < carLaneDobuleCreatorArr.Length; ii++)
            {
                carLaneDobuleCreatorArr[ii].DestroyCarLane();
                carLaneDobuleCreatorArr[ii].gameObject.SetActive(false);
            }

            for (var ii = 0; ii < carLaneCreatorArr.Length; ii++)
            {
                carLaneCreatorArr[ii].DestroyCarLane();
                carLaneCreatorArr[ii].gameObject.SetActive(false);
            }

            carStallDouble.GetComponent<CarStallDouble>().DestroyCars();
            carStallDouble.SetActive(false);

            carStall.SetActive(true);
            carStall.GetComponent<CarStall>().OnPlayerCarCreate(reborn);
            talkTrigger.SetActive(true);
        }
        else
        {
            // In the default case, both stalls are cleared and the talk trigger is hidden before
            // the single lane creators start.
            for (var ii = 0; ii < carLaneDobuleCreatorArr.Length; ii++)
            {
                carLaneDobuleCreatorArr[ii].DestroyCarLane();
                carLaneDobuleCreatorArr[ii].gameObject.SetActive(false);
            }
            carStallDouble.GetComponent<CarStallDouble>().DestroyCars();
            carStallDouble.SetActive(false);

            carStall.GetComponent<CarStall>().DestroyCars();
            carStall.SetActive(false);
            talkTrigger.SetActive(false);

            for (var ii = 0; ii < carLaneCreatorArr.Length; ii++)
            {
                carLaneCreatorArr[ii].gameObject.SetActive(true);
                carLaneCreatorArr[ii].OnPlayerCarCreate(reborn);
            }
        }
    }
}
