/*
 * Loads, edits and saves UmsatzdeklarationRabattStaffel rows and their linked article rows as two
 * tables of DsDaten. GetDaten loads the main table and then the article rows of its first row.
 * loadUmsatzDeklarationRabattStaffelArtikel adds or filters the article rows for one key. Update
 * saves both tables in one transaction, and addNewRow appends a main row that takes the defaults
 * set in GetDaten.
 */
using System;
using System.Data;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
	public class UmsatzdeklarationRabattStaffel : eCDataLib, IDataLib
	{
		#region Helper Consts
		public const string _UmsatzdeklarationRabattStaffel = "UmsatzdeklarationRabattStaffel";
		public const string _UmsatzdeklarationRabattStaffelArtikel = "UmsatzdeklarationRabattStaffelArtikel";
		#endregion Helper Consts

		/// <summary>
		/// Static, so every instance shares the metadata set through _DsMeta.
		/// </summary>
		private static DataSet _dsMeta;

		#region ctor
		public UmsatzdeklarationRabattStaffel()
		{
		}

		protected override DataSet _DsMeta { get => UmsatzdeklarationRabattStaffel._dsMeta; set => UmsatzdeklarationRabattStaffel._dsMeta = value; }


		/// <summary>
		/// Replaces the shared metadata with an empty DataSet for all instances.
		/// </summary>
		public override void GetMetaDaten()
		{
			DataSet ds = DsMeta = new DataSet();
		}
		#endregion ctor
		public DataTable DtUmsatzdeklarationRabattStaffel{get{ return this.DsDaten.Tables[_UmsatzdeklarationRabattStaffel];}}
		public DataTable DtUmsatzdeklarationRabattStaffelArtikel { get { return this.DsDaten.Tables[_UmsatzdeklarationRabattStaffelArtikel]; } }
		#region IDataLib-Implementierung
		/// <summary>
		/// The interface call does nothing; loading happens in the public GetDaten.
		/// </summary>
		void IDataLib.GetDaten(string[] param)
		{
		}
		#endregion IDataLib-Implementierung
		public void GetDaten()
		{

			DataTable dtCarrierDaten = addDsTable(
				_UmsatzdeklarationRabattStaffel
				);
			RegisterAutoSetPK(dtCarrierDaten);

			// These defaults apply to rows created afterwards, such as those from addNewRow.
			dtCarrierDaten.Columns["Bezeichnung"].DefaultValue = "---";
			dtCarrierDaten.Columns["VonWert"].DefaultValue = 0;
			dtCarrierDaten.Columns["BisWert"].DefaultValue = 0;
			dtCarrierDaten.Columns["AbzungProzent"].DefaultValue = 0;

			// With no rows, Guid.Empty is passed so the article table is still set up and
			// filtered.
			if (dtCarrierDaten.Rows.Count > 0) loadUmsatzDeklarationRabattStaffelArtikel( (Guid) dtCarrierDaten.Rows[0]["PK_UmsatzdeklarationRabattStaffel"]);
			else loadUmsatzDeklarationRabattStaffelArtikel(Guid.Empty);
		}
		public void loadUmsatzDeklarationRabattStaffelArtikel(Guid pk_UmsatzdeklarationRabattStaffel)
		{
			DataTable dt = DtUmsatzdeklarationRabattStaffelArtikel;
			// The Guid is placed in quotes inside a DataView filter expression that matches one
			// foreign key.
			string filter = $"FK_UmsatzdeklarationRabattStaffel= '{pk_UmsatzdeklarationRabattStaffel}'";
			// addDsTable is called only when the table is missing or holds no rows for this key.
			// Otherwise the rows already loaded are reused and only filtered.
			if (dt == null || dt.Select(filter).Length == 0)
				dt = addDsTable(_UmsatzdeklarationRabattStaffelArtikel, _UmsatzdeklarationRabattStaffelArtikel, true, true, pk_UmsatzdeklarationRabattStaffel.ToString());
			// The filter limits the default view to this key, while the table itself keeps the
			// rows of other keys.
			dt.DefaultView.RowFilter = filter;
		}
		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject daoUmsatzdeklarationRabattStaffel = getDataAccessObject(UmsatzdeklarationRabattStaffel._UmsatzdeklarationRabattStaffel, true);
			IDataAccessLayerBase.IDataAccessObject daoUmsatzdeklarationRabattStaffelArtikel = getDataAccessObject(UmsatzdeklarationRabattStaffel._UmsatzdeklarationRabattStaffelArtikel, true);
			try
			{
				// Both tables are saved in one transaction. On any error it is rolled back and the
				// original exception is rethrown.
				BeginnTran();
				daoUmsatzdeklarationRabattStaffel.Update(DtUmsatzdeklarationRabattStaffel);
				daoUmsatzdeklarationRabattStaffelArtikel.Update(DtUmsatzdeklarationRabattStaffelArtikel);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
		public void addNewRow()
		{
			DataTable dt = DtUmsatzdeklarationRabattStaffel;
			// DtUmsatzdeklarationRabattStaffel is null until GetDaten has added the table, so
			// GetDaten must run first.
			DataRow dr = dt.NewRow();
			dt.Rows.Add(dr);
		}
	}
}
