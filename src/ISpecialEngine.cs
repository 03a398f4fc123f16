/// <summary>
/// Extra visuals of a player car's engine, driven by PlayerMove.
/// </summary>
public interface ISpecialEngine
{
    void Init(float topSpeed, float accel, float deccel);
    void Accelerate(float curSpeed);
    void Deccelerate(float curSpeed);
}
