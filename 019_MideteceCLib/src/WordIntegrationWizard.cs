using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;
using System.ServiceModel;

namespace Midetec.eCLib
{
	/// <summary>
	/// Business-Klasse für eCertDataset WordIntegration.xsd
	/// Wird von den Dataset-Classen referenziert.
	/// </summary>
	public class WordIntegrationWizard : eCDataLib,IDataLib
	{
		#region DSMETA
			// Metadaten, die für die Laufzeit benötigt werden
			private static DataSet _dsMeta;
			/// <summary>
			/// Static, so all instances share the same metadata.
			/// </summary>
			protected override DataSet _DsMeta
			{
				get { return _dsMeta; }
				set { _dsMeta = value; }
			}
		#endregion


		#region CTOR
		public WordIntegrationWizard()
		{}
		#endregion

		///// <summary>
		///// ruft die  GetMetaDaten-Methode der Basisklasse auf und metadaten setzen
		///// </summary>
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();

			DataSet dMeta = DsMeta;
			try
            {
                // Hier wird der im DataSet.DesignTable codierte Wert im Projekt-Resourcefile gesucht und entsprechend eingesetzt
                base.LocObjectStore.AddClone("WordIntegrationWizard", "Parametrisieren");

                // Group list for key "0"; the three false flags are passed as they stand to
                // GetGruppen.
                dMeta.Tables.Add(GetGruppen("0", "Gruppe", false, false, false));
                dMeta.Tables.Add(GetHilfsDaten("KorrespondenzKategorie", true, StDeletedRow.Show));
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
			DataSet d = new DataSet();
			try
			{
				// Only a running number is loaded; DsDaten is cleared and holds this one table
				// afterwards.
				IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("Get_LfdNr");

				d.Tables.Add(obj.GetDaten(param));

				// bundle der gelieferten Daten
				DsDaten.Clear();
				DsDaten.Merge(d);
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
