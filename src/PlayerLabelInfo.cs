/*
 * What a player label shows.
 */
public enum PlayerLabelInfo
{
    Level,
    LevelFormatted,
    Score,
    Gold
}
