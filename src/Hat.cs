/// <summary>
/// Hats won on the wheel; numbered from 1, since hat 0 is the free default.
/// </summary>
public enum Hat
{
    PARTY_RED = 1,
    PARTY_GREEN,
    PARTY_BLUE,
    CAP_RED,
    CAP_GREEN,
    CAP_BLUE
}
