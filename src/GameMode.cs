/*
 * Play modes: no limit, a moves limit or a time limit.
 */
public enum GameMode
{
    gmRelaxed,
    gmChallenge,
    gmTimed
}
