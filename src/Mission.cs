/*
 * Inspector-edited data for one mission: prefab, reward, description, place index and id, with
 * name hidden.
 */
using System;
using UnityEngine;

[Serializable]
public class Mission {
    [HideInInspector]
    public string name = "Mission prefab";
    public GameObject prefab;
    public int reward;
    public string Disc;
    public int placeIndex;
    public string missionId;
}
