/// <summary>
/// How a car is paid for; Free cars cost nothing.
/// </summary>
public enum Currency
{
    Coin,
    Money,
    Free
}
