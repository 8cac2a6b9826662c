/// <summary>
/// A status type with a single member, Map_20, whose underlying value is 0.
/// </summary>
public enum MapStatus
{
    Map_20
}
