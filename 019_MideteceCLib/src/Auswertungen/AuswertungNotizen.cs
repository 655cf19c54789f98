using System;
using System.Collections.Generic;
using System.Data;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib.Auswertungen
{
    /// <summary>
    /// Klassenbeschreibung für Fragebogen Datenzugriff
    /// </summary>
    public class AuswertungNotizen : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region PrivateProperty
        /// <summary>
        /// Datenschema für Fragebogen
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// The backing field is static, so the filtered category list is shared by all instances
        /// until GetMetaDaten runs again.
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

        #region PublicMethods
        /// <summary>
        /// Metadaten für Formularanlage bereit stellen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                #region Tabellen
                #region DropDowns
                DataTable dt = this.GetHilfsDaten("KategorisierungNotizen", true, StDeletedRow.Hide);
                // Rows are filtered only when data roles are enabled for memos. Otherwise every
                // category stays visible.
                if (CheckDatenRollenEnabled(DatenKontextEnum.Memos)) 
                {
                    //Aktuelle Benutzerrollen holen und überprüfen, ob Readonly oder nicht.
                    Dictionary<int, DatenKontext> dicDaten = GetDatenRollenInt(DatenKontextEnum.Memos);
                    //Benutzer darf die jeweilige Kategorie nicht sehen => muss gelöscht werden
                    List<int> ListValuesToRemove = new List<int>();
                    // Categories missing from the role dictionary are kept. Categories present
                    // with ReadOnly false are marked for removal.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int PK_ST = dt.Rows[i].Field<int>("PK_ST");
                        if (dicDaten.ContainsKey(PK_ST))
                        {
                            //Kategorie ist in der Auflistung vorhanden
                            if (!dicDaten[PK_ST].ReadOnly) 
                            {
                                //Kategorie darf nicht bearbeitet werden
                                ListValuesToRemove.Add(PK_ST);
                            }
                        }
                    }
                    //Rows löschen
                    foreach (int PK_ST in ListValuesToRemove)
                    {
                        // Rows are found by primary key, so the table from GetHilfsDaten must have
                        // PK_ST as its key. If no row is found, that entry is skipped.
                        DataRow dr = dt.Rows.Find(PK_ST);
                        if (dr != null) dr.Delete();
                    }
                    // AcceptChanges turns the deletes into real removals, so the dropdown no
                    // longer holds the rows, even in the Deleted state.
                    dt.AcceptChanges();
                }
                // The category table is added only after filtering, so the metadata holds only the
                // reduced list.
                dsMeta.Tables.Add(dt);
                dsMeta.Tables.Add(this.GetHilfsDaten("MemoSubject", true, StDeletedRow.Show));
                dsMeta.Tables.Add(this.GetHilfsDaten("NotizStatus", true, StDeletedRow.Show));
                dsMeta.Tables.Add(this.GetHilfsDaten("NotizenWFStatus", true, StDeletedRow.Show));
                dsMeta.Tables.Add(this.GetHilfsDaten("NotizenWFStatus2", true, StDeletedRow.Show));
                #endregion
                #region Formularkopf
                #endregion
                #endregion
                #region Formularbasisdaten
                #endregion
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Daten für eCert-Formular liefern
        /// </summary>
        /// <param name="param">Daten für das Formular die über die GetDaten des IBuGojblayers geliefert werden</param>
        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Daten in die Datenbank zurückschreiben
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// Daten in die Datenbank zurückschreiben
        /// </summary>
        public void Update(DataTable dataTable)
        {
            // The data access object is fetched before the transaction opens, so a failure here
            // needs no rollback.
            IDataAccessObject dao = this.getDataAccessObject("Notizen", true);
            try
            {
                this.BeginnTran();

                dao.Update(dataTable);

                this.CommitTran();
            }
            catch
            {
                // Any failure rolls back the whole table update, and the original exception is
                // rethrown with its stack midetec.
                this.RollBackTran();
                throw;
            }

        }
        #endregion

    }
}
