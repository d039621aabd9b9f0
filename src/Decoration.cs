/// <summary>
/// A runner's decoration, cast from the hat number.
/// </summary>
public enum Decoration
{
}
