/*
 * Searches invoice templates by text, optional document date, client and incoming-invoice flag. It
 * lets the user edit two text columns of the hits and saves those edits inside a transaction.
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
	public class VorlageRechnungsSuche : eCDataLib, IDataLib
	{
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

		public DataTable DtVorlageRechnungsSuche
		{
			get
			{
				return this.DsDaten.Tables["VorlageRechnungsSuche"];
			}
		}

		public override void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
			DataSet dMeta = this.DsMeta;
		}

		public void GetDaten(string filterText, DateTime? belegDatum, int fk_Mandant, bool eingangsrechnung)
		{
            // Each filter is passed as text: a missing date becomes null, a given one becomes its
            // short date in the current culture, and the flag becomes "True" or "False".
            DataTable dtR = addDsTable("VorlageRechnungsSuche",filterText, belegDatum.HasValue ? belegDatum.Value.ToShortDateString() : null, fk_Mandant.ToString(), eingangsrechnung.ToString());
            // Only ReText1 and ReText2 are made writable, so these are the edits Update can carry
            // back.
            dtR.Columns["ReText1"].ReadOnly = false;
            dtR.Columns["ReText2"].ReadOnly = false;
		}

		void IDataLib.GetDaten(string[] param)
		{
		}

		/// <summary>
		/// An error is rolled back and then rethrown, so the caller learns that the save
		/// failed.
		/// </summary>
		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("VorlageRechnungsSuche", true);
			try
			{
				BeginnTran();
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
