// Scene 1 (game): the garage, the coin market and the more-games menu.
using MySoomla.Store;
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
        static void BuildStore()
        {
            NavigationManager nav = menu.GetComponent<NavigationManager>();
            // In scene 1, not 0: its ads are asked for after the consent answer is stored.
            Add<AdmobAd>(Obj("AdmobAd"));
            Add<GiveExtraAchiv>(Obj("GiveExtraAchiv"));

            // The garage: a row per car; coin cars are bought with coins, cars with ads for a video;
            // an owned car is made the current car and driven at once.
            int carCount = 0;
            foreach (CarInfo car in Resources.Load<CarList>("CarArray").carArray) {
                string id = car.storeId, name = car.Name.Replace(" ", "");
                int carInd = carCount++;
                Transform row = Ui(name, nav.garageMenu.transform).transform;
                Label("Info", row, car.Name + ": " + (car.currency == Currency.Coin ? car.cost + " coins" : car.Discr));
                if (car.currency == Currency.Coin)
                    Btn("Buy" + name, row, null, null).onClick.AddListener(() => StoreInventory.BuyItem(id));
                if (!car.isNoAds)
                    Btn("AdFor" + name, row, null, null).onClick.AddListener(() => AdProvider.Instance.ShowRewardedAd(RewardEnum.Car, id));
                Btn("Drive" + name, row, null, null).onClick.AddListener(() => {
                    if (StoreInventory.GetItemBalance(id) > 0) {
                        Storage.SetCurCarInd(carInd);
                        menu.GetComponent<MenuManager>().RestartGame();
                    }
                });
            }

            // The coin market: the packs and no-ads through the billing, coins for a video.
            Transform coins = nav.coinMenu.transform;
            foreach (PurchasableVirtualItem item in new PurchasableVirtualItem[] { TrafficAssets.COIN_PACK_3K, TrafficAssets.COIN_PACK_9K, TrafficAssets.COIN_PACK_50K, TrafficAssets.NO_ADS })
                Btn("Buy" + item.Name.Replace(" ", ""), coins, null, null).onClick.AddListener(() => item.Buy(""));
            Button coinsForAd = Btn("CoinsForAd", coins, null, null);
            coinsForAd.onClick.AddListener(() => AdProvider.Instance.ShowRewardedAd(RewardEnum.MoneyReward));
            Label("Amount", coinsForAd.transform, "+" + CoinForAdReward.rewardAmount);

            // More games: the rate rewards (button i pays reward i, its label shown until paid; the
            // manager on the menu object, so its delayed payment outlives the menu) and the medal button.
            Transform more = nav.moreGamesMenu.transform;
            RateButtonsManager rate = Add<RateButtonsManager>(menu);
            rate.rewardCountText = Label("RewardsLeft", more);
            rate.rewardCoinLablel = new GameObject[3];
            string[] sites = { "Twitter", "Facebook", "Rate" };
            for (int i = 0; i < 3; i++) {
                int index = i;
                Button b = Btn(sites[i], more, null, null);
                b.onClick.AddListener(() => rate.GiveReward(index));
                rate.rewardCoinLablel[i] = Label("Reward", b.transform, "+100").gameObject;
            }
            Btn("Medal", more, Add<GetCoin>(menu), "GetMedal");
        }
    }
}
