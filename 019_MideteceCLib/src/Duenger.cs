/*
 * Loads and saves rows of one table through the Duenger DAO, with GetMetaDaten supplying four
 * lookup tables and a person name. That name is found by reading the GeliefertVonAn setting as a
 * person id and loading that person through the Person class. Id and name sit in static fields, so
 * they are shared by every instance and change only when GetMetaDaten runs again.
 */
using System;
using System.Data;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class Duenger : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta = null;
     
        /// <summary>
        /// Null until GetMetaDaten runs. If a later run finds no setting or no person row,
        /// personFremd keeps its earlier value.
        /// </summary>
        private static string fk_personFremd = null;        
        private static string personFremd = null;
        public string FK_PersonFremd
        {
            get { return fk_personFremd; }
        }
        public string PersonFremd
        {
            get { return personFremd; }
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Duenger()
        {   
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetKonZertSaison(new object[] { "KonZertSaison" }));
                ds.Tables.Add(GetHilfsDatenLeer("Einheit", StDeletedRow.Show));
                ds.Tables.Add(GetAlleDuengemittelstamm(new object[] { "DuengemittelStamm" }));
                ds.Tables.Add(GetHilfsDaten("DuengerArt", StDeletedRow.Show));

                fk_personFremd = LoadEinstellung("GeliefertVonAn");
                if (fk_personFremd != null)
                {
                    Midetec.eCLib.Person p1 = new Midetec.eCLib.Person();
                    p1.GetDaten(new string[] { fk_personFremd });
                    // Only the first matching row's Name is taken; with no row the name is left as
                    // it was.
                    if (p1.Daten.Tables["Person"].Rows.Count > 0)
                        personFremd = p1.Daten.Tables["Person"].Rows[0]["Name"].ToString();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {   
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("Duenger");
                ds.Tables.Add(dao.GetDaten(param));
                // Clear empties the rows of every table but keeps their schema before the new
                // result and meta tables are merged in.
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
        /// Writes only DsDaten.Tables[0], the first table the set holds. The DAO is fetched before
        /// the try, so a failure there throws without RollBackTran.
        /// </summary>
        public void Update()
        {
            IDataAccessObject DataAccessObject = getDataAccessObject("Duenger", true);
            try
            {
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
    }
}
