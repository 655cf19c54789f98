/*
 * Reads and saves message box status texts together with their per-language texts, held in the
 * MessageBoxStatusTexteLoc table. GetDaten loads every base text plus the localized rows for key
 * -1, and sets default values for new base rows. GetMessageBoxStatusTexteLoc fetches localized
 * rows one attribute at a time, only when needed, and filters the view to that attribute. Update
 * writes both tables in one transaction. GetMetaDaten fills the shared static meta set with a
 * language table.
 */
#region

using System;
using System.Data;

#endregion

namespace Midetec.eCLib
{
    /// <summary>
    ///     DataLib zum holen von Fehlertexten
    /// </summary>
    public class MessageBoxStatusTexte : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        /// <summary>
        ///     Implementiert die Methoden von <see cref="IDataLib" /> zur Datenhaltung.
        /// </summary>
        public MessageBoxStatusTexte()
        {
        }


        /// <summary>
        ///     Die MetaDaten für diesen Dataproducer aktualisieren
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();


            DsMeta.Tables.Add(GetSprache(new object[] { "Sprache", null, null }));
        }

        /// <summary>
        ///     Die Daten für diese Dataproducer-Instanz entsprechend den Parametern setzen
        /// </summary>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            IDataAccessLayerBase.IDataAccessObject daoDocumentArt =
                getDataAccessObject("MessageBoxStatusTexte");
            IDataAccessLayerBase.IDataAccessObject daoMessageBoxStatusTexteLoc =
                getDataAccessObject("MessageBoxStatusTexteLoc");


            DsDaten.Merge(daoDocumentArt.GetDaten());
            // Localized rows start out loaded and filtered only for key -1; rows for real
            // attributes are added later by GetMessageBoxStatusTexteLoc.
            DsDaten.Merge(daoMessageBoxStatusTexteLoc.GetDaten(new string[] { "-1" }));


            DsDaten.Tables["MessageBoxStatusTexteLoc"].DefaultView.RowFilter = "FK_Attribut = -1";
            DsDaten.Tables["MessageBoxStatusTexte"].DefaultView.RowFilter = string.Empty;

            // These defaults apply to rows added afterwards. The IsNew default is assigned twice,
            // and the value set last is the one new rows get.
            DsDaten.Tables["MessageBoxStatusTexte"].Columns["IsNew"].DefaultValue = true;
            DsDaten.Tables["MessageBoxStatusTexte"].Columns["TranslationCount"].DefaultValue = 0;

            DsDaten.Tables["MessageBoxStatusTexte"].Columns["IsNew"].DefaultValue = 1;
        }

        /// <summary>
        ///     Die Daten in die Datenbank schreiben.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoMessageBoxStatusTexte = getDataAccessObject(
                "MessageBoxStatusTexte", true);
            IDataAccessLayerBase.IDataAccessObject daoMessageBoxStatusTexteLoc =
                getDataAccessObject("MessageBoxStatusTexteLoc", true);

            try
            {
                // The base texts are written before their localized rows, in one transaction; on
                // any exception the transaction is rolled back and the exception is thrown again.
                BeginnTran();
                daoMessageBoxStatusTexte.Update(DsDaten.Tables["MessageBoxStatusTexte"]);
                daoMessageBoxStatusTexteLoc.Update(DsDaten.Tables["MessageBoxStatusTexteLoc"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        ///     Sprachbausteine lesen.
        /// </summary>
        /// <param name="PK_Attribut">PK_Attribut</param>
        public void GetMessageBoxStatusTexteLoc(string PK_Attribut)
        {
            // Sprachbausteine für Attribut lesen
            DsDaten.Tables["MessageBoxStatusTexteLoc"].DefaultView.RowFilter = "FK_Attribut = " + PK_Attribut;
            // The filter is set first so that ToTable returns only this attribute's rows. The
            // database is queried only when none are loaded yet, so repeated calls for the same
            // attribute do not query again. GetDaten must have run first, or the table lookup
            // returns null.
            if (DsDaten.Tables["MessageBoxStatusTexteLoc"].DefaultView.ToTable().Rows.Count == 0)
            {
                IDataAccessLayerBase.IDataAccessObject daoMessageBoxStatusTexteLoc =
                    getDataAccessObject("MessageBoxStatusTexteLoc");
                DsDaten.Merge(daoMessageBoxStatusTexteLoc.GetDaten(new string[] { PK_Attribut }));
            }
            DsDaten.Tables["MessageBoxStatusTexteLoc"].DefaultView.RowFilter = "FK_Attribut = " + PK_Attribut;
        }

        /// <summary>
        ///     Suche nach Textbaustein ausführen
        /// </summary>
        /// <param name="sucheText">Suchtext</param>
        /// <param name="sucheSprache">Sprache</param>
        public DataTable GetMessageBoxStatusTexteSucheLoc(string sucheText, string sucheSprache)
        {
            IDataAccessLayerBase.IDataAccessObject daoSucheMessageBoxStatusTexteLoc =
                getDataAccessObject("MessageBoxStatusTexteSucheLoc");
            // Returns the search result directly; it is not merged into DsDaten.
            return daoSucheMessageBoxStatusTexteLoc.GetDaten(new string[] { sucheText, sucheSprache });
        }
    }
}
