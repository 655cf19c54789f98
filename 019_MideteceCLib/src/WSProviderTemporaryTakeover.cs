/*
 * Loads provider takeover logins and their import procedures into DsDaten, linked by Token, and
 * loads processing procedures and a related method on separate calls. The login table is written
 * back in a transaction. GetMetaDaten prepares status, method and consumer lookups; the status and
 * consumer lists each start with a placeholder row built from the fields set in the constructor.
 * Each loader clears only its own tables before merging, so tables from the other loaders stay in
 * DsDaten.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSProviderTemporaryTakeover.
	/// </summary>
	public class WSProviderTemporaryTakeover : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
		private static DataSet _dsMeta;
		/// <summary>
		/// Placeholder text, key and number used for the leading empty-choice rows of the lookup
		/// tables.
		/// </summary>
		private string leerString;
		private string leerGuid;
		private int leerInt;
		/// <summary>
		/// Meta Dataset
		/// </summary>
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		public WSProviderTemporaryTakeover()
		{
			leerString = "---";
			leerGuid = Guid.Empty.ToString();
			leerInt = 0;
		}

		public override void GetMetaDaten()
		{
			this.DsMeta=new DataSet();
			DataSet dsMeta= this.DsMeta;
			try
			{
				dsMeta.Tables.Add(this.GetHilfsDaten("WSProcessingStatus",eCDataLib.StDeletedRow.Show));
				DataRow newRow = dsMeta.Tables["hilWSProcessingStatus"].NewRow();
				// The placeholder has PK_ST 0 and the text ---, and goes to index 0 so it leads
				// the list.
				newRow["PK_ST"] = leerInt;
				newRow["Bezeichnung"] = leerString;
				dsMeta.Tables["hilWSProcessingStatus"].Rows.InsertAt(newRow,0);

				IDataAccessLayerBase.IDataAccessObject dao;

				dao = this.getDataAccessObject("WSMethodesList");
				// The method list takes the single argument Sel, and its table is renamed with the
				// hil prefix.
				DataTable dtTmp = dao.GetDaten(new string[] { "Sel"});
				dtTmp.TableName = "hil" + dtTmp.TableName;
				dsMeta.Tables.Add(dtTmp);

				// Implementierung für Variabilitätsliste 20131217
				dao = this.getDataAccessObject("WSConsumerSchema");
				DataTable dtTmpConsumerliste = dao.GetDaten();
				DataRow newConsumerRow = dtTmpConsumerliste.NewRow();
				newConsumerRow["Consumeridentifier"] = leerString;
				// The consumer placeholder stores the empty Guid's string form in PK_WSConsumer
				// and --- as its identifier, inserted at index 0.
				newConsumerRow["PK_WSConsumer"] = leerGuid;
				dtTmpConsumerliste.Rows.InsertAt(newConsumerRow,0);
				dtTmpConsumerliste.TableName = "hil"+ dtTmpConsumerliste.TableName;
				dsMeta.Tables.Add(dtTmpConsumerliste);
			}
			catch ( Exception ex )
			{ 
				throw ex;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSProviderTemporaryTakeoverLogin");
				IDataAccessLayerBase.IDataAccessObject dai2 = this.getDataAccessObject("WSProviderTemporaryTakeoverImportProcedures");
				dsDaten.Tables.Add(dai.GetDaten(param));
				dsDaten.Tables.Add(dai2.GetDaten(param));
				// The relation, which adds a foreign key constraint on Token, is only created when
				// logins exist. With logins present, any import row whose Token matches no login
				// makes this throw.
				if (dsDaten.Tables["WSProviderTemporaryTakeoverLogin"].Rows.Count>0)
				{
					dsDaten.Relations.Add(new DataRelation("WSProviderTemporaryTakeover",
						dsDaten.Tables["WSProviderTemporaryTakeoverLogin"].Columns["Token"],
						dsDaten.Tables["WSProviderTemporaryTakeoverImportProcedures"].Columns["Token"]));
				}
				// The import table is cleared before the login table, so no child rows remain
				// under login rows when those are cleared.
				if (this.DsDaten.Tables.Contains("WSProviderTemporaryTakeoverImportProcedures")) this.DsDaten.Tables["WSProviderTemporaryTakeoverImportProcedures"].Clear();
				if (this.DsDaten.Tables.Contains("WSProviderTemporaryTakeoverLogin")) this.DsDaten.Tables["WSProviderTemporaryTakeoverLogin"].Clear();
				this.DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		public void GetProcessingMethodesDaten(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSProviderTemporaryProcessingProcedures");
				dsDaten.Tables.Add(dai.GetDaten(param));
				// Only this table is cleared before the merge, leaving the login and import tables
				// as they were.
				if (this.DsDaten.Tables.Contains("WSProviderTemporaryProcessingProcedures")) this.DsDaten.Tables["WSProviderTemporaryProcessingProcedures"].Clear();
				this.DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		public void GetMethod(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSRelatedMethod");
				dsDaten.Tables.Add(dai.GetDaten(param));
				if (this.DsDaten.Tables.Contains("WSRelatedMethod")) this.DsDaten.Tables["WSRelatedMethod"].Clear();
				this.DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		public void Update()
		{ 
			// Only the login table is written, through the WSProviderTemporaryTakeover object;
			// import and processing tables are not written.
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSProviderTemporaryTakeover", true);
			try 
			{
				this.BeginnTran();
				// Update
				dai.Update(DsDaten.Tables["WSProviderTemporaryTakeoverLogin"]);
				this.CommitTran();
			} catch ( Exception ex ) {
				this.RollBackTran();
				throw ex;
			}
		}
	}
}
