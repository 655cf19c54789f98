/*
 * Loads and saves one Alm with its "AngabeZuAlm" and "ErreichbarkeitZuAlm" child rows, and
 * separately loads its "AlmSoemmerungSuche" rows for a given season key. GetMetaDaten fills the
 * shared static meta set with four lookup tables. GetDaten reads the Alm and its children into a
 * fresh DataSet, links them by PK_Alm and FK_Alm, and merges the result into DsDaten. Update saves
 * the parent before the children in one transaction.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class Alm : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Alm()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;
            try
            {
                dsMeta.Tables.Add(GetHilfsDaten("AngabeZuAlm", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("AlmSoemmerungSuche", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("ErreichbarkeitZuAlm", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("AlmArt", StDeletedRow.Show));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject alm = getDataAccessObject("Alm");
                IDataAccessLayerBase.IDataAccessObject angabeZuAlm = getDataAccessObject("AngabeZuAlm");
                angabeZuAlm.Sprache = Sprache;
                angabeZuAlm.User = this.User;

                IDataAccessLayerBase.IDataAccessObject erreichbarkeitZuAlm = getDataAccessObject("ErreichbarkeitZuAlm");
                erreichbarkeitZuAlm.Sprache = Sprache;
                erreichbarkeitZuAlm.User = this.User;

                dsDaten.Tables.Add(alm.GetDaten(param));
                // Both child queries get only param[0], with their own table name as the second
                // element.
                dsDaten.Tables.Add(angabeZuAlm.GetDaten(new string[] { param[0], "AngabeZuAlm" }));
                dsDaten.Tables.Add(erreichbarkeitZuAlm.GetDaten(new string[] { param[0], "ErreichbarkeitZuAlm" }));

                // With the default createConstraints, this relation adds a unique constraint on
                // PK_Alm and a foreign key on FK_Alm, and it throws if an AngabeZuAlm row has no
                // matching Alm. The second relation passes false and adds no constraints.
                dsDaten.Relations.Add("AlmAngabeZuAlm", dsDaten.Tables["Alm"].Columns["PK_Alm"], dsDaten.Tables["AngabeZuAlm"].Columns["FK_Alm"]);
                dsDaten.Relations.Add("AlmErreichbarkeitZuAlm", dsDaten.Tables["Alm"].Columns["PK_Alm"], dsDaten.Tables["ErreichbarkeitZuAlm"].Columns["FK_Alm"], false);

                // Clear removes the rows but keeps tables and relations, so the merge refills
                // them; DsMetaDaten is merged after the data.
                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
                DsDaten.Merge(DsMetaDaten);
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
                IDataAccessLayerBase.IDataAccessObject alm = getDataAccessObject("Alm");
                IDataAccessLayerBase.IDataAccessObject angabeZuAlm = getDataAccessObject("AngabeZuAlm", true);
                IDataAccessLayerBase.IDataAccessObject erreichbarkeitZuAlm = getDataAccessObject("ErreichbarkeitZuAlm", true);
                // The three writes share one transaction: if any of them throws, none is
                // committed.
                BeginnTran();
                alm.Update(DsDaten.Tables["Alm"]);
                angabeZuAlm.Update(DsDaten.Tables["AngabeZuAlm"]);
                erreichbarkeitZuAlm.Update(DsDaten.Tables["ErreichbarkeitZuAlm"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void Get_AlmSoemmerung(string pk_Alm, string fk_Konzertsaison)
        {
            DataTable dsDaten = new DataTable();

            try
            {
                IDataAccessLayerBase.IDataAccessObject alm = getDataAccessObject("AlmSoemmerungSuche");
                alm.Sprache = Sprache;
                alm.User = this.User;

                // The language is passed both as a property and as the third query element.
                dsDaten = alm.GetDaten(new string[] { pk_Alm, fk_Konzertsaison, this.Sprache });

                // Earlier rows are removed before the merge, so only the rows for this Alm and
                // season remain.
                if (DsDaten.Tables.Contains("AlmSoemmerungSuche"))
                    DsDaten.Tables["AlmSoemmerungSuche"].Clear();

                DsDaten.Merge(dsDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
