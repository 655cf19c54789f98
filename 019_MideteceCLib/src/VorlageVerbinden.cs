using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;
using System.ServiceModel;

namespace Midetec.eCLib
{
	/// <summary>
	/// Business-Klasse für eCertDataset VorlageVerbinden.xsd
	/// Wird von den Dataset-Classen referenziert.
	/// </summary>
	public class VorlageVerbinden : eCDataLib , IDataLib
	{
		#region DSMETA
			// Metadaten, die für die Laufzeit benötigt werden
			private static DataSet _dsMeta;
			/// <summary>
			/// Static, so the metadata is shared by all instances.
			/// </summary>
			protected override DataSet _DsMeta
			{
				get { return _dsMeta; }
				set { _dsMeta = value; }
			}
		#endregion


		#region CTOR
		public VorlageVerbinden()
		{}
		#endregion

		///// <summary>
		///// ruft die  GetMetaDaten-Methode der Basisklasse auf und metadaten setzen
		///// </summary>
		public override void GetMetaDaten()
		{
			
			DsMeta = new DataSet();
			DataSet dBackup = DsMeta;
			try
			{
				
			}
			catch (Exception x)
			{
				throw x;
			}
            
		}

		/// <summary>
		/// GetDaten anhand der mitgegebenen Indexe holen
		/// </summary>
		/// <param name="param">Indexes</param>
		public void GetDaten(string[] param)
		{
			// Here DsMeta is replaced by a new set used as a buffer, so any metadata loaded
			// earlier is discarded on every call.
			DsMeta = new DataSet();
			DataSet dBackup = DsMeta;
			try
			{
                IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("VorlageVerbinden");
				obj.Sprache = Sprache;
				obj.User = User;

                // Both objects get the same param array, so it must fit the template query and the
                // employee info query.
                IDataAccessObject objetRef = getDataAccessObject("MitarbeiterInfo");

                dBackup.Tables.Add(obj.GetDaten(param));

                dBackup.Tables.Add(objetRef.GetDaten(param));

				// Daten holen
				DsDaten.Clear();
				// Clearing before the merge keeps no rows from the previous call; the schema of
				// earlier tables stays.
				DsDaten.Merge(dBackup);
			}
			catch (Exception x)
			{
				throw x;
			}
		}

		/// <summary>
		/// Änderungen in die DB schreiben
		/// </summary>
		public void Update()
		{
			try
			{
				BeginnTran();
				CommitTran();
			}
			catch (Exception x)
			{
				RollBackTran();
				throw x;
			}
		}



	}
}
