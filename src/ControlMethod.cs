/// <summary>
/// How the player steers; the options toggle only TOUCH (0) and FOLLOW (1).
/// </summary>
public enum ControlMethod
{
    TOUCH = 0,
    FOLLOW = 1,
    KEYS
}
