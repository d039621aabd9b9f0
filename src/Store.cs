/// <summary>
/// The store whose page the splash ad opens.
/// </summary>
public enum Store
{
    Google,
    Amazon,
    IOS
}
