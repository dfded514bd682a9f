/*
 * Where a rocket flies.
 */
public enum RockectDirection
{
    Left,
    Right,
    Up,
    Down
}
