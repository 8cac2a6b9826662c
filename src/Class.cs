namespace Class
{
    /// <summary>
    /// Empty marker so the namespace BlockSort uses exists.
    /// </summary>
    internal class ClassMarker
    {
    }
}
