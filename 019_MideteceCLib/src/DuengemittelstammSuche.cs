/*
 * Serves search lists over the master records. GetMetaDaten fills three lookup tables into a
 * static set shared by all instances. Each GetDaten call empties DsDaten and fills it again with
 * fresh query rows and the meta tables.
 */
using System;
using System.Data;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class DuengemittelstammSuche : eCDataLib, IDataLib
    {


        /// <summary>
        /// Static, so every instance of this class sees the same lookup tables.
        /// </summary>
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public DuengemittelstammSuche()
        {

        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDaten("DüngerTyp", true, StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("StatusArt", StDeletedRow.Show));
                // A category table kept under the name hilDüngerKategorie1.
                DataTable dt = GetHilfsDatenLeer("DüngerKategorie", StDeletedRow.Show);
                dt.TableName = "hilDüngerKategorie1";
                ds.Tables.Add(dt);
              
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The result table is renamed DuengemittelstammSuche before merging. DataSet.Clear removes
        /// rows but keeps the tables and schema from earlier calls, so the merge refills them.
        /// </summary>
        public void GetDatenAutoComplete(string[] param)
        {   
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("DuengemittelstammAutoCompleteSuche");

                DataTable dt = dao.GetDaten(param);
                dt.TableName = "DuengemittelstammSuche";
                
                dsDaten.Tables.Add(dt);

                this.DsDaten.Clear();
                this.DsDaten.Merge(dsDaten);
                this.DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as GetDatenAutoComplete with a different DAO, but the result table keeps
        /// whatever name the DAO gives it.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("DuengemittelstammSuche");
                dsDaten.Tables.Add(dao.GetDaten(param));

                this.DsDaten.Clear();
                this.DsDaten.Merge(dsDaten);
                this.DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

    }
}
