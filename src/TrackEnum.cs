/// <summary>
/// Town indices with their own rules: City3 is the wrong-way town, City4 the two-way town.
/// </summary>
public enum TrackEnum
{
    City3 = 3,
    City4 = 4
}
