/*
 * Compares records of the current database with a second database and copies chosen differences
 * across. GetMetaDaten lists the other databases and stores the current database name from the
 * connection string in the static _currentDB, which the compare procedure needs.
 * GetDaten(compareID, ...) replaces DsDaten with the procedure's result tables and names them;
 * BuildDsReleation splits the compare keys into one table per level, linked by relations.
 * FilterDaten rebuilds that tree with an insert/update/delete filter, and GetDatenCompared returns
 * the data rows behind one key. Update(ds, nachDB) collects checked rows and runs a procedure per
 * row: inserts and updates in ascending Sort, deletes in descending Sort.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class MetaDataMerge : eCDataLib, IDataLib
    {
        #region Member

        private static DataSet _dsMeta;
        private static String _currentDB;

        #endregion

        #region Konstruktors

        #endregion

        #region Methoden
        /// <summary>
        /// Copy of the Tables result of the last compare, set only when the procedure returns at
        /// least two tables.
        /// </summary>
        public DataTable dtCompareItemFilter { get; private set; }
        protected override DataSet _DsMeta
        {
            get { return MetaDataMerge._dsMeta; }
            set { MetaDataMerge._dsMeta = value; }
        }

        public MetaDataMerge()
        {
        }

        /// <summary>
        /// Holt MetaDaten von DB
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("Databases");
                DataTable dtTemp = oDao.GetDaten();
                dtTemp.TableName="hilDatabases";
                string sConnection = IDataAccessLayerBase.DBConnectionInfo.ConnectionString;
                // The connection string is split into name=value pairs, and the first pair named
                // initial catalog or database (case-insensitive, trimmed) wins. Example:
                // "Server=x;Initial Catalog=Prod" sets _currentDB to Prod. If neither key appears,
                // _currentDB keeps its previous value.
                foreach (string s in sConnection.Split( new char[] { ';' }))
                {
                    string[] nv = s.Split(new char[] { '=' });
                    if (nv[0].ToLower().Trim() == "initial catalog" || nv[0].ToLower().Trim() == "database")
                    {
                        _currentDB = nv[1].Trim();
                        break;                    
                    }
                }
                // The current database's rows are deleted and then accepted, so they are really
                // removed and the list offers only other databases.
                foreach (DataRow dr in dtTemp.Select("Database = '" + _currentDB + "'")) dr.Delete();
                dtTemp.AcceptChanges();
                ds.Tables.Add(dtTemp);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet dsErgebnis = new DataSet();

            try
            {
                // The loaded table is merged into DsDaten without clearing it first, so rows from
                // earlier calls remain.
                DsDaten.Merge(RegisterAutoSetPK(addDsTable("MetaDataMerge")));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataSet GetDaten(Guid compareID, string db2, string itemKey,DateTime? von, DateTime? bis)
        {

            // DsDaten is replaced entirely. Result 0 lists the compared tables and result 1 holds
            // the compare keys; after that, each listed table contributes a pair: its data table
            // and its Upd counterpart.
            DsDaten = ExecuteProcedurDS("eCert_CompareListFields@Sel", new IDataAccessLayerBase.ProzedurParameter[]
                                                                           {
                                                                               new IDataAccessLayerBase.ProzedurParameter("@CompareID",compareID),
                                                                               new IDataAccessLayerBase.ProzedurParameter("@DB1", _currentDB),
                                                                               new IDataAccessLayerBase.ProzedurParameter("@DB2", db2),
                                                                               new IDataAccessLayerBase.ProzedurParameter("@ItemKey",itemKey),
                                                                               new IDataAccessLayerBase.ProzedurParameter("@TimeStampVon",von),
                                                                               new IDataAccessLayerBase.ProzedurParameter("@TimeStampBis",bis)
                                                                           }, null);
            if (DsDaten.Tables.Count > 1)
            {
                DsDaten.Tables[0].TableName = "Tables";
                DsDaten.Tables[1].TableName = "DataCompareKeys";
                // Both the property and the hilCompareItemFilter table get independent copies, so
                // later renames or filtering in DsDaten leave them untouched.
                dtCompareItemFilter = DsDaten.Tables["Tables"].Copy();
                DataTable dt = DsDaten.Tables[0].Copy();
                dt.TableName = "hilCompareItemFilter";
                DsMetaDaten.Merge(dt);

            }
            // i starts at 1 and advances twice per listed table, so the first row names results 2
            // and 3 and the second names 4 and 5. Example: rows A and B give A, AUpd, B, BUpd. The
            // Count checks skip names for results the procedure did not return.
            int i = 1;
            foreach (DataRow dr in DsDaten.Tables["Tables"].Rows)
            {
                i++;
                if (DsDaten.Tables.Count > i)
                    DsDaten.Tables[i].TableName = Convert.ToString(dr["Tablename"]);
                i++;
                if (DsDaten.Tables.Count > i)
                DsDaten.Tables[i].TableName = Convert.ToString(dr["Tablename"]) +"Upd";
            }
            // The level tree is built from DataCompareKeys with no filter.
            return BuildDsReleation(DsDaten.Tables["DataCompareKeys"],null);
            
         }

        /// <summary>
        /// Each true flag adds a LIKE test on InsUpdDelChild, joined with or; with no flag the
        /// filter is 1=2, which matches nothing. A FilterObject brackets that group and keeps all
        /// other tables but only rows of Table whose Bez1 starts with it. Example: inserted and
        /// deleted with FilterObject Ab and Table T give (…like '%i%' or …like '%d%') and
        /// (Tablename &lt;&gt; 'T' or Tablename = 'T' and Bez1 like 'Ab%'); and binds tighter than
        /// or.
        /// </summary>
        public DataSet FilterDaten(bool inserted,bool updated, bool deleted, string FilterObject, string Table)
        {
            
            string sFilter = "";
            if (inserted) sFilter = "InsUpdDelChild like '%i%'";
            if (updated)
            {
                sFilter += sFilter == "" ? "" : " or ";
                sFilter += " InsUpdDelChild like '%u%'";                
            }
            if (deleted)
            {
                sFilter += sFilter == "" ? "" : " or ";
                sFilter += " InsUpdDelChild like '%d%'";
            }
            if (sFilter == "")
                sFilter = "1=2";
            else if(!string.IsNullOrEmpty(FilterObject))
            {
                sFilter = "(" + sFilter + ")";
                sFilter = sFilter + (sFilter == "" ? "" : " and ") +" (Tablename <> '" + Table +  "' or Tablename = '" + Table + "' and Bez1 like '" + FilterObject + "%')";
            }
            return BuildDsReleation(DsDaten.Tables["DataCompareKeys"], sFilter);
            
        }

        /// <summary>
        /// Gibt die zum jeweiligen DataCompare Key gehörenden Daten aus, falls die Daten vorhanden sind.
        /// </summary>
        public DataTable GetDatenCompared(DataRow drDataCompareKeys)
        {

            string table = Convert.ToString(drDataCompareKeys["TableName"]);
            string filter = Convert.ToString(drDataCompareKeys["PK"]);
            string sort = Convert.ToString(drDataCompareKeys["PK"]);
            string upd = Convert.ToString(drDataCompareKeys["insUpdDel"]);
            DataTable dtReturn = new DataTable();
            if (DsDaten.Tables.Contains(table))
            {
                dtReturn = DsDaten.Tables[table].Clone();
                if (upd == "i" || upd == "u") dtReturn.ImportRow(DsDaten.Tables[table].Select(dtReturn.Columns[0].ColumnName + "='" + filter + "'")[0]);
                if (upd == "d" || upd == "u") dtReturn.ImportRow(DsDaten.Tables[table + "Upd"].Select(dtReturn.Columns[0].ColumnName + "='" + filter + "'")[0]);
                
            }
            return dtReturn;

        }

        /// <summary>
        /// Creates T0 to Tn, where n is the largest Sort in Tables, each a clone of dt. Every row
        /// passing the filter then goes, in Ebene order, to the table of its level. Example: max
        /// Sort 2 gives T0, T1 and T2, and a row with Ebene 1 lands in T1.
        /// </summary>
        private DataSet BuildDsReleation(DataTable dt, string filter)
        {
            DataSet dsReturn = new DataSet();
            if (filter == null) filter = "";
            // Compute returns DBNull when Tables has no Sort values, and DBNull converts to an
            // empty string, so an empty DataSet is returned.
            object oSort = DsDaten.Tables["Tables"].Compute("max(Sort)", "");
            if (Convert.ToString(oSort) == "") return dsReturn;
            // (int)oSort unboxes directly, so Sort must be an Int32 column.
            for (int i = 0; i <= (int)oSort; i++)
            {
                if (!dsReturn.Tables.Contains("T" + i.ToString()))
                {
                    DataTable dtTemp = dt.Clone();
                    dtTemp.TableName = "T" + i.ToString();
                    dsReturn.Tables.Add(dtTemp);

                }

            }
            int j = 0;
            Guid? parent = Guid.Empty;
            foreach (DataRow dr in dt.Select(filter,"ebene"))
            {
                // The level picks the target table, so Ebene must lie between 0 and the largest
                // Sort.
                j = dr.Field<int>("Ebene");

                dsReturn.Tables["T" + j.ToString()].ImportRow(dr);
               


            }
            // Relations R0 to R(n-1) link pk of each level to FK_Parent of the next. They are
            // created without constraints, so child rows whose parent is absent do not raise
            // errors.
            if (dt.DefaultView.RowFilter == "")
            {

                for (int i = 0; i < (int)oSort; i++)
                {
                    if (!dsReturn.Relations.Contains("R" + i.ToString()))
                    {
                        dsReturn.Relations.Add("R" + i.ToString(), dsReturn.Tables["T" + i.ToString()].Columns["pk"], dsReturn.Tables["T" + (i + 1).ToString()].Columns["FK_Parent"],false);
                    }

                }
            }



            return dsReturn;
        }

        public void Update()
        {

            try
            {
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Table 0 of ds is skipped. In the others, every row with Checked true and a non-empty
        /// InsUpdDel is copied by pk into dsUpd as TableName_i, _u or _d. Deletes take their row
        /// from the Upd table, the others from the data table itself.
        /// </summary>
        public void Update(DataSet ds, string nachDB)
        {

            DataTable dts = DsDaten.Tables["DataCompareKeys"].Clone(); ;

            DataSet dsUpd = new DataSet();
            for (int Compare_Update = 1; Compare_Update < ds.Tables.Count; Compare_Update++)
            {
                foreach (DataRow dr in ds.Tables[Compare_Update].Select("Checked=true and InsUpdDel<> ''"))
                {
                    string sTablename = dr.Field<string>("TableName");
                    string sInsUpdDel = dr.Field<string>("insUpdDel");
                    if (!dsUpd.Tables.Contains(sTablename + "_" + sInsUpdDel))
                    {
                        DataTable dtTemp = DsDaten.Tables[sTablename].Clone();
                        dtTemp.TableName = sTablename + "_" + sInsUpdDel;
                        dsUpd.Tables.Add(dtTemp);

                    }
                    if(sInsUpdDel == "d")
                    dsUpd.Tables[sTablename + "_" + sInsUpdDel].ImportRow(DsDaten.Tables[sTablename + "Upd"].Select(dsUpd.Tables[sTablename + "_" + sInsUpdDel].Columns[0].ToString() + "='" + dr.Field<string>("pk") + "'")[0]);
                    else
                        dsUpd.Tables[sTablename + "_" + sInsUpdDel].ImportRow(DsDaten.Tables[sTablename].Select(dsUpd.Tables[sTablename + "_" + sInsUpdDel].Columns[0].ToString() + "='" + dr.Field<string>("pk") + "'")[0]);


                }

            }

            // Tables run in ascending Sort. Each collected row calls eCert_TableCompare@Upd with
            // its first column as @ID and InsString as @sql for inserts. The parameter collection
            // is reused and @sql is switched to UpdateCols before the updates.
            foreach (DataRow dr in DsDaten.Tables["Tables"].Select("", "Sort"))
            {
                IDataAccessLayerBase.ProzedurParameter ppSql = new IDataAccessLayerBase.ProzedurParameter("@sql", dr.Field<string>("InsString"));
                IDataAccessLayerBase.ProzedurParameter ppID= new IDataAccessLayerBase.ProzedurParameter("@ID", null);
                IDataAccessLayerBase.ProzedurParameterCollection ppColl = new IDataAccessLayerBase.ProzedurParameterCollection(new IDataAccessLayerBase.ProzedurParameter[] { ppSql, ppID });
                if (dsUpd.Tables.Contains(dr.Field<string>("TableName") + "_i"))
                {
                    foreach (DataRow Row in dsUpd.Tables[dr.Field<string>("TableName") + "_i"].Rows)
                    {
                        ppColl[1].Value = Row[0];
                        ExecuteProcedurNonQuery("eCert_TableCompare@Upd", ppColl);
                    }
                   
                }
                ppColl[0].Value = dr.Field<string>("UpdateCols");
                if (dsUpd.Tables.Contains(dr.Field<string>("TableName") + "_u"))
                {
                    foreach (DataRow Row in dsUpd.Tables[dr.Field<string>("TableName") + "_u"].Rows)
                    {
                        ppColl[1].Value = Row[0];
                        ExecuteProcedurNonQuery("eCert_TableCompare@Upd", ppColl);
                    }
                   
                }

            }
            // Deletes run in descending Sort, the reverse of the insert order, with the table's
            // delCols as @sql.
            foreach (DataRow dr in DsDaten.Tables["Tables"].Select("", "Sort desc"))
            {
                IDataAccessLayerBase.ProzedurParameter ppSql = new IDataAccessLayerBase.ProzedurParameter("@sql", dr.Field<string>("delCols"));
                IDataAccessLayerBase.ProzedurParameter ppID = new IDataAccessLayerBase.ProzedurParameter("@ID", null);
                IDataAccessLayerBase.ProzedurParameterCollection ppColl = new IDataAccessLayerBase.ProzedurParameterCollection(new IDataAccessLayerBase.ProzedurParameter[] { ppSql, ppID });
                if (dsUpd.Tables.Contains(dr.Field<string>("TableName") + "_d"))
                {
                    foreach (DataRow Row in dsUpd.Tables[dr.Field<string>("TableName") + "_d"].Rows)
                    {
                        ppColl[1].Value = Row[0];
                        ExecuteProcedurNonQuery("eCert_TableCompare@Upd", ppColl);
                    }
                   
                }

            }
           
        }
        #endregion
    }
}
