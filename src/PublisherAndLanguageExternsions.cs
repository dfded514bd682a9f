/*
 * Holds two fixed lists, filled once by the static constructor before first use: the languages
 * offered to the player, led by an automatic-detection entry, and the distribution portals the
 * game recognises.
 */
using System.Collections.Generic;

public static class PublisherAndLanguageExternsions 
{

    /// <summary>
    /// Both lists are public and mutable, so any caller can change them for the rest of the
    /// session.
    /// </summary>
    public static List<GameLanguage> ListLanguages;
    public static List<Publisher> SitePublishers;

    static PublisherAndLanguageExternsions() 
    {
        ListLanguages = new List<GameLanguage>{
            GameLanguage.AutoDetect,
            GameLanguage.English,
            GameLanguage.French,
            GameLanguage.German,
            GameLanguage.Spanish,
            GameLanguage.Dutch,
            GameLanguage.Italian,
            GameLanguage.Portuguese,
        };


        SitePublishers = new List<Publisher>{ 
            Publisher.TallaLorGames,
            Publisher.BigFish,
            Publisher.GameHouse,
            Publisher.SAD,
            Publisher.IWIN,
            Publisher.Alawar,
            Publisher.Immanitas,
            Publisher.Wildtangent,
            Publisher.Intenium,
        };
    }


}
