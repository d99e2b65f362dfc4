/// <summary>
/// Facing of an actor on the grid.
/// </summary>
public enum Direction
{
    Up,
    Down,
    Left,
    Right
}
