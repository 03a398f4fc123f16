using System;
using System.IO;
using MySoomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>Each test starts from fresh prefs, an empty engine and a declining store.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".json");

    protected GameTest()
    {
        PlayerPrefs.Open(prefs);
        EngineLoop.Reset();
        UnityPurchasing.ApprovePurchases = false;
        Social.reportedProgress.Clear();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        File.Delete(prefs);
    }

    protected const string Coins = "coin_currency_ID";

    /// <summary>The store over a two-car catalogue: a free first car and one for 300 coins.</summary>
    protected static void InitStore()
    {
        var cars = ScriptableObject.CreateInstance<CarList>();
        cars.carArray = new[] { Car("car_free", 0, Currency.Free), Car("car_coin", 300, Currency.Coin) };
        Resources.Register("CarArray", cars);
        new GameObject("purchaser").AddComponent<Purchaser>();
        SoomlaStore.Initialize(new TrafficAssets());
    }

    static CarInfo Car(string id, int cost, Currency currency)
    {
        var car = ScriptableObject.CreateInstance<CarInfo>();
        car.Name = id;
        car.storeId = id;
        car.cost = cost;
        car.currency = currency;
        return car;
    }

    /// <summary>A lane car prefab 4 units long.</summary>
    protected static GameObject CarPrefab(string name)
    {
        var car = new GameObject(name);
        car.AddComponent<BoxCollider>().size = new Vector3(4, 1, 1);
        car.AddComponent<DistanceCache>();
        return EngineLoop.MakePrefab(car);
    }

    /// <summary>Takes the lanes' traffic off the road (or puts it back), for tests whose job is not the traffic.</summary>
    protected static void Traffic(bool on)
    {
        EngineLoop.Run(() => {
            foreach (var go in EngineLoop.SceneObjects())
                if (go.transform.parent == null && (go.name == "Cars" || go.name == "BackwardsCars"))
                    go.SetActive(on);
        });
    }

    /// <summary>An inactive object: its components wake on activation, after their fields are set.</summary>
    protected static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }
}
