/// <summary>
/// Wheel segments; the lower-case name gives the sprite path, e.g. GEM5 is "Rewards/reward_gem5".
/// </summary>
public enum Reward
{
    GEM5,
    GEM10,
    GEM25,
    GEM50,
    GEM100,
    HAT_PARTY_RED,
    HAT_PARTY_GREEN,
    HAT_PARTY_BLUE,
    HAT_CAP_RED,
    HAT_CAP_GREEN,
    HAT_CAP_BLUE
}
