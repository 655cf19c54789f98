/*
 * Manages schema definitions and their links to parent schemas. The metadata and the parameterless
 * GetDaten both read every schema. The parameterless GetDaten also reads every parent link and
 * renames the two tables WSSchema and WSSchemaToParentSchema. GetDaten with parameters loads a
 * filtered pair instead. Update writes both tables by those names within one transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class WSSchema:eCDataLib, IDataLib 
    {
        #region Variablen

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
	        set { _dsMeta = value; }
        }
        #endregion

        public WSSchema()
        {
        }

        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("WSSchemaAll");
                DataTable dt = dao.GetDaten(new string[0]);
                // The full schema list is also kept as the lookup table hilSchemaAll.
                dt.TableName = "hilSchemaAll";
                dsMeta.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Liste der aktuellen WSSchemas abrufen
        /// </summary>
        public void GetDaten()
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("WSSchemaAll");
                IDataAccessLayerBase.IDataAccessObject daoWSSchemaToParentSchemaAll = getDataAccessObject("WSSchemaToParentSchemaAll");

                // An empty parameter array requests all rows.
                DataTable dt = dao.GetDaten(new string[0]);
                // The renames make these tables match the names that Update looks up.
                dt.TableName = "WSSchema";
                dsDaten.Tables.Add(dt);

                DataTable dt2 = daoWSSchemaToParentSchemaAll.GetDaten(new string[0]);
                dt2.TableName = "WSSchemaToParentSchema";
                dsDaten.Tables.Add(dt2);

                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Daten abrufen
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("WSSchema");
                IDataAccessLayerBase.IDataAccessObject daoWSSchemaToParentSchema = getDataAccessObject("WSSchemaToParentSchema");

                dsDaten.Tables.Add(dao.GetDaten(param));
                // Both queries receive the same parameter array; the table names come from the
                // data-access layer, and Update only finds them if they are WSSchema and
                // WSSchemaToParentSchema.
                dsDaten.Tables.Add(daoWSSchemaToParentSchema.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Datenupdates
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("WSSchema", true);
            IDataAccessLayerBase.IDataAccessObject daop = getDataAccessObject("WSSchemaToParentSchema", true);
            try
            {
                // Both writes share one transaction: if the parent-link update fails, the schema
                // update is rolled back as well.
                BeginnTran();
                dao.Update(this.DsDaten.Tables["WSSchema"]);
                daop.Update(this.DsDaten.Tables["WSSchemaToParentSchema"]);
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
