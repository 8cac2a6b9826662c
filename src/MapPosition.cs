/// <summary>
/// Names four positions; with no explicit values, the members are numbered 0 to 3 in order.
/// </summary>
public enum MapPosition
{
    Position_1,
    Position_2,
    Position_3,
    Position_4
}
