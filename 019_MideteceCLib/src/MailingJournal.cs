using System;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Liest beliebige Datensätze aus dem Mailingjournal aus
    /// (Mailing.cs generiert immer die vollen Datensätze und bleibt zur Anzeige der Mails im Mailclient)
    /// </summary>
    public class MailingJournal :
        eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Statisches DataSet für Metadaten der Klasse
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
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
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MailingJournal()
        {

        }
        /// <summary>
        /// Lädt alle benötigten Hilfsdaten für Auswahllisten mit einem Eintrag (wählen ...) 
        /// auf den ersten Datensatz in die statische Klasseneigenschaft _DsMeta
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            System.Data.DataSet ds = DsMeta;
            try
            {
                // Helper tables get an empty "select" entry, and rows marked as deleted remain
                // visible.
                ds.Tables.Add(this.GetHilfsDatenLeer("VorlagenGruppe", StDeletedRow.Show));
                ds.Tables.Add(this.GetHilfsDatenLeer("PostEinAus", StDeletedRow.Show));

                IDataAccessLayerBase.IDataAccessObject DaoVorlagen = getDataAccessObject("Vorlagen");
                System.Data.DataTable dtVorlagen = DaoVorlagen.GetDaten();
                // The "nothing selected" row goes in at position 0 before the table is renamed to
                // hilVorlagen. The rename keeps it apart from a table named after the data access
                // key.
                this.InsertRowForNothingSelected(dtVorlagen, 0);
                dtVorlagen.TableName = "hilVorlagen";

                ds.Tables.Add(dtVorlagen);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reloads only the MailingJournal rows. Other tables already in DsDaten are kept.
        /// </summary>
        public void GetDaten(string[] param)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {

                IDataAccessObject DaoBenutzergruppe = getDataAccessObject("MailingJournal");
                ds.Tables.Add(DaoBenutzergruppe.GetDaten(param));

                // On the first load the table does not exist yet, so the clear is skipped and the
                // merge creates it.
                if(this.DsDaten.Tables.Contains("MailingJournal"))
                    this.DsDaten.Tables["MailingJournal"].Clear();
                this.DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public void Update()
        {
        
        }

    }
}
