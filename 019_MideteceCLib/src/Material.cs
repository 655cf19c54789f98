/*
 * Reads material records into DsDaten and writes changes of the GetMaterial table back. The
 * loaders can take no filter, a list of store IDs, or one material ID. The two list loaders fetch
 * GetMaterial and GetMaterialChangedOn, link them by PK_Inputs to FK_Inputs, and then replace the
 * contents of DsDaten by merging in the new set followed by the meta data. Meta data is held in a
 * static field, so every Material instance sees the same set.
 */
using Midetec.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Summary description for Material.
    /// </summary>
    public class Material : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the set exposed through _DsMeta is shared by all Material instances rather
        /// than held per object.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #region Constructors

        public Material()
        {
        }

        #endregion
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            {
                DataSet dsM = DsMeta;
                try
                {
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }

        public void GetDaten()
        {
            try
            {
                // The tables are first collected in a separate data set so that the relation
                // exists before anything is merged into DsDaten.
                DataSet dsM = new DataSet();
                IDataAccessObject dao = getDataAccessObject("GetMaterial");
                DataTable dtM = dao.GetDaten();
                dsM.Tables.Add(dtM);

                IDataAccessObject dao1 = getDataAccessObject("GetMaterialChangedOn");
                DataTable dtMC = dao1.GetDaten();
                dsM.Tables.Add(dtMC);

                // This constructor also creates constraints, so duplicate PK_Inputs values, or
                // FK_Inputs values without a master row, make the Add below throw before DsDaten
                // is touched.
                DataRelation drMToMC = new DataRelation("GetMaterialToGetMaterialChangedOn", /*master*/dtM.Columns["PK_Inputs"],
                                                                                             /*child*/ dtMC.Columns["FK_Inputs"]);
                dsM.Tables["GetMaterial"].ChildRelations.Add(drMToMC);

                // Clear keeps the existing tables but drops their rows; Merge then brings in the
                // new rows, the relation and the meta data.
                DsDaten.Clear();
                DsDaten.Merge(dsM);

                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }

        public void GetDaten(List<string> storeIds)
        {
            try
            {

                // The IDs become one comma-separated parameter, e.g. ["3","7"] gives "3,7", and
                // both queries receive the same text; an empty list gives an empty string.
                var iDs = String.Join(",", storeIds);

                DataSet dsM = new DataSet();
                IDataAccessObject dao = getDataAccessObject("GetMaterial");
                DataTable dtM = dao.GetDaten(iDs);
                dsM.Tables.Add(dtM);

                IDataAccessObject dao1 = getDataAccessObject("GetMaterialChangedOn");
                DataTable dtMC = dao1.GetDaten(iDs);
                dsM.Tables.Add(dtMC);

                DataRelation drMToMC = new DataRelation("GetMaterialToGetMaterialChangedOn", /*master*/dtM.Columns["PK_Inputs"],
                                                                                             /*child*/ dtMC.Columns["FK_Inputs"]);
                dsM.Tables["GetMaterial"].ChildRelations.Add(drMToMC);

                DsDaten.Clear();
                DsDaten.Merge(dsM);

                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }

        public void GetDaten(string MaterialId)
        {
            try
            {
                DataSet dsM = new DataSet();
                IDataAccessObject dao = getDataAccessObject("GetMaterialWithMaterialId");
                // Only one table is loaded here, so the result has no change-date table and no
                // relation.
                DataTable dtM = dao.GetDaten(MaterialId.ToString());
                dsM.Tables.Add(dtM);

                DsDaten.Clear();
                DsDaten.Merge(dsM);

                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception exc)
            {
                throw (exc);
            }
        }

        #region IDataLib Members

        public void GetDaten(string[] param)
        {

        }

        /// <summary>
        /// Only the GetMaterial table is written; on any failure the transaction is rolled back and
        /// the exception passed on.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject("GetMaterial");
                BeginnTran();
                dao.Update(DsDaten.Tables["GetMaterial"]);
                CommitTran();
            }
            catch (Exception exc)
            {
                RollBackTran();
                throw (exc);
            }
        }

        #endregion
    }
}
