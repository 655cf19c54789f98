using System;

using Midetec.eCLib;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;


namespace ValnoVio.eCLib
{
	public class CFHStakeholderNotification:eCDataLib, IDataLib
	{
		public static String DATATABLENAME ="CFHStakeholderNotification"; 
		
	#region ctor
		public CFHStakeholderNotification():base()
		{
		}

		public CFHStakeholderNotification(DataSet daten):this()
		{
			Daten = daten;
		}
	#endregion

	#region IDataLib members
	
		public override void GetMetaDaten()
		{
			DataSet myMeta = new DataSet();
			DsMeta = myMeta;
		}

		public void GetDaten(String [] param)
		{
			this.FillDaten(DATATABLENAME, param, default(BusinessLayerBase.BusinessBaseObject.SearchMethod));

				// A single row flagged IsNew is marked as added so that Update inserts it instead
				// of updating.
				if ((Daten.Tables[DATATABLENAME].Rows.Count == 1)&& true.Equals(Daten.Tables[DATATABLENAME].Rows[0]["IsNew"]))
					Daten.Tables[DATATABLENAME].Rows[0].SetAdded();

				// merge with metadata
				// (wird nur benötigt, wenn die Datenbankabfrage nicht existiert,
				// da bei einer Datenbankabfrage der Server die Metadaten mitliefert)
				this.DsDaten.Merge( this.DsMetaDaten );
		}
		public void getDatenSuche(String  groupId)
		{
			this.FillDaten(DATATABLENAME, new string[] { groupId }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Search);

			// merge with metadata
			// (wird nur benötigt, wenn die Datenbankabfrage nicht existiert,
			// da bei einer Datenbankabfrage der Server die Metadaten mitliefert)
			this.DsDaten.Merge( this.DsMetaDaten );
		}
	
		public void Update()
		{
			IDataAccessObject aDataAccessObject = getDataAccessObject(DATATABLENAME, true);
			// The update runs inside a transaction; any failure rolls back and the original
			// exception is rethrown unchanged.
			this.BeginnTran();
			try
			{
				aDataAccessObject.Update( Daten.Tables[DATATABLENAME]);
				this.CommitTran();
			}
			catch
			{
				this.RollBackTran();
				throw;
			}
		}

	#endregion

	}
}
