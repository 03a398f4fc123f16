using System;
using System.IO;
using GDPRAdmob;
using MySoomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>Each test starts from fresh prefs, an empty engine, a declining store and a consent stand-in that answers
/// in the EU; what the game prints is kept.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".json");
    static readonly TextWriter console = Console.Out;
    /// <summary>What the game printed since the test began.</summary>
    protected static readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        PlayerPrefs.Open(prefs);
        EngineLoop.Reset();
        UnityPurchasing.ApprovePurchases = false;
        GDPRAdmobPlugin.IsInEU = true;
        GDPRAdmobPlugin.Answers = true;
        log.GetStringBuilder().Clear();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        EngineLoop.Reset();
        File.Delete(prefs);
    }

    /// <summary>Runs the action; returns what the game printed meanwhile.</summary>
    protected static string Printed(Action action)
    {
        var all = log.GetStringBuilder();
        int from = all.Length;
        action();
        return all.ToString(from, all.Length - from).Replace("\r", "");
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

    /// <summary>Takes the lanes' traffic off the road (or puts it back), for tests not about the traffic.</summary>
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
