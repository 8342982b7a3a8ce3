/// <summary>
/// Game mode: infinity counts waves 20 further on and goes past the unique boss.
/// </summary>
public enum EGAMEMODE
{
    NORMALMODE = 0,
    INFINITYMODE = 1
}
