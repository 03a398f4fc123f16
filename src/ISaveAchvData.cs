/// <summary>
/// An achievement whose count can be saved on demand.
/// </summary>
public interface ISaveAchvData
{
    void SaveData();
}
