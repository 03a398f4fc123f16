/*
 * Adds one to the medal-count achievement each time GetMedal is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetCoin : MonoBehaviour
{
    public void GetMedal()
    {
        AchvManager.Instance.IncAchv(AchvType.MedalsCount,1);
    }
}
