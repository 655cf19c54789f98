/*
 * Keeps the status protocol of one object within one workflow. It loads three things into the
 * shared DataSet: the workflow's allowed actions, the object's protocol rows and the workflow's
 * reasons. From these it derives the current status, and when an action is chosen it builds a
 * single pending protocol row. Protocol rows with RowStateID 0 are read as the current state and a
 * row with RowStateID -1 as the pending one. setAction creates or reuses that pending row, and
 * Update writes the protocol table. Properties must be derived before setAction, because setAction
 * narrows actions by the view filter that setPropertiesFromTable puts on the actions table.
 */
using System;
using System.Data;
using System.Collections;
using IDataAccessLayerBase;
using IBusinessLayerBase.Authentication;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class WorkflowProtokoll : eCDataLib , IDataLib
    {
        public const string DATATABLENAME = "WorkflowProtokoll";
        public const string STR_CertificateHolderStatusZuAction = "CertificateHolderStatusZuAction";
        private const string TICKETKEYREASONS = "TicketCertificateHolderReasons";

		private Guid fk_Objekt;
		
		private Guid fk_Workflow;

        private string modus = null;

        private string fkStatusAktuell = null;
		
		private string fkAction = null;

        private string fkStatusValid = null;

        /// <summary>
        /// Set only by the constructor: true when the protocol table is still empty after the data
        /// has been taken over or loaded.
        /// </summary>
        private bool newWorkflow = false;

        /// <summary>
        /// First action row that matched the filter in the last setAction call; it keeps its
        /// earlier value when nothing matched.
        /// </summary>
        private DataRow drAction = null;

        public bool SendMail = false;

        public WorkflowProtokoll() : base() 
        {
		}
		/// <summary>
		/// A DataSet that already holds protocol rows is only read for properties; otherwise
		/// actions, protocol and reasons are loaded. Example: an empty DataSet triggers
		/// GetDaten(true), and if the object still has no protocol rows afterwards, NewWorkflow
		/// becomes true.
		/// </summary>
		public WorkflowProtokoll( DataSet daten, Guid fk_Objekt, Guid fk_Workflow ) : this() 
        {
            base.Daten = daten;
            this.fk_Workflow = fk_Workflow;
            this.fk_Objekt = fk_Objekt;
            if (Daten != null && Daten.Tables.Contains(DATATABLENAME) && Daten.Tables[DATATABLENAME].Rows.Count > 0)
                setPropertiesFromTable();
            else
            GetDaten( true );
            if (Daten.Tables[DATATABLENAME].Rows.Count == 0)
                newWorkflow = true;
		}
        public DataTable TDProtokoll
        {
            get 
            { 
                if (Daten != null && Daten.Tables.Contains(DATATABLENAME))
                    return Daten.Tables[DATATABLENAME];
                else return null;
            }
        }
        public DataTable TDActions
        {
            get
            {
                if (Daten != null && Daten.Tables.Contains(STR_CertificateHolderStatusZuAction))
                    return Daten.Tables[STR_CertificateHolderStatusZuAction];
                else return null;
            }
        }
        public Guid FK_Objekt
        {
            get { return fk_Objekt; }
            set { fk_Objekt = value; }
        }
        public String Modus
        {
            get { return modus; }
            set { modus = value; }
        }
        public Guid FK_Workflow
        {
            get { return fk_Workflow; }
            set { fk_Workflow = value; }
        }
        public string FKStatusAktuell
        {
            get { return fkStatusAktuell; }
            set { fkStatusAktuell = value; }
        }
        public string FKStatusValid
        {
            get { return fkStatusValid; }
            set { fkStatusValid = value; }
        }
        public string FKAction
        {
            get { return fkAction; }
            // A value is kept only when the actions table has a row with that FK_Action; an
            // unknown value or a missing table stores null, so reading FKAction back shows whether
            // the value was accepted. The value goes unquoted into the filter expression, so it
            // must be a numeric key.
            set 
            {
                // test ob FK_Action gültig ist
                if (TDActions != null && TDActions.Select(String.Format("FK_Action = {0}", value)).Length > 0)
                {
                    fkAction = value;
                } else 
                    fkAction = null;
            }
        }
        public string Action
        {
            get 
            {
                if (TDActions != null && FKAction != null)
                {
                    // Indexing [0] needs a matching action row; a value accepted by the FKAction
                    // setter had one when it was stored.
                    DataRow dr = TDActions.Select(String.Format("FK_Action = {0}", FKAction))[0];
                    return StringFromColumn(dr, "Action");
                }
                else return null;
            }
        }
        public string LastAction
        {
            get 
            {
                if (TDProtokoll != null)
                {
                    // Prefers the Status text of the current protocol row; with no current row it
                    // falls back to the action row ranked 1 in StatusReihung, and it gives null
                    // when neither exists.
                    DataRow[] drs = TDProtokoll.Select("RowStateID = 0");
                    if (drs.Length > 0)
                        return StringFromColumn(drs[0], "Status");
                    else if (TDActions != null)
                    {
                        drs = TDActions.Select("StatusReihung = 1");
                        if (drs.Length > 0)
                            return StringFromColumn(drs[0], "Status");
                    }
                }
                return null;
            }
        }
        public DataRow TRAction
        {
            get { return drAction; }
        }
        public bool NewWorkflow
        {
            get { return newWorkflow; }
        }
        #region "Methoden"

        public override void GetMetaDaten()
        {
        }
        /// <summary>
        /// Actions are searched by workflow key with the row-state search and protocol rows by
        /// object key with the foreign-key search; reasons follow. With setProperties false the
        /// derived fields and the view filter stay as they were.
        /// </summary>
        internal void GetDaten(bool setProperties)
        {
            IDataAccessObject da1 = getDataAccessObject(STR_CertificateHolderStatusZuAction);
            IDataAccessObject da2 = getDataAccessObject(DATATABLENAME);

            FillDaten(da1, STR_CertificateHolderStatusZuAction, new string[] { FK_Workflow.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.SearchRowState);
            FillDaten(da2, DATATABLENAME, new string[] { FK_Objekt.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.SearchFk);
            getDatenReasons();
            if (setProperties)
                setPropertiesFromTable();
        }

        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Reasons are cached in the ticket as a Hashtable under TICKETKEYREASONS with one table
        /// per workflow, so later instances in the same ticket can merge the cached table and skip
        /// the query. Either way the table ends up merged into DsDaten.
        /// </summary>
        private void getDatenReasons()
        {
            Hashtable ht = null;
            // prüfen, ob Daten bereits im Ticket vorhanden
            if (BusinessLayerBase.BusinessBaseObject.Ticket[TICKETKEYREASONS] != null 
                && BusinessLayerBase.BusinessBaseObject.Ticket[TICKETKEYREASONS] is Hashtable)
            {
                ht = (Hashtable)BusinessLayerBase.BusinessBaseObject.Ticket[TICKETKEYREASONS];
                if (ht[FK_Workflow] != null)
                {
                    DsDaten.Merge((DataTable)ht[FK_Workflow]);
                    return;
                }
            }
            else
                ht = new Hashtable();

            // daten holen
            IDataAccessObject da = getDataAccessObject("WorkflowZuGrund");
            DataTable dt = da.GetDatenSuche(new String[] { FK_Workflow.ToString() });
            // The new table is added to the existing Hashtable when the ticket already had one, so
            // entries for other workflows remain.
            ht[FK_Workflow.ToString()] = dt;
            // in ticket speichern
            BusinessLayerBase.BusinessBaseObject.Ticket[TICKETKEYREASONS] = ht;
            DsDaten.Merge(dt);
        }
        private void fillDatenReasons()
        {
        }

        #region Basismetoden

        public void Update()
		{
			Update( true );
		}
		/// <summary>
		/// With widthTransaction true the write runs in its own transaction and, after commit, the
		/// tables are reloaded and properties re-derived. With false the caller owns the
		/// transaction and nothing is reloaded.
		/// </summary>
		public void Update( bool widthTransaction )
		{
            IDataAccessObject da = getDataAccessObject(DATATABLENAME, true);

			if ( widthTransaction ) BeginnTran();

			try 
			{
                da.Update(Daten.Tables[DATATABLENAME]);
                
			    if ( widthTransaction ) CommitTran();
			}
			catch 
			{
				if ( widthTransaction ) RollBackTran();
				// Rethrowing after rollback skips the reload below, so in-memory rows keep their
				// unsaved state.
				throw;
			}
			if ( widthTransaction ) GetDaten(true);
		}

        public void Update(DateTime issueDate, DateTime expiryDate)
        {
            Update(issueDate, expiryDate, DateTime.MinValue);
        }
        
        /// <summary>
        /// The action is taken from the pending row's FK_Status through the validating setter; an
        /// unknown key sets FKAction to null and the dates are not applied. With no pending row,
        /// FKAction keeps its earlier value. Update then runs with its own transaction.
        /// </summary>
        public void Update(DateTime issueDate, DateTime expiryDate, DateTime anniversaryDate)
        {
            DataRow[] drs = Daten.Tables[DATATABLENAME].Select("RowStateId = -1");
            if (drs.Length > 0) FKAction = StringFromColumn(drs[0], "FK_Status");
            if (!String.IsNullOrEmpty(FKAction))
                setAction(FKAction, issueDate, expiryDate, null, null, anniversaryDate);
            Update();
        }

        #endregion

        #region Daten

        /// <summary>
        /// Current status comes from the RowStateID 0 row, or, for an object without protocol, from
        /// the action ranked 1. Modus and FKStatusValid come from the action row of that status.
        /// The view then shows only actions marked show for the current status, which setAction
        /// later narrows further.
        /// </summary>
        private void setPropertiesFromTable()
        {
            DataRow[] drs = Daten.Tables[DATATABLENAME].Select("RowStateID = 0");
            if (drs.Length > 0) FKStatusAktuell = StringFromColumn(drs[0], "FK_Status");
            else
            {
                drs = Daten.Tables[STR_CertificateHolderStatusZuAction].Select("StatusReihung = 1");
                if (drs.Length > 0) fkStatusAktuell = StringFromColumn(drs[0], "FK_Status");
            }
            DataRow drStatusVorhanden = getRowStatus();
            if (drStatusVorhanden != null)
            {
                Modus = drStatusVorhanden["Modus"].ToString();
                FKStatusValid = drStatusVorhanden["FK_StatusValid"].ToString();
            }
            if (FKStatusAktuell != null)
                Daten.Tables[STR_CertificateHolderStatusZuAction].DefaultView.RowFilter = "show = 1 and FK_Status = " + FKStatusAktuell;
        }

		public void setAction ( string fkAction)
		{
            setAction(fkAction, DateTime.MinValue, DateTime.MinValue);
		}

        public void setAction(string fkAction, string fkPerson, string fkKontrollstelle)
        {
            setAction(fkAction, DateTime.MinValue, DateTime.MinValue, fkPerson, fkKontrollstelle, DateTime.MinValue);
        }
        public void setAction(string fkAction, DateTime issueDate, DateTime expiryDate)
        {
            setAction(fkAction, issueDate, expiryDate, null, null, DateTime.MinValue);
        }
        public void setAction(string fkAction, DateTime issueDate, DateTime expiryDate, DateTime anniversaryDate)
        {
            setAction(fkAction, issueDate, expiryDate, null, null, anniversaryDate);
        }

        /// <summary>
        /// A null action changes nothing and leaves the pending row untouched.
        /// </summary>
        public void setAction(string fkAction, DateTime issueDate, DateTime expiryDate, string fkPerson, string fkKontrollstelle, DateTime anniversaryDate)
        {
            if (fkAction != null) this.fkAction = fkAction;
            else return;

            // alter Status-Datensatz, wenn vorhanden
            DataRow drOld = null;
            // drOld is null for an object without a current row; the copy calls below then clear
            // the pending row's columns instead of inheriting values.
            if (Daten.Tables[DATATABLENAME].Select("RowStateId = 0").Length > 0)
                drOld = Daten.Tables[DATATABLENAME].Select("RowStateId = 0")[0];

            // ableitung aus Statusliste " "
            String filterString = TDActions.DefaultView.RowFilter;
            // The action key is added to the view filter set from the current status. Example:
            // view filter "show = 1 and FK_Status = 5" with action 7 gives "show = 1 and FK_Status
            // = 5 and FK_Action = 7", so only actions allowed from the current status can become
            // drAction.
            if (!String.IsNullOrWhiteSpace(filterString))
                filterString += " and FK_Action = " + fkAction;
            else
                filterString = "FK_Action = " + fkAction;
            // holen Reihung
            if (TDActions.Select(filterString).Length > 0)
                drAction = TDActions.Select(filterString)[0];

            DataRow drNew;
            // neuer Status-Datensatz
            DataRow[] drs = Daten.Tables[DATATABLENAME].Select("RowStateId = -1");
            // Reusing an existing pending row means repeated calls overwrite one row instead of
            // adding several.
            if (drs.Length > 0)
                drNew = drs[0];
            else
                drNew = newRow(Daten.Tables[DATATABLENAME]);

            // Infos temporäre Aktion
            DataRow drNewStatus = getRowStatus();

            // drNewStatus was looked up before FKStatusAktuell changes below, so it is the action
            // row for the status being left; drActionStatus is the row whose FK_Status equals the
            // chosen action key.
            DataRow drActionStatus = null;
            if (Daten.Tables[STR_CertificateHolderStatusZuAction].Select("FK_Status = " + fkAction).Length > 0)
                drActionStatus = Daten.Tables[STR_CertificateHolderStatusZuAction].Select("FK_Status = " + fkAction)[0];
            drNew["FK_Objekt"] = FK_Objekt;
            if (fkAction != null)
            {
                drNew["FK_Status"] = fkAction;
                drNew["Status"] = StringFromColumn(drNewStatus, "Action");
                FKStatusValid = StringFromColumn(drActionStatus, "FK_StatusValid");
                // An empty FK_StatusValid means the action does not set validity; the old row's
                // value is then taken into the pending row.
                if (FKStatusValid == "") copy(drNew, drOld, "StatusValid");
                else drNew["StatusValid"] = StringFromColumn(drActionStatus, "StatusValid");
                // Written as surname, a space, then given name; the ticket user must implement
                // IUserLight or the cast throws.
                drNew["PersonUser"] = ((IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).Nachname + " " + ((IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).Vorname;
                drNew["CssPostFix"] = "Gray";
                // From here on getRowStatus returns the row for the new status.
                FKStatusAktuell = fkAction;
            }
            else drNew["FK_Status"] = FKStatusAktuell;
            //aktueller Workflow
            drNew["FK_Workflow"] = FK_Workflow;
            drNew["Del"] = false;
            drNew["RowStateID"] = -1;
            //übernehmen Werte aus alten Protokoll oder setzen
            if (FKStatusValid == "") copy(drNew, drOld, "FK_StatusValid");
            else drNew["FK_StatusValid"] = FKStatusValid;

            // Here and in the person and inspection copies below the old row's value is taken
            // into the pending row. When the old row is null, the pending row's column is cleared.
            if (anniversaryDate == DateTime.MinValue) copy(drNew, drOld, "AnniversaryDate");
            else drNew["AnniversaryDate"] = anniversaryDate; 

            // A passed issue date wins; otherwise an issue date already on the pending row is
            // reused for the expiry calculation below.
            if (issueDate != DateTime.MinValue)
            {
                drNew["IssueDate"] = issueDate;
            }
            else if(StringFromColumn(drNew, "IssueDate") != "")
                issueDate = (DateTime)drNew["IssueDate"];
            // Expiry is derived only when none is passed or stored and an issue date is known.
            // Example: Period 3 with the month code gives the issue date plus three months, with
            // the time part dropped. A period type matching none of the three codes leaves dt at
            // MinValue, so nothing is written.
            if (expiryDate != DateTime.MinValue) drNew["expiryDate"] = expiryDate; 
            else if (StringFromColumn(drNew, "expiryDate") == "" && expiryDate == DateTime.MinValue && issueDate != DateTime.MinValue)
            {
                DateTime dt = DateTime.MinValue;
                String fkPeriodType = StringFromColumn(drNewStatus,"FK_PeriodType");
                if (fkPeriodType != "" && StringFromColumn(drNewStatus, "Period") != "")
                {
                    int period = (int)drNewStatus["Period"];
                    if (fkPeriodType == "237") //tage
                        dt = issueDate.AddDays(period).Date;
                    else if (fkPeriodType == "238") //monate
                        dt = issueDate.AddMonths(period).Date;
                    else if (fkPeriodType == "239") //jahre
                        dt = issueDate.AddYears(period).Date;
                    if(dt != DateTime.MinValue)
                        drNew["expiryDate"] = dt;
                }
            }

            // A passed person wins; otherwise only an empty pending value is filled from the old
            // row, so a person set by an earlier call survives. Kontrollstelle follows the same
            // rule.
            if (fkPerson != null) drNew["FK_Person"] = fkPerson;
            else if (drNew["FK_Person"] == DBNull.Value) copy(drNew, drOld, "FK_Person");
            if (fkKontrollstelle != null) drNew["FK_Kontrollstelle"] = fkKontrollstelle;
            else if (drNew["FK_Kontrollstelle"] == DBNull.Value) copy(drNew, drOld, "FK_Kontrollstelle");

            // gründe nur mitsenden, wenn gäng entsprechend FK_Action
            DataTable dtGruende = Daten.Tables["WorkflowZuGrund"];
            // If every reason row has an FK_Action, the view shows only reasons for the chosen
            // action; if any reason lacks one, all reasons are shown.
            if (dtGruende != null)
            {
                if (dtGruende.Select("FK_Action is null").Length == 0)
                    dtGruende.DefaultView.RowFilter = "FK_Action = " + fkAction;
                else
                    dtGruende.DefaultView.RowFilter = "";
            }

        }

		/// <summary>
		/// Reads the action from the pending row and also makes it the current status, so a later
		/// getRowStatus works before setAction is called. It gives null when there is no pending
		/// row.
		/// </summary>
		public string getAction()
		{
			if (Daten.Tables[DATATABLENAME].Select("RowStateId = -1").Length > 0)
			{
				DataRow drTemp = Daten.Tables[DATATABLENAME].Select("RowStateId = -1")[0];
				FKAction = StringFromColumn(drTemp, "FK_Status");
			    fkStatusAktuell = FKAction; //for compability, if calling before setAction
				return FKAction;
			}
			else
				return null;
		}

		/// <summary>
		/// With no old row the column is set to DBNull, so an old value on the new row is cleared.
		/// </summary>
		public void copy(DataRow drNew, DataRow drOld, string column)
		{
			if (drOld != null)
				drNew[column] = drOld[column];
			else
				drNew[column] = DBNull.Value;
			
		}

		/// <summary>
		/// Gives the first action row of the current status, or null when no current status is set
		/// or no row matches.
		/// </summary>
		public DataRow getRowStatus()
		{
            if (FKStatusAktuell == null) return null;
            DataRow[] drs = Daten.Tables[STR_CertificateHolderStatusZuAction].Select("FK_Status = " + FKStatusAktuell);
			if (drs.Length > 0) return drs[0];
			else return null;
		}

        #region rollback
        /// <summary>
        /// AcceptChanges followed by SetModified marks the row Modified whatever its earlier state,
        /// because SetModified works only on unchanged rows. Update therefore sends it as an update
        /// in its own transaction; the method gives true or throws.
        /// </summary>
        public bool rollbackQDokument(DataRow dr)
        {
            //Rollback eines QDokumentes ausführen
            IDataAccessObject da = getDataAccessObject("RollbackQMHandbuchQDoc", true);

            dr.AcceptChanges();
            dr.SetModified();

            try
            {
                BeginnTran();
                da.Update(new DataRow[] { dr });
                CommitTran();
                return true;
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion

        #endregion

        #endregion

    }
}
