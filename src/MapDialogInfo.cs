/// <summary>
/// Holds one conversation line: a translation tag, a character number and an optional amulet name.
/// </summary>
public class MapDialogInfo  {
    public string Tag;
    public int Char;
    public string Amulet;
    public MapDialogInfo(string _Tag, int _Char, string _Amulet = "") {
      Tag = _Tag;
      Char = _Char;
      Amulet = _Amulet;
    }

}
