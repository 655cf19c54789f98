/*
 * Prepares CoopNichtAmtlich Leitfaden data for import or export. The constructor loads the shared
 * hil lookup tables into a static metadata set. GetDaten loads the data table, fetches the
 * Kriterienart lookup for param[0] into DsMetaDaten, then merges data and metadata into DsDaten.
 * Update saves only the CoopNichtAmtlichLeitfadenImportExport table inside a transaction and rolls
 * back on failure.
 */
using System;
using System.Data;
using System.Data.OleDb;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{

	public class CoopNichtAmtlichLeitfadenImportExport: eCDataLib, IDataLib
	{
		#region Local Objects

		#region Attributes

		#region Public Attributes

		/// <summary>
		/// Static, so every instance shares one metadata set, which each constructor call rebuilds.
		/// </summary>
		private static System.Data.DataSet _dsMeta = null;

		#endregion

		#endregion

		#region Properties
		protected override DataSet _DsMeta
		{
			get{return _dsMeta;}
			set{_dsMeta = value;}
		}
		#endregion
		#endregion
		#region Constructor

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public CoopNichtAmtlichLeitfadenImportExport() : base()
		{
			// Loads the lookup tables before any GetDaten call, since GetDaten merges them into
			// DsDaten.
			GetMetaDaten();
		}

		#endregion
		#region public Methods

		/// <summary>
		/// Metadaten auslesen
		/// </summary>
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet lDsMeta = DsMeta;

			try
			{
				// Stufe der Sanktionsstufe zum Leitfaden
				IDataAccessLayerBase.IDataAccessObject lDaoStapelH = this.getDataAccessObject("SanktionsStufeZuLeitfaden");
				lDaoStapelH.Sprache = Sprache;
				lDaoStapelH.User = User;
				DataTable dtSankstionAmt = lDaoStapelH.GetDaten( new string[]{LeerGuid});
				// The hil prefix keeps lookup table names apart from the data table, because names
				// must be unique within one DataSet.
				dtSankstionAmt.TableName = "hilSanktionsStufeZuLeitfaden";
				lDsMeta.Tables.Add(dtSankstionAmt);

				// Kontrollartenmodell (KZA, KZU, KZR) mit Kurznamen
				lDsMeta.Tables.Add(this.getDataAccessObject("KontrollArtenModell").GetDaten(new string[] {"0"}, "hilKontrollArtenModell"));
			
				// Kontrollartenprioritäten
				lDsMeta.Tables.Add(GetHilfsDaten("KonZertPrioritaeten", true, StDeletedRow.Show));

				// Sanktionsergebnisse
				IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("STKontrollErgebnis");
				DataTable dt = lDao.GetDaten(new string[] {""});
				dt.TableName = "hilSTKontrollErgebnis";
				lDsMeta.Tables.Add(dt);

				// Währungen
				IDataAccessLayerBase.IDataAccessObject lDaoWaehrung = this.getDataAccessObject("Waehrung");
				DataTable dtWaehrung = lDaoWaehrung.GetDaten(new string[] {"0","1"});
				dtWaehrung.TableName = "hilWaehrung";
				lDsMeta.Tables.Add(dtWaehrung);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Daten des Leitfaden-Imports laden
		/// </summary>
		/// <param name="param">0: Guid für die Kriterienarten</param>
		public void GetDaten( string[] param)
		{
			System.Data.DataSet lDs = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject lDaoSankt		= this.getDataAccessObject("CoopNichtAmtlichLeitfadenImportExport");
				lDaoSankt.SetPrimaryCol = false;
				// Turning SetPrimaryCol off first applies to this fetch only, since each data
				// access object here is a separate variable.
				lDs.Tables.Add(lDaoSankt.GetDaten( param ));
				// Reiter 4 holen Hilfsdaten
				IDataAccessLayerBase.IDataAccessObject lDaoKriterienart	= this.getDataAccessObject("Kriterienart");
				lDaoKriterienart.SetPrimaryCol = false;
				// Kriterienart is fetched here rather than with the other lookups because its
				// query depends on param[0]; an empty param array throws IndexOutOfRangeException.
				DataTable dtKriterien = lDaoKriterienart.GetDaten( new String[] {param[0]} );
				dtKriterien.TableName = "hilKriterienart";
				// Added to the shared metadata set; a hilKriterienart table loaded earlier
				// is replaced.
				if (DsMetaDaten.Tables.Contains("hilKriterienart"))
					DsMetaDaten.Tables.Remove("hilKriterienart");
				DsMetaDaten.Tables.Add(dtKriterien);

				this.DsDaten.Clear();
				this.DsDaten.Merge(lDs);
				// Because Clear removed earlier rows, DsDaten's hilKriterienart ends up with only
				// the rows for the current param[0].
				this.DsDaten.Merge(this.DsMetaDaten);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Methode zum Speichern
		/// </summary>
		public void Update()
		{
			try
			{
				IDataAccessLayerBase.IDataAccessObject lDaoSankt = this.getDataAccessObject("CoopNichtAmtlichLeitfadenImportExport", true);
				this.BeginnTran();

				// Selected by name, so the lookup tables merged into DsDaten are not written.
				lDaoSankt.Update(this.DsDaten.Tables["CoopNichtAmtlichLeitfadenImportExport"]);
				this.CommitTran();
			}
			catch (Exception e)
			{
				this.RollBackTran();
				throw e;
			}
		}
		#endregion
	}
}
