/// <summary>
/// Planet skins: the basic skin and six numbered ones, valued 0 to 6.
/// </summary>
public enum EPlanetSkin
{
    BASIC = 0,
    SKIN1 = 1,
    SKIN2 = 2,
    SKIN3 = 3,
    SKIN4 = 4,
    SKIN5 = 5,
    SKIN6 = 6
}
