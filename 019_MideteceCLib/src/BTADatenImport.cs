/*
 * Handles import jobs. The meta table "hilAllImports" lists the saved imports, while DsDaten holds
 * one import's header in "BTADatenImport" and its rows in "BTADatenImportDaten". CheckImportInDB
 * saves the header, then either bulk-inserts new detail rows or updates the existing ones. After
 * committing, it runs the check procedure and refreshes the list. StartImport and DeleteImport
 * call stored procedures, and DeleteImport also refreshes the list. GetSavedImportData and
 * CheckImportInDB need the two tables already present in DsDaten, for example from GetDaten.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class BTADatenImport : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            getAllImports();
        }

        /// <summary>
        /// Holt nur die Daten für die Auswahl Imports, ohne Arten
        /// </summary>
        public void getAllImports()
        {
            var da = getDataAccessObject("BTADatenImport");

            var tb = da.GetDaten();
            InsertRowForNothingSelected(tb);
            tb.TableName = "hilAllImports";
            // The old list is emptied before the merge so the fetched rows replace it instead of
            // being added to it.
            if (DsMeta.Tables.Contains("hilAllImports")) DsMeta.Tables["hilAllImports"].Clear();

            DsMeta.Merge(tb);
        }

        /// <summary>
        /// Holt die Importstammdaten und Daten für execl
        /// </summary>
        public void GetDaten(string[] param)
        {
            // Clearing DsDaten empties every table it holds; header and detail rows are then
            // fetched with the same parameters.
            this.DsDaten.Clear();
            var daStamm = getDataAccessObject("BTADatenImport");
            var daDaten = getDataAccessObject("BTADatenImportDaten");

            this.DsDaten.Merge(daStamm.GetDaten(param));
            this.DsDaten.Merge(daDaten.GetDaten(param));
        }

        /// <summary>
        /// Holt die Gespeicherten Daten zu einen Import
        /// </summary>
        public void GetSavedImportData(Guid PK_BTADatenImport)
        {
            var daStamm = getDataAccessObject("BTADatenImport");
            var daDaten = getDataAccessObject("BTADatenImportDaten");

            // Tables[...] returns null for a missing table, so calling this before the tables
            // exist throws a NullReferenceException.
            this.DsDaten.Tables["BTADatenImport"].Clear();
            this.DsDaten.Tables["BTADatenImportDaten"].Clear();

            this.DsDaten.Merge(daStamm.GetDaten(PK_BTADatenImport.ToString()));
            this.DsDaten.Merge(daDaten.GetDaten(PK_BTADatenImport.ToString()));
        }

        public void Update()
        {
        }

        public void DeleteImport(Guid PK_BTADatenImport)
        {
            var pm = new IDataAccessLayerBase.ProzedurParameterCollection();
            pm.Add("@PK_BTADatenImport", PK_BTADatenImport);
            // User must be Guid text or the Guid constructor throws before the procedure runs.
            pm.Add("@FK_User", new Guid(User));

            ExecuteProcedurNonQuery("eCert_BTADatenImport@Del", pm);
            getAllImports();
        }

        public void StartImport(Guid PK_BTADatenImportDaten, bool Import, bool StammdatenUberschreiben, bool PersonVorhanden)
        {
            var pm = new IDataAccessLayerBase.ProzedurParameterCollection();
            pm.Add("@PK_BTADatenImportDaten", PK_BTADatenImportDaten);
            pm.Add("@Import", Import);
            pm.Add("@StammdatenUberschreiben", StammdatenUberschreiben);
            pm.Add("@FK_Client", Midetec.eCLib.User.FK_Client);
            pm.Add("@PersonVorhanden", PersonVorhanden);
            pm.Add("@FK_User", new Guid(User));
            ExecuteProcedurNonQuery("eCert_BTADatenImport@Import", pm);
        }

        public DataTable CheckImportInDB(DataTable dtInsert, Guid PK_BTADatenImport)
        {
            try
            {
                var isInsert = true;

                BeginnTran();
                // Rows[0] throws if no header is loaded. An Added header means a new import, so
                // its rows are bulk-inserted; otherwise the detail table's pending changes go
                // through the adapter.
                isInsert = this.DsDaten.Tables["BTADatenImport"].Rows[0].RowState == DataRowState.Added;

                // Ja immer speichern, jedenfalls das betriebZuKultur da noch EKZ gefüllt werden kann.
                var daStamm = getDataAccessObject("BTADatenImport", true);
                daStamm.Update(this.DsDaten.Tables["BTADatenImport"]);

                if (isInsert)
                {
                    // The rows passed in are first converted to the detail table's schema by
                    // CreateExportTabele.
                    this.BulkInsert(CreateExportTabele(dtInsert), "BTADatenImportDaten", false);
                }
                else
                {
                    var daDaten = getDataAccessObject("BTADatenImportDaten", true);
                    daDaten.Update(this.DsDaten.Tables["BTADatenImportDaten"]);
                }

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }

            // Clear empties the caller's table object; the local variable is then pointed at the
            // check procedure's result, which is what the caller gets back.
            dtInsert.Clear();
            dtInsert = this.ExecuteProcedur("eCert_BTADatenImport@Check",
                                           new IDataAccessLayerBase.ProzedurParameter("@PK_BTADatenImport", PK_BTADatenImport));

            getAllImports();
            return dtInsert;
        }

        /// <summary>
        /// Builds a copy of the detail table's schema holding the rows passed in. Only columns
        /// present in both tables are copied. Other columns keep the values NewRow gives them.
        /// </summary>
        private DataTable CreateExportTabele(DataTable dtInsert)
        {
            var dt = DsDaten.Tables["BTADatenImportDaten"].Clone();

            foreach (DataRow ro in dtInsert.Rows)
            {
                DataRow nRo = dt.NewRow();
                foreach (DataColumn col in dt.Columns)
                {
                    if (dtInsert.Columns.Contains(col.ColumnName))
                    {
                        // Guid columns are parsed from the value's text, e.g. a string "a1b2…"
                        // becomes a Guid. Any other type goes through Convert.ChangeType, e.g. the
                        // string "3" into an Int32 column becomes 3. Text that cannot be converted
                        // throws, which rolls back the whole save.
                        if (col.DataType == typeof(Guid))
                        {
                            // Null and DBNull both become DBNull, so empty source cells stay empty
                            // in the insert.
                            if (ro[col.ColumnName] != null && ro[col.ColumnName] != DBNull.Value)
                                nRo[col.ColumnName] = new Guid(ro[col.ColumnName].ToString());
                            else
                                nRo[col.ColumnName] = DBNull.Value;
                        }
                        else
                        {
                            if (ro[col.ColumnName] != null && ro[col.ColumnName] != DBNull.Value)
                                nRo[col.ColumnName] = Convert.ChangeType(ro[col.ColumnName], col.DataType);
                            else
                                nRo[col.ColumnName] = DBNull.Value;
                        }
                    }
                }
                dt.Rows.Add(nRo);
            }

            return dt;
        }

        public void GetZertifizierungDruckDokumenteManuellesZertifikat(string PK_ZertifizierungDruck)
        {
            DataTable dt;

            var da = getDataAccessObject("ZertifizierungDruckDokumenteManuellesZertifikat");
            dt = da.GetDaten(PK_ZertifizierungDruck);

            // The old rows are cleared first so the merge replaces them; if the table is not there
            // yet, Merge adds it.
            if (DsDaten.Tables.Contains(dt.TableName)) DsDaten.Tables[dt.TableName].Clear();
            DsDaten.Merge(dt);
        }

        public void UpdateZertifizierungDruckDokumenteManuellesZertifikat()
        {
            try
            {
                var da = getDataAccessObject("ZertifizierungDruckDokumenteManuellesZertifikat", true);
                BeginnTran();
                da.Update(this.DsDaten.Tables["ZertifizierungDruckDokumenteManuellesZertifikat"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
