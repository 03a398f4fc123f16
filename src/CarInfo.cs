/*
 * Editor-created asset describing one car: its store id, shop and in-game models, display stats,
 * price and currency. TrafficAssets turns each one into a store good.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CarInfo", menuName = "Calsaza/CarInfo")]
[System.Serializable]
public class CarInfo : ScriptableObject
{
    public string Name;
    public string Discr;

    public string storeId;

    public GameObject displayModel;
    public GameObject gameModel;

    public int breaksStats;
    public int accelerationStats;
    public int speedStats;
    public int cost;
    public Currency currency;

    public bool isDoubleCoin;
    public Color kakahColor;

    public bool isNoAds = true;
}
