/*
 * Backs quick entry of working time. GetDaten fetches the entry rows, sets column defaults
 * (timestamp, current user's id and name, zero hours and minutes) and null rules, clears DsDaten
 * and merges the result in. Update writes the table at index 0 of DsDaten in one transaction.
 * AuftragZuKdnNr keeps the orders of one customer number in "AZSchnellAuftrag" and refetches only
 * when the number changes.
 */
using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class AZSchnellErfassung : eCDataLib, IDataLib
    {
        public AZSchnellErfassung()
        {
        }

        static DataSet _dsMeta;
        /// <summary>
        /// Metadaten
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

        #region Methoden

        /// <summary>
        /// Metadaten holen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dMeta = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Daten holen
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsTemp = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject da = this.getDataAccessObject("AZSchnellErfassung");
                dsTemp.Tables.Add(da.GetDaten(param));
                DataTable dt = dsTemp.Tables[0];
                // DateTime.Now is read once here, so every row added later gets the load time, not
                // the time it was added.
                dt.Columns["TimeStamp"].DefaultValue = DateTime.Now;
                dt.Columns["FK_User"].DefaultValue = new Guid(Midetec.eCLib.User.PK_Person);
                // Name is "Nachname Vorname" with trailing spaces removed, so an empty first name
                // leaves no trailing blank.
                dt.Columns["Erfasser"].DefaultValue = Convert.ToString(Midetec.eCLib.User.Nachname + " " + Midetec.eCLib.User.Vorname).TrimEnd();
                dt.Columns["Erfassungsdatum"].DefaultValue = DateTime.Now;
                dt.Columns["Datum"].AllowDBNull = false;
                dt.Columns["PK_Auftrag"].AllowDBNull = false;
                dt.Columns["FK_PersonMa"].AllowDBNull = false;
                dt.Columns["FK_AuftragZuArbeitspaket"].AllowDBNull = false;
                dt.Columns["ZeitH"].DefaultValue=0;
                dt.Columns["ZeitMin"].DefaultValue=0;
                // This later line wins, so FK_AuftragZuArbeitspaket ends up accepting null.
                dt.Columns["FK_AuftragZuArbeitspaket"].AllowDBNull = true;
                // Removes all previously loaded rows from DsDaten before the fresh rows are
                // merged.
                DsDaten.Clear();
                try
                {
                    DsDaten.Merge(dsTemp);
                }
                catch { 
                    // nix zu tun. schluckt exception wenn direkt nac aufruf gespeichert wird.
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updaten
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject da = this.getDataAccessObject("AZSchnellErfassung",true);
            try
            {
                BeginnTran();
                // Only the table at index 0 is written; other tables merged into DsDaten, such as
                // "AZSchnellAuftrag", are not saved.
                da.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void AuftragZuKdnNr(string kundenNr)
        {
            bool needRefresh = true;
            // The customer number is compared case-insensitively with the first cached row; a
            // different number clears the cached rows, and an empty or missing table also leads to
            // a refetch.
            if (DsDaten.Tables.Contains("AZSchnellAuftrag") && DsDaten.Tables["AZSchnellAuftrag"].Rows.Count > 0)
            {
                if (DsDaten.Tables["AZSchnellAuftrag"].Rows[0]["KundenNr"].ToString().ToLower() == kundenNr.ToLower())
                    needRefresh = false;
                else
                    DsDaten.Tables["AZSchnellAuftrag"].Clear();
            }
            if (needRefresh)
            {
                var daAuftr = getDataAccessObject("AZSchnellAuftrag");
                var dt = daAuftr.GetDaten(kundenNr);
                DsDaten.Merge(dt);
            }
        }
        #endregion

    }
}
