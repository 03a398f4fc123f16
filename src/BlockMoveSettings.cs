/*
 * Distance and time ranges, one set per component, that BlockMove chooses among at random.
 */
using UnityEngine;

public class BlockMoveSettings : MonoBehaviour
{
    public new string name;
    public float minDist;
    public float maxDist;
    
    public float minTime;
    public float maxTime;
}
