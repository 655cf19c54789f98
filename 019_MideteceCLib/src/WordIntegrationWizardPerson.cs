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
	public class WordIntegrationWizardPerson : eCDataLib,IDataLib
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
		public WordIntegrationWizardPerson()
		{}
		#endregion

		/// <summary>
		/// ruft die  GetMetaDaten-Methode der Basisklasse auf und metadaten setzen
		/// </summary>
		public override void GetMetaDaten()
		{
			// No lookup tables are loaded; the metadata is only reset.
			DsMeta = new DataSet();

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
			DataSet dPerson = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject obj =
                    this.getDataAccessObject("WordIntegrationWizardPerson");

				dPerson.Tables.Add(obj.GetDaten(param));

				// bundle der gelieferten Daten
				DsDaten.Clear();
				DsDaten.Merge(dPerson);
				// The metadata merged in after the person table keeps the person table at index 0
				// for Update.
				DsDaten.Merge(DsMetaDaten);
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
			IDataAccessLayerBase.IDataAccessObject obj =
                this.getDataAccessObject("WordIntegrationWizardPerson", true);
			try
			{
				BeginnTran();
                obj.Update(DsDaten.Tables[0]);
				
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
