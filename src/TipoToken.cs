/*
 * Kinds of board piece. Numbering starts at 1 so a tab saved without a piece keeps 0; every kind
 * from BombHorizLeft on is a power-up piece.
 */
public enum TipoToken
{
    Token = 1,
    Rock,
    Metal,
    Grass,
    Imp,
    Ice,
    Rune,
    BombHorizLeft,
    OnboardPowerUp01,
    OnboardPowerUp02a,
    OnboardPowerUp02b,
    OnboardPowerUp03
}
