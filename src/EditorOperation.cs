/*
 * What a click on the board does in the level editor.
 */
public enum EditorOperation
{
    CreateTab,
    Gold,
    Metal,
    Token,
    Liana,
    Rock,
    Grass,
    OnboardPowerUp1,
    OnboardPowerUp2a,
    OnboardPowerUp2b,
    OnboardPowerUp3,
    LevelItem,
    Imp,
    Thorn1,
    Thorn2,
    Ice,
    NoSpawn,
    EmptyAtStart
}
