/*
 * Checks EventManager's bus. KGEvent listeners hear an event only between StartListening and
 * StopListening, and a Bilboard hears NextMission only while its GameObject is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventTests : GameTest
{
    [Fact]
    public void Bus_TriggersListenersOfThatEventUntilTheyStop()
    {
        var heard = new List<string>();
        var a = new KGEvent<bool>(Events.ChangeTownAlertStatus, v => heard.Add("a" + v));
        var b = new KGEvent<bool>(Events.ChangeTownAlertStatus, v => heard.Add("b" + v));
        var horn = new KGEvent(Events.Horn, () => heard.Add("horn"));
        a.StartListening();
        b.StartListening();
        horn.StartListening();
        // Both a and b hear true; after a stops, only b hears false and the horn is heard once;
        // once all three have stopped, the last two triggers add nothing.
        EventManager.TriggerEvent(Events.ChangeTownAlertStatus, true);
        a.StopListening();
        EventManager.TriggerEvent(Events.ChangeTownAlertStatus, false);
        EventManager.TriggerEvent(Events.Horn);
        b.StopListening();
        horn.StopListening();
        EventManager.TriggerEvent(Events.ChangeTownAlertStatus, true);
        EventManager.TriggerEvent(Events.Horn);
        // An event nobody ever listened to does nothing.
        EventManager.TriggerEvent(Events.SetZeroPosition, 1f);
        Assert.Equal(new[] { "aTrue", "bTrue", "bFalse", "horn" }, heard);
    }

    [Fact]
    public void Component_HearsEventsOnlyWhileEnabled()
    {
        var board = new GameObject("board").AddComponent<Bilboard>();
        board.missionText = new GameObject("text").AddComponent<Text>();
        EventManager.TriggerEvent(Events.NextMission, new MissionData("A", 0));
        // While inactive, the board misses B and keeps A; once active again, it takes C.
        board.gameObject.SetActive(false);
        EventManager.TriggerEvent(Events.NextMission, new MissionData("B", 0));
        Assert.Equal("A", board.missionText.text);
        board.gameObject.SetActive(true);
        EventManager.TriggerEvent(Events.NextMission, new MissionData("C", 0));
        Assert.Equal("C", board.missionText.text);
    }
}
