/*
 * Loads one web service method with its objects, relations, parameters, schema links, providers,
 * persons and rules into DsDaten, and writes those tables back in one transaction. GetMetaDaten
 * builds the hil-prefixed lookup tables that fields and grid dropdowns read, keeping them in a
 * static DataSet shared by all instances. GetDaten must run before AddPerson and Update, since
 * both read tables it fills. AddPerson changes DsDaten only in memory until Update is called.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSMethod.
	/// </summary>
	public class WSMethod : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
		private static DataSet _dsMeta;

		/// <summary>
		/// Meta Dataset
		/// </summary>
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public WSMethod()
		{
		}

		public override void GetMetaDaten()
		{
			this.DsMeta = new System.Data.DataSet();
			System.Data.DataSet dsMeta = this.DsMeta;
			try
			{
				// für Felder - Actions, Consumer
				IDataAccessLayerBase.IDataAccessObject wsaction = getDataAccessObject("WSAction");
				// Each lookup table is renamed to the hil-prefixed name under which DsMeta is read
				// before it is added.
				DataTable dtaction = wsaction.GetDaten();
				dtaction.TableName = "hilWSAction";
				dsMeta.Tables.Add(dtaction);
				IDataAccessLayerBase.IDataAccessObject wsConsumerImportExport = getDataAccessObject("WSConsumerImportExport");
				DataTable dtWSConsumerImportExport = wsConsumerImportExport.GetDaten();
				dtWSConsumerImportExport.TableName = "hilWSConsumerImportExport";
				dsMeta.Tables.Add(dtWSConsumerImportExport);

				//für Felder Schema - Request&Response
				IDataAccessLayerBase.IDataAccessObject wsschemaAll = this.getDataAccessObject("WSSchemaAll");
				// This object takes one argument, here the string form of true.
				DataTable dtRequest = wsschemaAll.GetDaten(new string[] {bool.TrueString});
				dtRequest.TableName = "hilWSSchemaAll";
				dsMeta.Tables.Add(dtRequest);

				// Hilfsdaten für WSschema für Dropdown in Grid WSMethodesToSchemaForParameterWSIntern
				IDataAccessLayerBase.IDataAccessObject wsSchemaForParameterAll = getDataAccessObject("WSSchemaForParameterAll");
				DataTable dtWSSchemaForParameterAll = wsSchemaForParameterAll.GetDaten();
				dtWSSchemaForParameterAll.TableName = "hilWSSchemaForParameterAll";
				dsMeta.Tables.Add(dtWSSchemaForParameterAll);

				// Hilfsdaten für DropDowns in Grid
				DsMeta.Tables.Add(GetHilfsDaten("CodeArt",true, eCDataLib.StDeletedRow.Show));
			}
			catch ( Exception ex ) { throw ex; }
		}

		/// <summary>
		/// Expects param[0] as the method key and param[1] for the provider lookup. A shorter array
		/// throws IndexOutOfRangeException before DsDaten is touched.
		/// </summary>
		public void GetDaten(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject wsMethodes = this.getDataAccessObject("WSMethodes");
				IDataAccessLayerBase.IDataAccessObject wsObjectsMethodes = this.getDataAccessObject("WSObjectsMethodes");
				IDataAccessLayerBase.IDataAccessObject wsRelationsMethodes = this.getDataAccessObject("WSRelationsMethodes");
				IDataAccessLayerBase.IDataAccessObject wsParameterMethodes = this.getDataAccessObject("WSParameterMethodes");
				IDataAccessLayerBase.IDataAccessObject wsParameterTypeMethodes = this.getDataAccessObject("WSParameterTypeMethodes");
				IDataAccessLayerBase.IDataAccessObject wsMethodesToSchemaWSIntern = this.getDataAccessObject("WSMethodesToSchemaWSIntern", true);
				IDataAccessLayerBase.IDataAccessObject wsMethodesToSchemaForParameterWSIntern = this.getDataAccessObject("WSMethodesToSchemaForParameterWSIntern", true);
				IDataAccessLayerBase.IDataAccessObject wsProviderZuWSMethodes = this.getDataAccessObject("WSProviderZuWSMethodes", true);
				IDataAccessLayerBase.IDataAccessObject wsPersonWSMethodes = this.getDataAccessObject("WSMethodesZuPerson", true);
				IDataAccessLayerBase.IDataAccessObject wsWSMethodesZuWSRule = this.getDataAccessObject("WSMethodesZuWSRule", true);

				dsDaten.Tables.Add(wsMethodes.GetDaten(new string[] {param[0]}));
				dsDaten.Tables.Add(wsObjectsMethodes.GetDaten(new string[] {param[0]}));
				dsDaten.Tables.Add(wsRelationsMethodes.GetDaten(new string[] {param[0]}));
				dsDaten.Tables.Add(wsParameterMethodes.GetDaten(new string[] {param[0]}));
				// Parameter types are loaded without arguments, so all of them come back
				// regardless of the method.
				dsDaten.Tables.Add(wsParameterTypeMethodes.GetDaten());
				dsDaten.Tables.Add(wsMethodesToSchemaWSIntern.GetDaten(new string[] {param[0]}));
				dsDaten.Tables.Add(wsMethodesToSchemaForParameterWSIntern.GetDaten(new string[] {param[0]}));
				// The provider lookup takes three arguments: null first, then the method key and
				// param[1].
				dsDaten.Tables.Add(wsProviderZuWSMethodes.GetDaten(new string[] {null, param[0], param[1]}));
				dsDaten.Tables.Add(wsPersonWSMethodes.GetDaten(new string[] {param[0]}));
				dsDaten.Tables.Add(wsWSMethodesZuWSRule.GetDaten(new string[] {param[0]}));

				// Clear empties every table in DsDaten but keeps their schema, so the merge
				// replaces old rows rather than mixing them with the new method's rows.
				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex ) { throw ex; }
		}

		/// <summary>
		/// All nine tables are written in this fixed order inside one transaction. An exception at
		/// any step rolls back the writes already made and rethrows. WSParameterTypeMethodes,
		/// although loaded by GetDaten, is not written.
		/// </summary>
		public void Update()
		{ 
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSMethodes", true);
			IDataAccessLayerBase.IDataAccessObject daiObjectsMethodesWSIntern = this.getDataAccessObject("WSObjectsMethodes", true);
			IDataAccessLayerBase.IDataAccessObject daiRelationsWSIntern = this.getDataAccessObject("WSRelationsMethodes", true);
			IDataAccessLayerBase.IDataAccessObject daiParameterMethodesWSIntern = this.getDataAccessObject("WSParameterMethodes", true);
			IDataAccessLayerBase.IDataAccessObject daiMethodesToSchemaWSIntern = this.getDataAccessObject("WSMethodesToSchemaWSIntern", true);
			IDataAccessLayerBase.IDataAccessObject daiMethodesToSchemaForParameterWSIntern = this.getDataAccessObject("WSMethodesToSchemaForParameterWSIntern", true);
			IDataAccessLayerBase.IDataAccessObject daiProviderZuWSMethodes = this.getDataAccessObject("WSProviderZuWSMethodes", true);
			IDataAccessLayerBase.IDataAccessObject daiWSMethodesZuPerson = this.getDataAccessObject("WSMethodesZuPerson", true);
			IDataAccessLayerBase.IDataAccessObject daiWSMethodesZuWSRule = this.getDataAccessObject("WSMethodesZuWSRule", true);

			try 
			{
				this.BeginnTran();

				// Update
				dai.Update(DsDaten.Tables["WSMethodes"]);
				// Update
				daiObjectsMethodesWSIntern.Update(DsDaten.Tables["WSObjectsMethodes"]);
				daiRelationsWSIntern.Update(DsDaten.Tables["WSRelationsMethodes"]);
				daiParameterMethodesWSIntern.Update(DsDaten.Tables["WSParameterMethodes"]);
				daiMethodesToSchemaWSIntern.Update(DsDaten.Tables["WSMethodesToSchemaWSIntern"]);
				daiMethodesToSchemaForParameterWSIntern.Update(DsDaten.Tables["WSMethodesToSchemaForParameterWSIntern"]);
				daiProviderZuWSMethodes.Update(DsDaten.Tables["WSProviderZuWSMethodes"]);
				daiWSMethodesZuPerson.Update(DsDaten.Tables["WSMethodesZuPerson"]);
				daiWSMethodesZuWSRule.Update(DsDaten.Tables["WSMethodesZuWSRule"]);

				this.CommitTran();
			} 
			catch ( Exception ex ) 
			{
				this.RollBackTran();
				throw ex;
			}
		}
		public void AddPerson(Guid PK_Person, string name)
		{
			// Only current rows are searched, so a person whose row was deleted in memory can be
			// added again as a new row. If the person is already linked, nothing happens.
			if ( DsDaten.Tables["WSMethodesZuPerson"].Select("FK_Person = '" + PK_Person.ToString() + "'",
				"", DataViewRowState.CurrentRows).Length == 0 )
			{
				DataRow drNew = DsDaten.Tables["WSMethodesZuPerson"].NewRow();
				drNew["PK_PersonZuWSMethodes"] = System.Guid.NewGuid();
				// The link points to the first WSMethodes row, so GetDaten must have loaded a
				// method or this line throws.
				drNew["FK_WSMethodes"] = DsDaten.Tables["WSMethodes"].Rows[0]["PK_WSMethodes"];
				drNew["FK_Person"] = PK_Person;
				drNew["Name"] = name;
				DsDaten.Tables["WSMethodesZuPerson"].Rows.Add(drNew);
			}
		}
	}
}
