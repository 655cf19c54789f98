/*
 * Loads and saves help document records and their file lists, each keyed by one foreign key.
 * GetDaten and GetDatenFiles each add a fresh table to the dataset, and Update writes the
 * HelpDocuments table back in a transaction.
 */
using System;
using System.Data;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Hilfe Dokumente anzeigen
    /// </summary>
    public class HelpDocuments : eCDataLib, IDataLib
    {
        protected override DataSet _DsMeta { get; set; }

        public HelpDocuments()
        {
        }

        public HelpDocuments(DataSet daten)
            : this()
        {
            // Works on the caller's dataset, so tables this instance adds are visible to whoever
            // owns that dataset.
            Daten = daten;
        }

        public void GetDaten(string[] param)
        {
        }

        public void GetDaten(Guid fk)
        {
            var da = getDataAccessObject("HelpDocuments");
            string[] param = { fk.ToString() };

            // Adds the returned table instead of refilling an existing one.
            DsDaten.Tables.Add(da.GetDaten(param, "HelpDocuments"));
        }

        public void GetDatenFiles(Guid fk)
        {
            var da = getDataAccessObject("HelpDocumentsFiles");
            string[] param = { fk.ToString() };

            DsDaten.Tables.Add(da.GetDaten(param, "HelpDocumentsFiles"));
        }

        public void Update()
        {
            var da = getDataAccessObject("HelpDocuments", true);
            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables["HelpDocuments"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public override void GetMetaDaten() { }

    }
}
