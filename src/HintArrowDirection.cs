/*
 * Where the hint arrow points.
 */
public enum HintArrowDirection
{
    Left,
    Right,
    Up,
    Down
}
