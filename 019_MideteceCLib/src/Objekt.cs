/*
 * Edits object definitions with their attributes, attribute localisations and per-attribute roles.
 * GetMetaDaten loads the attribute kinds and the database's table list. GetDaten loads Objekt,
 * Attribute, Modus, AttributLocalisierung and an initial set of ObjekteRollen rows, links them
 * with three relations and merges the metadata into DsDaten. EnsureObjektRollenLoaded adds role
 * rows for one attribute on demand. AddAttributesFromTable turns a table's columns into new
 * attribute rows, and Update saves the four editable tables in one transaction.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using Midetec.eCDal;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class Objekt : eCDataLib, IDataLib
    {

        #region Properties
        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return Objekt._dsMeta; }
            set { Objekt._dsMeta = value; }
        }
        #endregion
        #endregion

        #region Methods
        #region Constructors
        public Objekt()
            : base()
        {

        }
        #endregion  

        /// <summary>
        /// Adds one attribute row per column of the named database table to dsObject.Tables[1].
        /// dsObject must already hold at least two tables, and the second needs Bezeichnung, Art
        /// and FK_Objekt columns. Column names are read from the first field of each row in the
        /// first table DB.GetColumns fills.
        /// </summary>
        public void AddAttributesFromTable(string table, DataSet dsObject, string fk_Objekt)
        {
            DB db = new DB();

            DataTable allTables = new DataTable();
            DataSet columns = new DataSet();


            db.GetColumns(table, columns);
            allTables = columns.Tables[0];



            foreach (DataRow dr in allTables.Rows)
            {
                string spaltenname = dr[0].ToString().ToUpper();

                // The check is case-insensitive through ToUpper, while Bezeichnung keeps the
                // original spelling. For example, columns Name, Timestamp and Del yield one
                // attribute, Name.
                if (spaltenname != "TIMESTAMP" && spaltenname != "FK_USER" && spaltenname != "DEL")
                {
                    DataRow att = dsObject.Tables[1].NewRow();
                    att["Bezeichnung"] = dr[0].ToString();
                    att["Art"] = "Attribut";
                    att["FK_Objekt"] = fk_Objekt;
                    dsObject.Tables[1].Rows.Add(att);
                }
            }
        }
        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet result = DsMeta;
            try
            {
                // The attribute kinds are stored as grdAttributeArt and the database table list as
                // hilTable.
                DataTable dt = GetHilfsDaten("AttributArt", StDeletedRow.Show);
                dt.TableName = "grdAttributeArt";
                result.Tables.Add(dt);
                DB db = new DB();
                dt = db.GetTables();
                dt.TableName = "hilTable";
                result.Tables.Add(dt);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region GetDaten

        /// <summary>
        /// The whole param array goes to the Objekt, Attribute and Modus loads. param[0] must exist
        /// because the role and localisation loads receive it alone.
        /// </summary>
        public void GetDaten(string[] param)
        {
            try
            {
                DataSet result = new DataSet();

                IDataAccessObject ObjektRolle_LoadDA = getDataAccessObject("ObjekteRollen");
                ObjektRolle_LoadDA.Sprache = Sprache;
                ObjektRolle_LoadDA.User = this.User;

                IDataAccessObject Object_LoadDA = getDataAccessObject("Objekt");
                Object_LoadDA.Sprache = Sprache;
                Object_LoadDA.User = this.User;

                result.Tables.Add(Object_LoadDA.GetDaten(param));

                IDataAccessObject Attribute_LoadDA = getDataAccessObject("Attribute");
                Attribute_LoadDA.Sprache = Sprache;
                Attribute_LoadDA.User = this.User;

                result.Tables.Add(Attribute_LoadDA.GetDaten(param));
                
                // Loads the initial role rows with "0" in the second position.
                // EnsureObjektRollenLoaded later passes an attribute key there.
                result.Tables.Add(ObjektRolle_LoadDA.GetDaten(new string[3] { param[0], "0", null }));
                result.Tables["Attribute"].Columns["VisibleForSysadmin"].DefaultValue = true;

                IDataAccessObject Modus_LoadDA = getDataAccessObject("Modus");
                result.Tables.Add(Modus_LoadDA.GetDaten(param));

                IDataAccessObject Attribute_Localisierung_LoadDA = getDataAccessObject("AttributLocalisierung");
                Attribute_Localisierung_LoadDA.Sprache = Sprache;
                Attribute_Localisierung_LoadDA.User = this.User;

                result.Tables.Add(Attribute_Localisierung_LoadDA.GetDaten(new string[3] { param[0], null, null }));
                // Every column from index 1 on is made writable so the rows can be changed in
                // memory; column 0 keeps the ReadOnly setting the load gave it.
                for (int i = 1; i < result.Tables["AttributLocalisierung"].Columns.Count; i++)
                    result.Tables["AttributLocalisierung"].Columns[i].ReadOnly = false;

                // Relations.Add creates constraints by default. PK_Objekt and PK_Attribut must be
                // unique, and each non-null FK_Objekt, FK_Attribut and FK_Attribute must match a
                // loaded parent row. Otherwise the add throws before DsDaten is touched.
                result.Relations.Add("ObjektAttribut", result.Tables["Objekt"].Columns["PK_Objekt"], result.Tables["Attribute"].Columns["FK_Objekt"]);
                result.Relations.Add("AttributLoc", result.Tables["Attribute"].Columns["PK_Attribut"], result.Tables["AttributLocalisierung"].Columns["FK_Attribut"]);
                result.Relations.Add("ObjekteRollen", result.Tables["Attribute"].Columns["PK_Attribut"], result.Tables["ObjekteRollen"].Columns["FK_Attribute"]);

                DsDaten.Clear();
                DsDaten.Merge(result);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Loads additional object roles for given attribute if not already loaded
        /// </summary>
        /// <param name="PK_Objekt"></param>
        /// <param name="PK_Attribute"></param>
        /// <param name="PK_ModusZuObjekt"></param>
        /// <param name="modus"></param>
        public void EnsureObjektRollenLoaded(int PK_Objekt, int PK_Attribute, Guid PK_ModusZuObjekt, string modus)
        {
            // An attribute key of 0 is ignored: nothing is looked up or loaded.
            if (PK_Attribute == 0)
                return;

            string filter = "";
            // For example, attribute 12 with an empty mode key gives "FK_Attribute = 12 and
            // FK_ModusZuObjekt is null"; any other mode key is compared as a quoted string.
            if (PK_ModusZuObjekt == Guid.Empty)
                filter = String.Format("FK_Attribute = {0} and FK_ModusZuObjekt is null", PK_Attribute);
            else
                filter = String.Format("FK_Attribute = {0} and FK_ModusZuObjekt = '{1}'", PK_Attribute, PK_ModusZuObjekt);
        

            // Current and deleted rows are checked, so roles deleted in memory are not reloaded
            // from the database.
            if (DsDaten.Tables["ObjekteRollen"].Select(filter, "", System.Data.DataViewRowState.CurrentRows | System.Data.DataViewRowState.Deleted).Length == 0)
            {
                IDataAccessObject ObjektRollen_DA = getDataAccessObject("ObjekteRollen");
                ObjektRollen_DA.Sprache = Sprache;
                ObjektRollen_DA.User = this.User;

                // The database load is keyed by object, attribute and the modus text;
                // PK_ModusZuObjekt is used only by the in-memory check.
                DsDaten.Merge(ObjektRollen_DA.GetDaten(new string[3] { PK_Objekt.ToString(), PK_Attribute.ToString(), modus }));
            }
        }

        #endregion
        #region Update
        public void Update()
        {
            IDataAccessObject Object_DA = getDataAccessObject("Objekt", true);
            IDataAccessObject Attribute_DA = getDataAccessObject("Attribute", true);
            IDataAccessObject ObjektRolle_DA = getDataAccessObject("ObjekteRollen", true);
            IDataAccessObject AttributLoc_DA = getDataAccessObject("AttributLocalisierung", true);

            try
            {
                // The tables are saved in the order of the relations built in GetDaten, parents
                // before the tables that refer to them. All four share one transaction, so a
                // failure in any of them rolls back the others.
                BeginnTran();

                Object_DA.Update(DsDaten.Tables["Objekt"]);
                Attribute_DA.Update(DsDaten.Tables["Attribute"]);
                ObjektRolle_DA.Update(DsDaten.Tables["ObjekteRollen"]);
                AttributLoc_DA.Update(DsDaten.Tables["AttributLocalisierung"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
        #endregion
    }
}
