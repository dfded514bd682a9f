/*
 * Where the game is distributed: the site publishers, then the mobile stores.
 */
public enum Publisher
{
    TallaLorGames,
    BigFish,
    GameHouse,
    SAD,
    IWIN,
    Alawar,
    Immanitas,
    Wildtangent,
    Intenium,
    iOSFree,
    iOSFull,
    GoogleAndroidFree,
    GoogleAndroidFull,
    AmazonAndroidFree,
    AmazonAndroidFull
}
