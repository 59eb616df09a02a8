/// <summary>
/// Internal class with no members, fields or methods, so it carries no behavior.
/// </summary>
internal class EmptyMarker
{
}
