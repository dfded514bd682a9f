/*
 * The power-ups of the level's power-up bar.
 */
public enum LevelPowerUps
{
    Dagger,
    Shears,
    Hammer,
    Whirlwind,
    Dreamcatcher,
    BlackHole,
    Bomb
}
