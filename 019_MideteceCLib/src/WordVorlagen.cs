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
	public class WordVorlagen : eCDataLib,IDataLib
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
		public WordVorlagen()
		{}
		#endregion

		/// <summary>
		/// ruft die  GetMetaDaten-Methode der Basisklasse auf und metadaten setzen
		/// </summary>
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			// The WordVorlagen lookup list is loaded with deleted rows shown.
			DataSet dWordIntegration = DsMeta;
			try
			{
				dWordIntegration.Tables.Add(this.GetHilfsDaten("WordVorlagen", StDeletedRow.Show));                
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
			DataSet dWordIntegration = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("WordVorlagen");
				obj.Sprache = Sprache;
				obj.User = User;

                // The employee list gets the same param array as the template query.
                IDataAccessLayerBase.IDataAccessObject objperson = this.getDataAccessObject("MitarbeiterKurz");

				// holen der angeforderten Daten
				dWordIntegration.Tables.Add(obj.GetDaten(param));

                DataTable dtperson = objperson.GetDaten(param);
        
                // A placeholder row with an empty Guid and "---" texts is put first so a list can
                // show no employee selected.
                DataRow drNew = dtperson.NewRow();

                drNew["PK_Person"] = Guid.Empty;
                drNew["Bezeichnung"] = "---";
                drNew["MitarbeiterNummer"] = "---";
                drNew["Kurzzeichen"] = "---";

                // InsertAt 0 puts the placeholder at the top of the list.
                dtperson.Rows.InsertAt(drNew,0);

                dWordIntegration.Tables.Add(dtperson);

				// bundle der gelieferten Daten
				DsDaten.Clear();
				DsDaten.Merge(dWordIntegration);
				// The metadata is merged last so the template table stays at index 0 for Update.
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
                this.getDataAccessObject("WordVorlagen", true);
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
