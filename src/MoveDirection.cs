/// <summary>
/// Direction of one recorded block move; up is towards the top row of the layout.
/// </summary>
public enum MoveDirection
{
    right,
    left,
    up,
    down
}
