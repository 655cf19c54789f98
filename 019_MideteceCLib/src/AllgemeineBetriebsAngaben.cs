/*
 * Loads the general operating-details rows of one KonzertSammelAuftrag into DsDaten and saves them
 * back inside a transaction. For the web pages it also builds a lookup table, copied from the
 * metadata table hilAllgemeineBetriebsAngaben and kept in DsDaten, whose entries are flagged when
 * a matching detail row carries non-empty AngabenText. The old web loader flags with a CssPostFix
 * string and the newer one with a HasText bool. The metadata DataSet lives in a static field, so
 * every instance reads the same copy. That metadata must therefore hold the hil table before
 * either web loader runs.
 */
using Midetec.Core.Data;
using System;
using System.Data;

namespace Midetec.eCLib
{
	public class AllgemeineBetriebsAngaben : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
		public const string _AllgemeineBetriebsAngaben = "AllgemeineBetriebsAngaben";

		#region PropertysData

		/// <summary>
		/// Static backing field for _DsMeta, so assigning it from any instance replaces the
		/// metadata for all instances.
		/// </summary>
		private static DataSet _dsMeta = null;
		protected override DataSet _DsMeta
		{
			get
			{
				return _dsMeta;
			}
			set
			{
				_dsMeta = value;
			}
		}

		/// <summary>
		/// die definitive Tabelle
		/// </summary>
		public DataTable DtAllgemeineBetriebsAngaben
		{
			get
			{
				// Null until GetDaten has added the table, because the DataTableCollection name
				// indexer returns null for unknown names.
				return this.DsDaten.Tables[_AllgemeineBetriebsAngaben];
			}
		}

		/// <summary>
		/// Datatable die im datagrid an die anzeige gebunden wird.
		/// die codes werden in cbo noch gemapped
		/// </summary>
		public DataTable DtcmbAllgemeineBetriebsAngaben
		{
			get
			{
				// Exists only after GetDatenWebOld has built it; before that this returns null.
				return this.DsDaten.Tables["cmbAllgemeineBetriebsAngaben"];
			}
		}


        public DataTable DtListAllgemeineBetriebsAngaben
        {
            get
            {
                // Exists only after GetDatenWeb has built it; before that this returns null.
                return DsDaten.Tables["ListAllgemeineBetriebsAngaben"];
            }
        }

        #endregion

        #region Methoden

        public override void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
			// GetMetaDaten always starts from a new DataSet, so earlier metadata is dropped, then
			// adds the helper table for this name with deleted rows set to Hide.
			DataSet DsMasterMeta = this.DsMeta;

			//Meta AllgemeineBetriebsAngaben
			DsMasterMeta.Tables.Add(this.GetHilfsDaten(_AllgemeineBetriebsAngaben, eCDataLib.StDeletedRow.Hide));
		}

        /// <summary>
        /// Returns an unsorted table.
        /// </summary>
        /// <param name="fk_KonzertSammelAuftrag"></param>
        public DataTable GetDaten(Guid fk_KonzertSammelAuftrag)
        {
            // The order key is passed as the only query parameter, and the result is registered in
            // DsDaten under _AllgemeineBetriebsAngaben.
            DataTable dtNew = addDsTable(_AllgemeineBetriebsAngaben, new string[] { fk_KonzertSammelAuftrag.ToString() });

            // Defaults make rows added later belong to this order, start as not deleted and carry
            // empty text rather than DBNull.
            dtNew.Columns["FK_KonzertSammelAuftrag"].DefaultValue = fk_KonzertSammelAuftrag;
            dtNew.Columns["Del"].DefaultValue = false;
            dtNew.Columns["AngabenText"].DefaultValue = string.Empty;

            RegisterAutoSetPK(dtNew);
            return dtNew;
        }

        #region NotUsed
        /// <summary>
        /// The string[] form from the interface always throws, so callers must use the Guid
        /// overload.
        /// </summary>
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param) { throw new NotImplementedException("use Typed method"); }
        #endregion

        /// <summary>
        /// für WebKZA: [WebApp.B.2]
        /// </summary>
        /// <param name="fk_KonzertSammelAuftrag"></param>
        public void GetDatenWebOld(Guid fk_KonzertSammelAuftrag)
        {
            // The detail rows are reloaded on every call, while the lookup table below is built
            // only once per DsDaten.
            DataTable dtBetriebsangaben = GetDaten(fk_KonzertSammelAuftrag);

            // only add BA-Titels, if not already loaded had previously loaded.
            var dt = DsDaten.Tables["cmbAllgemeineBetriebsAngaben"];
            if (dt == null)
            {
                // Copy takes schema and rows, so adding the CssPostFix column and renaming leave
                // the shared metadata table untouched.
                dt = this.DsMetaDaten.Tables["hilAllgemeineBetriebsAngaben"].Copy();

                // Empty by default; updateCmbBetriebsangaben sets NotOKMessage on entries that
                // have text.
                var dcTitel = new DataColumn("CssPostFix", typeof(string));
                dcTitel.DefaultValue = string.Empty;
                dt.Columns.Add(dcTitel);

                dt.TableName = "cmbAllgemeineBetriebsAngaben";
                // AcceptChanges marks the copied rows Unchanged so they are not treated as pending
                // changes.
                dt.AcceptChanges();

                DsDaten.Tables.Add(dt);
            }

            updateCmbBetriebsangaben(dtBetriebsangaben, dt);
        }

        public void UpdateCmbBetriebsangaben()
        {
            // Needs both tables, so GetDaten and GetDatenWebOld must have run first; otherwise the
            // properties return null.
            updateCmbBetriebsangaben(DtAllgemeineBetriebsAngaben, DtcmbAllgemeineBetriebsAngaben);
        }

        private void updateCmbBetriebsangaben(DataTable dtBetriebsangaben, DataTable dtCMB)
        {
            // Select() gives a snapshot array of the current rows, so writing CssPostFix does not
            // disturb the loop.
            DataRow[] cmbRows = dtCMB.Select();

            for (int i = 0; i < cmbRows.Length; i++)
            {
                DataRow cmbRow = cmbRows[i];
                // The PK_ST value is formatted into the expression without quotes, and only the
                // first matching detail row is checked below.
                DataRow[] baRows = dtBetriebsangaben.Select(string.Format("FK_Anforderung = {0}", cmbRow["PK_ST"]));
                // IsNotNull guards the string cast against DBNull; an empty string counts like no
                // text, so text "x" gives NotOKMessage and "" gives an empty postfix.
                if (baRows.Length != 0 && IsNotNull(baRows[0]["AngabenText"]) && !string.IsNullOrEmpty((string)baRows[0]["AngabenText"]))
                {
                    cmbRow["CssPostFix"] = "NotOKMessage";
                }
                else
                {
                    cmbRow["CssPostFix"] = string.Empty;
                }
            }

            // The flags are display state only, so accepting them keeps the lookup table free of
            // pending changes.
            dtCMB.AcceptChanges();
        }

        /// <summary>
        /// Für WebKZA2 
        /// </summary>
        public void GetDatenWeb(Guid fk_KonzertSammelAuftrag)
        {
            // Same pattern as GetDatenWebOld, but for the list table with HasText and Selected
            // columns.
            DataTable dtBetriebsangaben = GetDaten(fk_KonzertSammelAuftrag);

            // only add BA-Titels, if not already loaded had previously loaded.
            var dtList = DsDaten.Tables["ListAllgemeineBetriebsAngaben"];
            if (dtList == null)
            {
                // Copied from the shared metadata so the two bool columns can be added without
                // changing it.
                dtList = this.DsMetaDaten.Tables["hilAllgemeineBetriebsAngaben"].Copy();
                dtList.TableName = "ListAllgemeineBetriebsAngaben";
                // Both columns default to false; only HasText is set by this class.
                dtList.AddColumn<bool>("HasText", false);
                dtList.AddColumn<bool>("Selected", false);
                dtList.AcceptChanges();

                // Built only when missing; later calls keep the existing list, including any
                // Selected values, and refresh only HasText.
                addDsTable(dtList);
            }

            updateListAngaben(dtBetriebsangaben, dtList);
        }

        /// <summary>
        /// Für WebKZA2
        /// </summary>
        private static void updateListAngaben(DataTable dtBetriebsangaben, DataTable dtList)
        {
            DataRow[] rows = dtList.Select();

            for (int i = 0; i < rows.Length; i++)
            {
                DataRow row = rows[i];
                // Null and empty text are filtered in the expression, so any matching row with
                // text sets HasText, not just the first; with PK_ST 5 the filter reads
                // FK_Anforderung = 5 and AngabenText is not null and AngabenText <> ''.
                DataRow[] baRows = dtBetriebsangaben.Select(string.Format("FK_Anforderung = {0} and AngabenText is not null and AngabenText <> ''", row["PK_ST"]));
                if (baRows.Length != 0)
                {
                    row["HasText"] = true;
                }
                else
                {
                    row["HasText"] = false;
                }
            }

            // HasText is display state, so it is accepted and never reported as a change.
            dtList.AcceptChanges();
        }

        public void Update()
        {

            // Only the main detail table is written; the cmb and List tables are never sent to the
            // data access object.
            IDataAccessLayerBase.IDataAccessObject iDAO = this.getDataAccessObject(_AllgemeineBetriebsAngaben, true);
            try
            {
                // On any failure the transaction is rolled back and the original exception is
                // rethrown unchanged.
                this.BeginnTran();
                iDAO.Update(this.DsDaten.Tables[_AllgemeineBetriebsAngaben]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        #endregion Methoden
    }
}
