/*
 * Loads a list of web service methods with their parameters into DsDaten, related through
 * PK_WSMethodes, and writes the method list back in a transaction. The meta DataSet stays empty.
 */
using System;
using System.Data;


namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSMethodsList.
	/// </summary>
	public class WSMethodList : eCDataLib,ValnoVio.eCInterfaces.IDataLib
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
		public WSMethodList()
		{
		}

		override public void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
			DataSet dsMeta = this.DsMeta;
			try
			{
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
				IDataAccessLayerBase.IDataAccessObject wsMethodesList = getDataAccessObject("WSMethodesList");
				IDataAccessLayerBase.IDataAccessObject wsParameterMethodesList = getDataAccessObject("WSParameterMethodesList");

				dsDaten.Tables.Add(wsMethodesList.GetDaten(param));
				dsDaten.Tables.Add(wsParameterMethodesList.GetDaten(param));

				// The relation adds a foreign key constraint, so adding it throws if a parameter
				// row names a PK_WSMethodes absent from the method list. Both loads receive the
				// same param.
				dsDaten.Relations.Add(new DataRelation("WSMethodesWSParameter", 
					dsDaten.Tables["WSMethodesList"].Columns["PK_WSMethodes"], 
					dsDaten.Tables["WSParameterMethodesList"].Columns["FK_WSMethodes"]));
				// Clearing and then merging replaces old rows while keeping DsDaten's schema.
				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex ) { throw ex; }
		}

		public void Update()
		{
			// The WSMethodesList table is written through the WSMethodes data access object; the
			// parameter table is not written.
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSMethodes", true);
			try 
			{
				this.BeginnTran();

				// Update
				dai.Update(DsDaten.Tables["WSMethodesList"]);

				this.CommitTran();
			} 
			catch ( Exception ex ) 
			{
				this.RollBackTran();
				throw ex;
			}
		}
	}
}
