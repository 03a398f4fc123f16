/// <summary>
/// Keys of the DETest lookup timing.
/// </summary>
public enum E
{
    T1,
    T2,
    T3,
    T4
}
