/*
 * Reads and writes a user's per-export option objects, stored as serialized text in
 * ExportUserZuOptionen rows keyed by FK_ExportUser and ExportID. GetExportUserOptions loads the
 * rows and deserializes them into a Hashtable keyed by ExportID. SaveExportUserOptions reloads
 * those rows, inserts or overwrites one row per Hashtable entry and writes the table back.
 */
using System;
using System.Data;
using System.Collections;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Verwaltung der Export-Optionen eines Users.
    /// </summary>
    public class ExportsOptions : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all ExportsOptions instances share one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        #region Properties
        /// <summary>
        /// DataSet der Metadaten
        /// </summary>
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }
        #endregion

        #region Methoden
        #region Konstruktor
        /// <summary>
        /// Default Konstruktor
        /// </summary>
        public ExportsOptions()
        {
        }
        #endregion

        /// <summary>
        /// holt die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dataSetMeta = DsMeta;
        }

        /// <summary>
        /// holt die gwewählten Options-Einstellungen des Users
        /// </summary>
        /// <returns>Hashtable mit ExportID und OptionenDetails</returns>
        public Hashtable GetExportUserOptions(string PK_ExportUser)
        {
            IDataAccessObject dao = getDataAccessObject("ExportUserZuOptionen");
            SerializerCustom serializer = new SerializerCustom(); ;
            
            object obj = null;
            DataTable dt;
            Hashtable hashOptions = new Hashtable();
            // When no rows exist for the user, the method returns null rather than an empty
            // Hashtable, so callers must check for null.
            dt = addDsTable("ExportUserZuOptionen", new string[1] { PK_ExportUser });
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    try
                    {
                        obj = serializer.DeSerializeString(row["Optionen"].ToString());
                    }
                    catch (System.Runtime.Serialization.SerializationException SEx)
                    {
                        // Only a SerializationException raised by the Soap formatter is treated as
                        // a wrongly formatted entry; it sets obj to null so the row is skipped.
                        if (SEx.Source == "System.Runtime.Serialization.Formatters.Soap")
                        {
                            obj = null; // falsche Format -> Fehler unterdrücken 
                        }
                    }
                    // A second row with the same ExportID makes Add throw ArgumentException.
                    if (obj != null) hashOptions.Add(row["ExportID"], obj);
                }
            }
            else
                hashOptions = null;
            return hashOptions;
            
        }

        /// <summary>
        /// Schreibt die gewählten Optionen
        /// </summary>
        public void SaveExportUserOptions(string PK_ExportUser, Hashtable Options)
        {
            IDataAccessObject dao = getDataAccessObject("ExportUserZuOptionen", true);
            SerializerCustom serializer = new SerializerCustom();

            // With null or empty Options nothing is loaded and nothing is written.
            if (Options != null && Options.Count > 0)
            {
                // Called only to load the rows that the Select below searches; its return value is
                // ignored.
                GetExportUserOptions(PK_ExportUser);
                object obj1;
                string strTemp;
                foreach (DictionaryEntry de in Options)
                {
                    // ExportID is compared without quotes, so the key's text must be a numeric
                    // literal. For example, key 12 gives "ExportID = 12".
                    DataRow[] rows = DsDaten.Tables["ExportUserZuOptionen"].Select("FK_ExportUser = '" + PK_ExportUser + "' and ExportID = " + de.Key.ToString());
                    DataRow row;
                    if (rows == null || rows.Length == 0)
                    {
                        row = DsDaten.Tables["ExportUserZuOptionen"].NewRow();
                        row["PK_ExportUserZuOptionen"] = Guid.NewGuid();
                        // PK_ExportUser must be Guid text, or new Guid throws FormatException.
                        row["FK_ExportUser"] = new Guid(PK_ExportUser);
                        DsDaten.Tables["ExportUserZuOptionen"].Rows.Add(row);
                    }
                    else
                    {
                        row = rows[0];
                    }
                    obj1 = de.Value;
                    // The value is serialized and overwrites any Optionen text the row already
                    // had.
                    strTemp = serializer.SerializeObject(obj1);
                    row["ExportID"] = de.Key;
                    row["Optionen"] = strTemp;
                }
                // All inserted and changed rows are written in one Update call, without a
                // BeginnTran/CommitTran bracket.
                dao.Update(DsDaten.Tables["ExportUserZuOptionen"]);
            }
        }
        /// <summary>
        /// Holt die Daten vom Backend
        /// </summary>
        public void GetDaten(string[] param)
        {
        }
        /// <summary>
        /// Schreibt die lokalen Daten in die Datenbank
        /// </summary>
        public void Update()
        {
        }

         #endregion
    }
}
