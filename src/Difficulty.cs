/*
 * Difficulty chosen by the player; Expert plays the "e" level files.
 */
public enum Difficulty
{
    Casual,
    Expert
}
