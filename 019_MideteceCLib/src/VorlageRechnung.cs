/*
 * Builds the lookup tables for editing an invoice template, loads one template into DsDaten and
 * writes it back in a transaction. GetMetaDaten fills the static metadata set. RefreshMandantTable
 * then replaces its client-dependent lookups, so it must run after GetMetaDaten. The
 * eingangsrechnung flag picks the parameters that several of these lookups are queried with.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;
using System.ServiceModel;

namespace Midetec.eCLib
{
	/// <summary>
	/// Business-Klasse für eCertDataset VorlageRechnung.xsd
	/// Wird von den Dataset-Classen referenziert.
	/// </summary>
	public class VorlageRechnung : eCDataLib, IDataLib
	{
		/// <summary>
		/// The metadata set is static, so every instance of this class shares the one loaded by the
		/// last GetMetaDaten call; incoming invoices keep their own (VorlageEingangsRechnung).
		/// </summary>
		private static DataSet _dsMeta;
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
		/// Protected, so a derived class can set it; it selects the query parameters in
		/// GetZahlungskondis, GetDocumentVorlagen and GetNrKreis.
		/// </summary>
		protected bool eingangsrechnung = false;

		public DataTable DtVorlageRechnung
		{
			get
			{
				return this.DsDaten.Tables["VorlageRechnung"];
			}
		}

		public override void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
			DataSet dMeta = this.DsMeta;

			DataTable dtN = this.GetNrKreis();
			dMeta.Tables.Add(dtN);

			// Handling Rechnungs-NR
			DataTable dtC = dtN.Copy();
			// A DataTable can belong to only one DataSet, so the Gutschrift lookup is a copy of
			// the number ranges with its own table name and key column name.
			dtC.TableName = "hilNrKreisGutschrift";
			dtC.Columns["PK_NrKreis"].ColumnName = "PK_NrKreisGutschrift";
			dMeta.Tables.Add(dtC);

			dMeta.Tables.Add(this.GetSprache("Sprache"));

			DataTable dtSpHil = new DataTable();
			// The second language table is again a copy under its own name, because table names
			// inside one DataSet must be unique.
			dtSpHil = this.GetSprache("Sprache").Copy();
			dtSpHil.TableName = "hilVorlageSprache";
			dMeta.Tables.Add(dtSpHil);


			dMeta.Tables.Add(this.GetAlleMandanten("Mandant", false));
			dMeta.Tables.Add(this.GetHilfsDatenLeer("AnschriftArt", StDeletedRow.Show));
			dMeta.Tables.Add(this.GetHilfsDatenLeer("InvoiceDepartmentCode", StDeletedRow.Show));

			dMeta.Tables.Add(this.GetZahlungskondis());
			dMeta.Tables.Add(this.GetDocumentVorlagen());

			// This call passes 350 whatever eingangsrechnung holds; the loaded table then gets the
			// hil prefix, so a table named X becomes hilX.
			DataTable vorlage = this.GetReportDocumentVarianten(350);

			InsertRowForNothingSelected(vorlage);
			vorlage.TableName = "hil" + vorlage.TableName;
			dMeta.Tables.Add(vorlage);

			dMeta.Tables.Add(this.GetHilfsDatenLeer("RechnungsRundung", StDeletedRow.Show));
		}

		protected DataTable GetZahlungskondis()
		{
			DataTable dt = FillDatenTable("Zahlungskondition", null, eingangsrechnung.ToString());

			dt.TableName = "hilZahlungskondition";

			InsertRowForNothingSelected(dt);
			return dt;
		}

		protected DataTable GetDocumentVorlagen(int FK_Client = -1)
		{
			// With eingangsrechnung false and the default client, the query gets "350" and "-1";
			// with it true, it gets "3097253" and the client number.
			int ReportDocumentVarianteTypeNrBelagsklaerung = this.eingangsrechnung ? 3097253 : 350;

			DataTable dt = FillDatenTable("DocumentVorlagen", ReportDocumentVarianteTypeNrBelagsklaerung.ToString(), FK_Client.ToString());

			dt.TableName = "hilDocumentVorlagen";

			InsertRowForNothingSelected(dt);
			return dt;
		}

		protected DataTable GetNrKreis()
		{
			DataTable dt = GetAlleNrKreisArt(eingangsrechnung ? 3097226 : 3038867);
			
			dt.TableName = "hilNrKreis";
			return dt;
		}

		public void RefreshMandantTable(int fk_client)
		{
			// Clearing before Merge drops the rows of the previous client, since Merge only adds
			// or overwrites rows. If GetMetaDaten has not run, the indexer returns null and Clear
			// throws.
			DsMeta.Tables["hilMandant"].Clear();
			DsMeta.Merge(GetAlleMandanten("Mandant",fk_client));

			//DocVorlagen for current Mandant
			DataTable dt = GetDocumentVorlagen(fk_client);
			DsMeta.Tables[dt.TableName].Clear();
			DsMeta.Merge(dt);

			IDataAccessObject obj = this.getDataAccessObject("WaehrungCmb");
			DataTable dtVariabel = obj.GetDaten(fk_client.ToString());

			dtVariabel.TableName = "hilWaehrung";
			// The currency list lives in DsDaten, not DsMeta, and may not exist yet on the first
			// call.
			if (DsDaten.Tables.Contains("hilWaehrung"))
				DsDaten.Tables["hilWaehrung"].Clear();
			DsDaten.Merge(dtVariabel);
		}

		public void GetDaten(Guid pk_VorlageRechnung, string spracheN)
		{
			addDsTable("VorlageRechnung",pk_VorlageRechnung.ToString(),spracheN);
		}

		void IDataLib.GetDaten(string[] param)
		{
		}

		private DataTable GetNrKreisDaten()
		{
			IDataAccessLayerBase.IDataAccessObject obj = getDataAccessObject("Get_AlleNrKreis");
			obj.Sprache = Sprache;
			obj.User = User;

			DataTable dt = obj.GetDaten();

			dt.TableName = "hilNrKreis";
			return dt;
		}

		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("VorlageRechnung", true);
			try
			{
				BeginnTran();
				// Only DsDaten.Tables[0] is written, so the template table has to be the first
				// table in DsDaten.
				obj.Update(DsDaten.Tables[0]);
				CommitTran();

			}
			catch
			{
				RollBackTran();
				throw;
			}

		}
	}
}
