using BusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Text;

namespace Midetec.eCLib
{

    /// <summary>		/// 
    /// This is a sample Data Lib that contains all Oracle Client          /// Access Methods called from a WebService via De Indirect Connection
    /// </summary>        	
    public class SuFMKommunikation : eCDataLib, IDataLib
    {
        /// <summary>		
        /// MetaDaten Dataset
        /// </summary>
        private static DataSet _dsMeta;

        #region Name of the Tables

        /// <summary>		/// Table for Table SuFMKommunikation
        /// </summary>		
        public const string _SuFMKommunikation = "SuFMKommunikation";

        #endregion

        /// <summary>		
        /// Initialize Object
        /// </summary>		
        public SuFMKommunikation():base()
        {
        }

        #region Override

        /// <summary>		
        /// Load the MetaData
        /// </summary>
        protected override DataSet _DsMeta
        {
            // The metadata set is static, so every instance of this class shares one lookup set;
            // replacing it affects all of them.
            get{ return _dsMeta; }
            set{ _dsMeta = value; }
        }

        /// <summary>		
        /// Fire Stored Procedures or Select Statments to load necessary     
        /// informaions(metadata). This function is called when you call the function     
        /// LoadMetaDaten from a ChildClass. Metadata canbe a Information tabls for     
        /// Comboboxen or LookUpTables             
        /// </summary>   
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            var dsMeta = DsMeta;

            #region Tables

            dsMeta.Tables.Add(this.getDataAccessObject("WorkFlowSchrittLoc").GetDaten());    

            #endregion
        }

        #endregion

        /// <summary>	
        /// gibt die Dtl.Ebene die Daten dieses Gesch√§fts verwaltet zur√ºck
        /// </summary>		
        public DataTable DtSuFMKommunikation
        {
            get { return DsDaten.Tables[_SuFMKommunikation]; }
        }

        /// <summary>		
        /// Metatable Locale Work-Flowschritt
        /// </summary>		
        public DataTable DtWorkFlowSchrittLoc
        {
            get { return DsMetaDaten.Tables["WorkFlowSchrittLoc"]; }
        }
        /// <summary>		
        /// FK of Fristenmanagement
        /// </summary>		
        public System.Guid FK_Fristenmanagement { get; set; }

        /// <summary>
        /// FK of WflSchritt
        /// </summary>		
        public System.Guid FK_WorkFlowSchritt { get; set; }

        /// <summary>		
        /// Modus des Objekts zu workflowSchritt
        /// </summary>
        public string ObjektModus
        {
            get
            {
                // Rows.Find needs a primary key on WorkFlowSchrittLoc; when no row matches, dr is
                // null and the result depends on how FieldI handles a null row.
                var dr = this.DtWorkFlowSchrittLoc.Rows.Find(FK_WorkFlowSchritt);
                return dr.FieldI("ObjektModus", (string)null);
            }
        }

        /// <summary>		
        /// Get Data for the Repeater
        /// </summary>		
        /// <param name="pkFristenmanagement">Primary Key of Fristenmanagement</param>		
        public void GetDatenRepeater(System.Guid pkFristenmanagement)
        {
            getDaten(pkFristenmanagement);

        }

        /// <summary>		
        /// adds a new Datarow
        /// </summary>
        /// <param name="hint">Textfield</param>	
        public void AddRowRepeater(string hint)
        {
            var dr = this.addNewRow(hint);
            // The "Mine" flag marks rows written by the current ticket user; it must be set here
            // too, because edit and delete rely on it and getDaten only flags rows that existed at
            // load time.
            if (dr["FK_User"] != DBNull.Value && dr["FK_User"].ToString() == Ticket.User.PK_Person)
                dr["Mine"] = true;
            else
                dr["Mine"] = false;
        }

        /// <summary>
        /// Only rows flagged as the current user's own can be edited; an unparsable key or an
        /// unknown row is ignored without error.
        /// </summary>
        public void EditRowRepeater(string pk, string text)
        {
            System.Guid guidValue;
            if (System.Guid.TryParse(pk, out guidValue))
            {
                var dr = this.DtSuFMKommunikation.Rows.Find(guidValue);
                // The flag is null-coalesced here, while DeleteKommunikation casts it directly and
                // would throw on DBNull.
                if (dr != null && (bool)(dr["Mine"] ?? false))
                {
                    dr.SetFieldI("Anmerkung", text, false);
                    dr.SetFieldI("Datum", System.DateTime.Now, false);
                }
            }
        }

        /// <summary>
        /// l√∂scht die eine kommunikation (nur wenn eigene oder wenn admin erlaubt)
        /// </summary>
        /// <param name="guid">kommunikations guid</param>
        public void DeleteKommunikation(string guid, bool adminAllowed)
        {
            System.Guid guidValue;
            if (System.Guid.TryParse(guid, out guidValue))
            {
                var dr = this.DtSuFMKommunikation.Rows.Find(guidValue);
                // Deleting is allowed for the user's own rows, or for any row when the caller
                // passes adminAllowed.
                if (dr != null && ((bool)dr["Mine"] || adminAllowed))
                {
                    dr.Delete();
                }
            }
        }

        /// <summary>		
        /// Methode to get data about kommunikation
        /// </summary>		
        /// <param name="pk_Fristenmanagement">fristenmanagement guid</param>		
        public void getDaten(System.Guid pk_Fristenmanagement)
        {
            this.FK_Fristenmanagement = pk_Fristenmanagement;

            #region hintergrund

            var tableName = _SuFMKommunikation;
            // Loads the comment rows for this deadline case into the table named by
            // _SuFMKommunikation, filtered by the case key.
            DataTable dtResult = this.addDsTable(tableName, tableName, true, false, pk_Fristenmanagement.ToString());

            // New rows pick up the current case key automatically, so addNewRow does not need to
            // set it.
            dtResult.Columns["FK_Fristenmanagement"].DefaultValue = pk_Fristenmanagement;
            dtResult.DefaultView.Sort = "Datum DESC";

            // "Mine" is a client-side column and is not loaded from the database; it is added once
            // and reused on reload.
            if (!dtResult.Columns.Contains("Mine"))
                dtResult.Columns.Add("Mine", typeof(Boolean));

            foreach (DataRow dr in dtResult.Rows)
            {
                if (dr["FK_User"] != DBNull.Value && dr["FK_User"].ToString() == Ticket.User.PK_Person)
                    dr["Mine"] = true;
                else
                    dr["Mine"] = false;
            }

            // This sort replaces the "Datum DESC" set above, so the default view ends up ordered
            // by creation time ascending.
            dtResult.DefaultView.Sort = "TimeStampAnl Asc";
            // AcceptChanges keeps the computed "Mine" values from marking every row as modified,
            // so Update does not write them back.
            dtResult.AcceptChanges();

            // The filter limits the view to this case even if rows of other cases remain in the
            // table; getLatestRow and GetCommunicationString test this view's count.
            dtResult.DefaultView.RowFilter = string.Format("FK_Fristenmanagement = '{0}'", pk_Fristenmanagement);

            #endregion

            mergeMetadatenToDsDaten();
        }

        /// <summary>		
        /// Gets invoked when Runtime fires GetDaten(xxList)
        /// </summary>		
        /// <param name="param">Parameter for Statmet, passed througth statment                                 
        /// list</param>
        public void GetDaten(string[] param)
        {
            // Expects the case key as a GUID string in param[0]; any other format throws.
            getDaten(new Guid(param[0]));
        }
        /// <summary>		
        /// adds a new secure empty row
        /// </summary>
        /// <param name="text">text to save</param>
        public DataRow addNewRow(string text)
        {
            var drBasis = this.DtSuFMKommunikation.NewRow();
            drBasis["PK_SuFMKommunikation"] = System.Guid.NewGuid();
            // All three timestamps share one value, so creation order and display date match for
            // new rows.
            drBasis["Datum"] = drBasis["TimeStamp"] = drBasis["TimeStampAnl"] = System.DateTime.Now;
            drBasis["Anmerkung"] = text;
            drBasis["FK_WorkflowSchritt"] = this.FK_WorkFlowSchritt;

            // With no workflow step set, the step name stays empty.
            if (this.FK_WorkFlowSchritt != Guid.Empty)
            {
                var drTyp = this.DtWorkFlowSchrittLoc.Rows.Find(this.FK_WorkFlowSchritt);
                if (drTyp != null)
                    drBasis["WorkflowSchritt"] = drTyp["BezeichnungLoc"];
            }

            drBasis["FK_User"] = eCLib.User.PK_Person;

            // The display name is loaded from the person record only when neither user object has
            // a full name; the result is copied into both.
            if (String.IsNullOrWhiteSpace(eCLib.User.FullName) && String.IsNullOrWhiteSpace(Ticket.User.FullName)) // wenn kein full name vorhanden ist, dann diesen aus den personendaten laden
            {
                using (var dt = this.getDataAccessObject("Person").GetDaten(eCLib.User.PK_Person.ToString()))
                {
                    if (dt.Rows.Count > 0)
                    {
                        var dr = dt.Rows[0];
                        eCLib.User.Vorname = Ticket.User.Vorname = dr["Vorname"].ToString();
                        eCLib.User.Nachname = Ticket.User.Nachname = dr["Nachname"].ToString();
                    }
                }
            }

            // Fallback name is "Nachname Vorname", e.g. "Muster Anna".
            var name = String.IsNullOrEmpty(eCLib.User.FullName) ? String.Format("{0} {1}", Ticket.User.Nachname, Ticket.User.Vorname) : eCLib.User.FullName;

            // User noch setzen
            drBasis["Name"] = name;

            this.DtSuFMKommunikation.Rows.Add(drBasis);

            return drBasis;
        }

        /// <summary>		
        /// Gibt neuesten bzw. ältesten Kommentar zur√ºck
        /// </summary>		
        /// <returns>Datarow or Null</returns>
        public DataRow getLatestRow(bool latest)
        {
            if (DtSuFMKommunikation != null && DtSuFMKommunikation.DefaultView.Count > 0)
            {
                DataRow[] dataRow;

                if (latest)
                {
                    // Select ignores the view's row filter, so the newest or oldest row is taken
                    // from the whole table, not only the current case.
                    dataRow = DtSuFMKommunikation.Select("", "Datum DESC");
                }
                else
                {
                    dataRow = DtSuFMKommunikation.Select("", "Datum ASC");
                }
                if (dataRow.Length > 0)
                    return dataRow[0];
                else
                    return null;
            }
            else
                return null;
        }


        /// <summary>
        /// gibt die 10 neusten Kommunikationen als strings zur√ºck
        /// </summary>
        public string GetCommunicationString()
        {
            if (DtSuFMKommunikation != null && DtSuFMKommunikation.DefaultView.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                int i = 1;
                // A separate view keeps the case filter but sorts newest first without changing
                // the default view's sort.
                var dv = new System.Data.DataView(DtSuFMKommunikation, DtSuFMKommunikation.DefaultView.RowFilter, "Datum desc", DataViewRowState.CurrentRows);
                foreach (System.Data.DataRowView dr in dv)
                {
                    var datum = dr.FieldI<System.DateTime>("Datum");
                    sb.AppendFormat("{0}, {1}, {2}; ", datum.ToShortDateString(), dr.FieldI("Name", ""), dr.FieldI("Anmerkung", ""));
                    sb.AppendLine();
                    // Stops after ten entries; i starts at 1 and is compared before it is
                    // incremented.
                    if (i++ == 10)
                        break;
                }

                return sb.ToString();
            }
            else
                return null;
        }

        /// <summary>		
        /// Updatet die datenBank nach √Ñnderungen in den Tabellen                  
        /// REMARK: function called from ParentsClass     /
        /// </summary>		
        public void Update()
        {
            // Get Dataacess Object for Updateing Proper Tables
            IDataAccessObject _daoSuFMKommunikation = getDataAccessObject(_SuFMKommunikation, true);

            // The table update runs inside one transaction; any failure rolls back and rethrows
            // the original exception.
            try
            {
                // open transaction
                this.BeginnTran();

                // Update
                _daoSuFMKommunikation.Update(DsDaten.Tables[_SuFMKommunikation]);

                // succeed we commit
                this.CommitTran();
            }
            catch
            {
                // failed we 
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// pr√ºft ob auf Read gesetzt werden muss
        /// </summary>
        public bool SomethingToSetReadAvailable()
        {
            if (DsDaten.Tables[_SuFMKommunikation] != null && FK_Fristenmanagement != System.Guid.Empty)
            {
                // Unread means Read=0 on a row someone else wrote; rows with DBNull in Read or
                // Mine do not match.
                var dr = DsDaten.Tables[_SuFMKommunikation].Select(string.Format("Read=0 and Mine=0 and FK_Fristenmanagement = '{0}'", FK_Fristenmanagement.ToString()));
                if (dr.Length > 0)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// h√§lt die letzte Read Stand fest
        /// </summary>
        public void SetRead()
        {
            try
            {
                // open transaction
                this.BeginnTran();

                // Each unread row is marked per user through the stored procedure, all in one
                // transaction, so a failure leaves none marked. The local Read column is not
                // changed here.
                var dr = DsDaten.Tables[_SuFMKommunikation].Select(string.Format("Read=0 and Mine=0 and FK_Fristenmanagement = '{0}'", FK_Fristenmanagement.ToString()));

                foreach (var r in dr)
                {
                    var PK = r.FieldI("PK_SuFMKommunikation", System.Guid.Empty);
                    ProzedurParameterCollection parameter = new ProzedurParameterCollection { { "@PK_SuFMKommunikation", PK }, { "@FK_User", new Guid(Ticket.User.PK_User) } };
                    this.ExecuteProcedurNonQuery("eCert_SuFMKommunikationSetRead@Upd", parameter);
                }

                // succeed we commit
                this.CommitTran();
            }
            catch
            {
                // failed we 
                this.RollBackTran();
                throw;
            }

        }
    }
}
