/*
 * Town picker. It loads the towns from TrafficAssets and hooks SaneHorizontalSnap, so the snapped
 * town's mission progress is shown and Play is hidden while scrolling. Each Play method sets the
 * town index to City4, City3 or the selected town. It then reports SelectTown, stores the index
 * with Storage.SetCurTownInd and invokes onPlayButtonPress.
 */
using UnityEngine;
using UnityEngine.Events;
using MySoomla.Store;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class NewTownSelector : MonoBehaviour
{
    public UnityEvent onPlayButtonPress;
    public GameObject playButton;
    public Text missionCount;
    
    private VirtualGood[] townArr;
    private int townIndex;
    private SaneHorizontalSnap horSnap;
    /// <summary>
    /// This is indexed by town index. For example, index 1 shows "current / 9". With eight entries,
    /// the town index must be below 8.
    /// </summary>
    private string[] maxMissionInTown = new string[] {"7", "9", "8", "0", "0", "6", "6", "6"};


    void Awake()
    {
        townArr = TrafficAssets.GetTowns();

        horSnap = GetComponent<SaneHorizontalSnap>();
        horSnap.selectionChanged = OnTownSelect;
        horSnap.isScrollingStatusChanged = OnIsScrollingChanged;
    }

    private void OnIsScrollingChanged(bool isScrolling)
    {
        playButton.SetActive(!isScrolling);
    }

    void OnTownSelect(int townIndex)
    {
        this.townIndex = townIndex;

        UpdateMissionCount();
    }

    private void UpdateMissionCount()
    {
        missionCount.text = Storage.GetCurMissionInTown(townIndex).ToString() + " / " + maxMissionInTown[townIndex];
    }
    
    public void PlayTwoWay()
    {
        PlayTown((int)TrackEnum.City4);
    }

    public void PlayWrongTurn()
    {
        PlayTown((int)TrackEnum.City3);
    }

    public void PlaySelected()
    {
        PlayTown(horSnap.GetSelectedTownIndex());
    }

    private void PlayTown(int index)
    {
        Debug.LogFormat("TownIndex: {0}", index);
        townIndex = index;
        // The town is stored before onPlayButtonPress fires, so its listeners already see it in
        // Storage.
        SetCurrentTown();
        onPlayButtonPress.Invoke();
    }

    private void SetCurrentTown()
    {
        var eventName = "SelectTown";
        var reportDic = new Dictionary<string, object>();
        reportDic.Add("Town", townArr[townIndex].Name);
        Analytics.CustomEvent(eventName, reportDic);

        Storage.SetCurTownInd(townIndex);
    }
}
