/*
 * What a level objective counts.
 */
public enum BoardObjectiveType
{
    Grass,
    Liana,
    Rock,
    Thorn,
    Metal,
    GoldenTile,
    Token1,
    Token2,
    Token3,
    Token4,
    Token5
}
