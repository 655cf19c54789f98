/*
 * Loads and saves rows through the DuengerZuAbgang DAO, and offers a separate read through
 * Get_NaehrstZuDuenger for one key. GetMetaDaten fills four lookup tables into a static set shared
 * by all instances. GetDaten and GetNaehrstZuDuenger give the DAO this object's Sprache and User
 * before reading. Update writes the first DsDaten table in a transaction.
 */
using System;
using System.Data;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class DuengerZuAbgang : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class shares the lookup tables.
        /// </summary>
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public DuengerZuAbgang()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDaten("Transaktionsart", true, StDeletedRow.Show));
                ds.Tables.Add(GetAlleDuengemittel("Duengemittelstamm"));
                ds.Tables.Add(GetHilfsDaten("BioStatus", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("Einheit", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The DAO gets Sprache and User before reading. DsDaten is then cleared of rows, keeping
        /// its schema, and the result and meta tables are merged back in.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("DuengerZuAbgang");
                dao.Sprache = this.Sprache;
                dao.User = this.User;
                ds.Tables.Add(dao.GetDaten(param));
                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
                this.DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Tables[0] is the first table DsDaten holds, which is the DAO result when GetDaten filled
        /// an empty DsDaten first.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject DataAccessObject = getDataAccessObject("DuengerZuAbgang", true);
                BeginnTran();
                DataAccessObject.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Naehrstoffe zum gewählten Dünger anzeigen (Tabelle kann dem Dataset nicht zugewiesen werden, daher als eigenständige Prozedur)
        /// </summary>
        /// <param name="FK_Duengemittelstamm">Dünger nach dem gefiltert werden soll.</param>
        /// <returns>List der Nährstoffe wenn vorhanden</returns>
        public DataTable GetNaehrstZuDuenger(string FK_Duengemittelstamm)
        {
            // The empty table is replaced by the DAO result, and the returned table stays apart
            // from DsDaten; on failure the exception is passed on and nothing is returned.
            DataTable dt = new DataTable();

            try
            {
                IDataAccessObject dao = getDataAccessObject("Get_NaehrstZuDuenger");
                dao.Sprache = this.Sprache;
                dao.User = this.User;
                dt = dao.GetDaten(new string[] { FK_Duengemittelstamm });
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }


    }
}
