/// <summary>
/// The store the ads are set up for; it picks the game id.
/// </summary>
public enum AppStore
{
    GooglePlay,
    IOS
}
