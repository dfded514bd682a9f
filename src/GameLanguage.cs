/*
 * Languages the game can be set to; AutoDetect keeps the saved or the system's language.
 */
public enum GameLanguage
{
    AutoDetect,
    English,
    French,
    German,
    Portuguese,
    Spanish,
    Italian,
    Dutch,
    Polish,
    Czech,
    Russian,
    Japanese
}
