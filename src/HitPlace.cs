/// <summary>
/// Side of the player car a HitTrigger covers.
/// </summary>
public enum HitPlace
{
    Back,
    Left,
    Right,
    Forward
}
