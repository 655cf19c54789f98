using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class MemberAuswertung : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// KDL als Dt. Damit über die Tätigkeiten sortiert werden kann, bezieht sich die Auswertung auf eine KDL. 
        /// Die KDL wird ausgewählt, und muss für den Aufruf an den Dt gebunden sein.
        /// </summary>
        public DataTable dtKDL=null;
        /// <summary>
        /// This field is never read in the code shown.
        /// </summary>
        System.Data.DataTable dt = new DataTable();

        public MemberAuswertung()
        { }

        /// <summary>
        /// Methode die die Daten der Metadaten Tabellen aus der Datenbank holt.
        /// Die Metadaten Tabellen müssen im DataSet DsMetaDaten gespeichert werden.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = this.DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDatenLeer("Taetigkeit", StDeletedRow.Show));
                ds.Tables.Add(GetGruppen("0", "Gruppe", false, false, false));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode die die Daten aus der Datenbank holt.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("MemberAuswertung");
                ds.Tables.Add(dao.GetDaten(param));

                //alle Daten löschen
                DsDaten.Clear();

                // Damit auch das Löschen der Metadaten berücksichtigt wird, wird hier der Meta-Ds nicht mehr gemerged.
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode um Änderungen in der Datenbank zu speichern.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("MemberAuswertung", true);

            try
            {
                BeginnTran();
                // The table is looked up by name; if GetDaten has not run, this passes null to
                // Update.
                dao.Update(this.DsDaten.Tables["MemberAuswertung"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
