/*
 * What holds the piece of a tab; None leaves it free.
 */
public enum TabObstacle
{
    None,
    Liana,
    Thorn1,
    Thorn2
}
