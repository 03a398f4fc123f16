/*
 * Asset holding the car list, which TrafficAssets loads from Resources as "CarArray".
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CarArr", menuName = "Calsaza/CarArr")]
public class CarList : ScriptableObject
{
    public CarInfo[] carArray;
}
