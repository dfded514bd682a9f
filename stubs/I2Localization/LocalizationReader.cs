/*
 * Stand-in for I2 Localization's LocalizationReader (I2.Loc): reads a translation file's text.
 */
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationReader
    {
        public static string ReadCSVfile(string Path, Encoding encoding)
        {
            return File.ReadAllText(Path, encoding);
        }
    }
}
