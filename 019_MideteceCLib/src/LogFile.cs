using System;
using System.ServiceModel.Configuration;
using System.IO;

namespace Midetec.eCLib
{
    /// <summary>
    /// Writes a single text to a fixed file named Log.&lt;extension&gt;.
    /// </summary>
    public class LogFile
    {
        /// <summary>
        /// Logdatei anhand des Desktop-Folders schreiben
        /// </summary>
        /// <param name="Text"></param>
        /// <returns>Gibt den vollen Pfad und Namen der LogDatei zurück</returns>
        public static FileInfo WriteLogFile(string Text)
        {
            return WriteLogFile(Text, Environment.SpecialFolder.Desktop);
        }
        /// <summary>
        /// Logdatei anhand des Specialfolder-Enums schreiben
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Folder"></param>
        /// <returns>Gibt den vollen Pfad und Namen der LogDatei zurück</returns>
        public static FileInfo WriteLogFile(string Text, Environment.SpecialFolder Folder)
        {
            return WriteLogFile(Text, Environment.GetFolderPath(Folder));
        }
        /// <summary>
        /// Logdatei anhand eines Pfades schreiben
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Folder"></param>
        /// <returns>Gibt den vollen Pfad und Namen der LogDatei zurück</returns>
        public static FileInfo WriteLogFile(string Text, string Folder)
        {
            return WriteLogFile(Text, Folder, "txt");
        }
        /// <summary>
        /// Logdatei anhand eines Pfades schreiben
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Extension"></param>
        /// <returns>Gibt den vollen Pfad und Namen der LogDatei zurück</returns>
        public static FileInfo WriteLogFile(string Text, Environment.SpecialFolder Folder, string Extension)
        {
            return WriteLogFile(Text, Environment.GetFolderPath(Folder), Extension);
        }
        /// <summary>
        /// Logdatei anhand eines Pfades schreiben
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Folder"></param>
        /// <param name="Extension"></param>
        /// <returns>Gibt den vollen Pfad und Namen der LogDatei zurück</returns>
        public static FileInfo WriteLogFile(string Text, string Folder, string Extension)
        {
            // Leading and trailing dots are trimmed from the extension, so ".log" and "log" both
            // give Log.log. The folder is joined with a backslash.
            FileInfo file = new FileInfo(Folder + "\\Log." + Extension.Trim(".".ToCharArray()));
            // Any earlier log is deleted, so the file always holds only this text.
            if (file.Exists) { file.Delete(); file.Refresh(); }
            if (!file.Exists)
            {
                using (StreamWriter Swriter = file.CreateText())
                {
                    Swriter.WriteLine(Text);
                    Swriter.Flush();
                    Swriter.Close();
                    Swriter.Dispose();
                }
            }
            return file;
        }
    }
}
