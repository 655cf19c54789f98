using System;

namespace ValnoVio.DocumentManagerBase
{
    public static class ContentTypeGenerator
    {
        /// <summary>
        /// Erstellt die ContentTyp aus dem Filename
        /// 1. Filename wird anhand Punkt(.) aufsplittet
        /// 2. Letzte indiziert-Wert wird als ContentTyp genutzt
        /// </summary>
        /// <param name="filename">zu untersuchendes Filename</param>
        /// <returns>Content-Typ</returns>
        public static string Generate(string filename)
        {
            // A null filename throws here.
            string[] pieces = filename.Split('.');
            // "report.tar.gz" gives "gz", ".bashrc" gives "bashrc", "name." gives an empty string,
            // and "readme" gives null.
            if (pieces.Length > 1)
            {
                return pieces[pieces.Length - 1];
            }
            else
            {
                return null;
            }
        }
    }
}
