/*
 * Keeps a text in step with the coin balance held by the store inventory. On enable it reads the
 * balance and subscribes to balance-change events, and on disable it unsubscribes, so the handler
 * runs only while the display is active. Each coin change refreshes the text and font size and
 * plays a pop that shrinks from 1.5x scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MySoomla;
using MySoomla.Store;
using UnityEngine.UI;

public class CoinsDisplay : MonoBehaviour
{
    public Text textDisplay;
    string coinsId;

    // Shows the current balance each time the display shows.
    void OnEnable()
    {
        coinsId = TrafficAssets.COIN_CURRENCY.ItemId;
        int balance = StoreInventory.GetItemBalance(coinsId);
        AdjustSize(balance);
        textDisplay.text = balance.ToString();
        
        StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
    }

    void OnDisable()
    {
        StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
    }

    void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        // Events for other currencies are ignored, and only a positive amountAdded plays the coin
        // sound, so spending updates silently.
        if(virtualCurrency.ItemId == coinsId)
        {
            if(amountAdded>0)
            {
                SoundManager.Instance.PlayCoinSound();
            }
            textDisplay.text = balance.ToString();
            AdjustSize(balance);
            StartCoroutine(ScaleEffect());
        }
    }


    void AdjustSize(int balance)
    {
        // Four-digit balances get the smaller font: 999 shows at 23 and 1000 at 17.
        if(balance>=1000)
        {
            textDisplay.fontSize = 17;
        }
        else
        {
            textDisplay.fontSize = 23;
        }
    }

    IEnumerator ScaleEffect()
    {
        Vector3 delta = new Vector3(1.5f, 1.5f, 0);
        transform.localScale = new Vector3(1.5f, 1.5f, 1);
        // X and Y shrink by 1.5 per second while Z stays 1, so the 0.5 excess takes about a third
        // of a second; the last line removes the final frame's undershoot.
        while(transform.localScale.x > 1f)
        {
            transform.localScale -= delta * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
