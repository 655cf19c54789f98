using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;
using System.ServiceModel;

namespace Midetec.eCLib
{
	/// <summary>
	/// Business-Klasse für eCertDataset WordDocument.xsd
	/// Wird von den Dataset-Classen referenziert.
	/// </summary>
	public class WordDocumentVorschau : eCDataLib,IDataLib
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
		public WordDocumentVorschau()
		{}
		#endregion

		///// <summary>
		///// ruft die  GetMetaDaten-Methode der Basisklasse auf und metadaten setzen
		///// </summary>
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet dWordIntegration = DsMeta;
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
			// The loaded table and the metadata are merged into DsDaten, so Tables[0] in Update
			// must be the preview table.
			DataSet dWordIntegration = new DataSet();
			try
			{
                IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("WordDocumentVorschau");
				obj.Sprache = Sprache;
				obj.User = User;

				// holen der angeforderten Daten
				dWordIntegration.Tables.Add(obj.GetDaten(param));

				// bundle der gelieferten Daten
				DsDaten.Clear();
				DsDaten.Merge(dWordIntegration);
				// Merging the metadata into DsDaten copies the lookup tables into the data set, so
				// they are part of it after every load.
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
				this.getDataAccessObject("WordDocumentVorschau", true);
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
