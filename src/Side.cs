/// <summary>A side of the screen or of a highlighted area.</summary>
public enum Side
{
    Top,
    Bottom,
    Left,
    Right,
}
