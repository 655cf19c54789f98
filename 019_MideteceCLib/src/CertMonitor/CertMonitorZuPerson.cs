/*
 * Holds the certificate monitor assignments, public profile settings and export settings of one
 * person, and saves them together. GetDaten loads the first two tables by person key and takes the
 * monitor key, assignment key and JaNein flag from the first assignment row. It then calls
 * SetToCertMonitorZuPerson, which loads the export rows of each assignment at most once and
 * filters the export table's default view to that assignment. Update writes all three tables in
 * one transaction. UpdateSammelzuordnung stamps rows with a collective ID and mode and writes them
 * through separate Sammel data access objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.ServiceModel;
using Midetec.Core.Data;
using Midetec.Core;

namespace Midetec.eCLib.CertMonitor
{
    /// <summary>
    /// In-Memory Abbild der Exporteinstellungen einer Person zu einem Zertifikatsmonitor.
    /// </summary> 
	public class CertMonitorZuPerson : eCDataLib, IDataLib
	{

		#region DataTable-Namen

        public const string _CertMonitorZuPerson = "CertMonitorZuPerson";
        public const string _CertMonitorZuPersonPublicProfile = "CertMonitorZuPersonPublicProfile";
        public const string _CertMonitorZuExportZuPerson = "CertMonitorZuExportZuPerson";

		#endregion

		#region DataTables
        /// <summary>
        /// Static and shared by all instances, and GetMetaDaten rebuilds it.
        /// </summary>
        private static DataSet _dsMeta;

        #region Properties
        public DataTable DtCertMonitorZuPerson { get { return DsDaten.Tables[_CertMonitorZuPerson]; } }
        public DataTable DtCertMonitorZuPersonPublicProfile { get { return DsDaten.Tables[_CertMonitorZuPersonPublicProfile]; } }
        public DataTable DtCertMonitorZuExportZuPerson { get { return DsDaten.Tables[_CertMonitorZuExportZuPerson]; } }

        #endregion

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            IDataAccessObject doCertMonitorPublicProfiles = getDataAccessObject("CertMonitorPublicProfiles");

            DataTable dt = doCertMonitorPublicProfiles.GetDaten();
            // The profiles table is renamed and passed to InsertRowForNothingSelected before it
            // goes into the metadata set.
            dt.TableName = "hilCertMonitorPublicProfiles";
            InsertRowForNothingSelected(dt);
            dsMeta.Tables.Add(dt);
         
        }

		#endregion

		#region Methoden
		#region Methoden aus grafischer Programmierung
		void IDataLib.GetDaten(string[] param)
		{
		}
		#endregion
		#region Öffentliche Methoden (Service)

        /// <summary>
        /// Laden der Daten für eine Person
        /// </summary>
        public void GetDaten(Guid fk_Person)
        {
            DataTable dtCertMonitorZuPerson = addDsTable(_CertMonitorZuPerson, new[] { fk_Person.ToString() });
            addDsTable(_CertMonitorZuPersonPublicProfile, new[] { fk_Person.ToString() });

            Guid id_CertMonitor = Guid.Empty;
            Guid fk_CertMonitorZuPerson = Guid.Empty;
            bool jaNein = false;

            // With no assignment row the keys stay Guid.Empty and jaNein stays false, and the call
            // below still runs with these values. Field<Guid> and Field<bool> throw if the first
            // row holds DBNull in these columns.
            if (dtCertMonitorZuPerson.Rows.Count > 0)
            {
                DataRow rowCertMonitorZuPerson = dtCertMonitorZuPerson.Rows[0];

                id_CertMonitor = rowCertMonitorZuPerson.Field<Guid>(DstCertMonitorZuPerson_Base.Fields.ID_CertMonitor);
                fk_CertMonitorZuPerson = rowCertMonitorZuPerson.Field<Guid>(DstCertMonitorZuPerson_Base.Fields.PK_CertMonitorZuPerson);
                jaNein = rowCertMonitorZuPerson.Field<bool>(DstCertMonitorZuPerson_Base.Fields.JaNein);
            }

            SetToCertMonitorZuPerson(id_CertMonitor, fk_Person, fk_CertMonitorZuPerson, jaNein);
        }


        /// <summary>
        /// Ausgabe der gefilteten Exporteinstellungen zu einer Person zu einem Monitor.
        /// </summary>
        public DataTable SetToCertMonitorZuPerson(Guid id_CertMonitor, Guid fk_Person, Guid fk_CertMonitorZuPerson, bool JaNein)
        {

            DataTable dtCertMonitorZuExportZuPerson = DtCertMonitorZuExportZuPerson;

            // && binds tighter than ||, so loading happens when the export table does not exist
            // yet, or when a non-empty assignment key has not been loaded before. Example: a first
            // call with key A loads and records A. A second call with A only refilters, and a call
            // with B loads again and records B. Guid.Empty triggers a load only while the table is
            // missing.
            bool addDefaultData = 
                dtCertMonitorZuExportZuPerson == null ||
                fk_CertMonitorZuPerson != Guid.Empty && !loadedMonitor.Contains(fk_CertMonitorZuPerson);

            if (addDefaultData)
            {
                dtCertMonitorZuExportZuPerson = addDsTable(_CertMonitorZuExportZuPerson, _CertMonitorZuExportZuPerson, true, true,
                      new[]{
                        id_CertMonitor.ToString(),
                        fk_Person.ToString(),
                        fk_CertMonitorZuPerson.ToString()
                    });
                
                if (fk_CertMonitorZuPerson != Guid.Empty)
                {
                    loadedMonitor.Add(fk_CertMonitorZuPerson);
                }
            }

            const string filterStr = DstCertMonitorZuExportZuPerson_Base.Fields.FK_CertMonitorZuPerson+" = '{0}'";

            // JaNein true shows every export row of the assignment, while false also requires the
            // JaNein column to be 1. Rows of other assignments stay in the table and are saved by
            // Update; they are only hidden from the view.
            if (JaNein)
            {
                dtCertMonitorZuExportZuPerson.DefaultView.RowFilter = string.Format(filterStr, fk_CertMonitorZuPerson);
            }
            else
            {
                dtCertMonitorZuExportZuPerson.DefaultView.RowFilter = string.Format(filterStr + @" and {1} = 1", fk_CertMonitorZuPerson, DstCertMonitorZuExportZuPerson_Base.Fields.JaNein);
            }

            return dtCertMonitorZuExportZuPerson;
        }


		#endregion
		#region Interne Methoden (kein Service)
        /// <summary>
        /// Per instance and never cleared in this class, so each non-empty assignment key is loaded
        /// at most once per object.
        /// </summary>
        private List<Guid> loadedMonitor = new List<Guid>();

			#region nicht öffentlich
            public void Update()
            {
              IDataAccessObject doCertMonitorZuPerson = getDataAccessObject(_CertMonitorZuPerson, true);
              IDataAccessObject doCertMonitorZuPersonPublicProfile = getDataAccessObject(_CertMonitorZuPersonPublicProfile, true);
              IDataAccessObject doCertMonitorZuExportZuPerson = getDataAccessObject(_CertMonitorZuExportZuPerson, true);

                try
                {
                    BeginnTran();
                    // The three tables are written in this order within one transaction, and a
                    // failure in any of them rolls back all and is rethrown.
                    doCertMonitorZuPerson.Update(DtCertMonitorZuPerson);
                    doCertMonitorZuPersonPublicProfile.Update(DtCertMonitorZuPersonPublicProfile);
                    doCertMonitorZuExportZuPerson.Update(DtCertMonitorZuExportZuPerson);

                    CommitTran();
                }
                catch
                {
                    RollBackTran();
                    throw;
                }
            }

            /// <summary>
            /// Explicit values 1 to 3, which UpdateSammelzuordnung writes into the ZuordnungsArt
            /// column.
            /// </summary>
            public enum SammelZuordnungsArt
            {
                Add=1,
                Replace=2,
                Remove=3
            }

            public void UpdateSammelzuordnung(Guid SammelID, SammelZuordnungsArt art, bool updateCertMonitorZuPerson, bool updateCertMonitorZuPersonPublicProfile)
            {
                try
                {
                    BeginnTran();

                    // Every assignment row gets the same SammelID and mode. The table is then
                    // written through the CertMonitorZuPersonSammel object rather than the normal
                    // one, and it must have SammelID and ZuordnungsArt columns. With both flags
                    // false, the transaction opens and commits with no work.
                    if (updateCertMonitorZuPerson)
                    {
                        IDataAccessObject doCertMonitorZuPersonSammel = getDataAccessObject("CertMonitorZuPersonSammel", true);
                        foreach (DataRow row in DsDaten.Tables[_CertMonitorZuPerson].Rows)
                        {
                            row["SammelID"] = SammelID;
                            row["ZuordnungsArt"] = art;
                        }
                        doCertMonitorZuPersonSammel.Update(DsDaten.Tables[_CertMonitorZuPerson]);
                    }

                    if (updateCertMonitorZuPersonPublicProfile)
                    {
                        IDataAccessObject doCertMonitorZuPersonPublicProfileSammel = getDataAccessObject("CertMonitorZuPersonPublicProfileSammel", true);
                        // Only the first public profile row is stamped, so this branch needs the
                        // table to hold at least one row. Rows[0] throws otherwise, and the
                        // transaction rolls back.
                        DsDaten.Tables[_CertMonitorZuPersonPublicProfile].Rows[0]["SammelID"] = SammelID;
                        DsDaten.Tables[_CertMonitorZuPersonPublicProfile].Rows[0]["ZuordnungsArt"] = art;
                        doCertMonitorZuPersonPublicProfileSammel.Update(DsDaten.Tables[_CertMonitorZuPersonPublicProfile]);
                    }


                    CommitTran();
                }
                catch
                {
                    RollBackTran();
                    throw;
                }
            }

            #endregion
		#endregion
		#endregion

	}
}
