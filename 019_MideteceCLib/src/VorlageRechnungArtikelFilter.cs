/*
 * Loads the article rows tied to one invoice template into the VorlageRechnungArtikelFilter table.
 * Changes to them are written back inside a transaction through the same ArtikelZuVorlageRechnung
 * access object.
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
	public class VorlageRechnungArtikelFilter : eCDataLib, IDataLib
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

		public DataTable DtVorlageRechnungArtikelFilter
		{
			get
			{
				return this.DsDaten.Tables["VorlageRechnungArtikelFilter"];
			}
		}

		public override void GetMetaDaten()
		{
			// The static metadata set is replaced by an empty one; this class loads no lookups.
			this.DsMeta = new DataSet();
			DataSet dMeta = this.DsMeta;
		}

		public void GetDaten(Guid pk_VorlageRechnung)
		{
			addDsTable("ArtikelZuVorlageRechnung", "VorlageRechnungArtikelFilter", true, pk_VorlageRechnung.ToString());
		}

		void IDataLib.GetDaten(string[] param)
		{
		}
		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("ArtikelZuVorlageRechnung", true);
			try
			{
				BeginnTran();
				// Only DsDaten.Tables[0] is saved; on error the transaction is rolled back and the
				// exception rethrown.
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
