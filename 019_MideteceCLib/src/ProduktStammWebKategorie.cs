/*
 * Edits the web categories of a product master record. GetMetaDaten builds three empty lookup
 * tables. GetDaten replaces the rows in DsDaten with the "ProduktStammWebKategorie" result and
 * then merges DsMetaDaten in. Update saves only that one category table, inside a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Web.Configuration;
using System.Web;

namespace Midetec.eCLib
{
	public class ProduktStammWebKategorie : eCDataLib, IDataLib
	{
		#region Eigenschaften

		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		#endregion
		#region Konstruktor

		public ProduktStammWebKategorie()
			: base()
		{
		}
		#endregion
		#region IDataLib Members

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
				ds.Tables.Add(GetHilfsDatenLeer("WZ_ProduktStammKategorie", eCDataLib.StDeletedRow.Show));
				ds.Tables.Add(GetHilfsDatenLeer("AgrovetWebKategorie", eCDataLib.StDeletedRow.Show));
				ds.Tables.Add(GetHilfsDatenLeer("WelvoViaWebKategorie", eCDataLib.StDeletedRow.Show));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();	
			try
			{
				IDataAccessObject doHilfsDaten = getDataAccessObject("ProduktStammWebKategorie");
				ds.Tables.Add(doHilfsDaten.GetDaten(param));
				DsDaten.Clear();
				DsDaten.Merge(ds);
				// This merge runs after the Clear, so the lookup rows end up in DsDaten beside the
				// data instead of being emptied by it.
				DsDaten.Merge(DsMetaDaten);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Update()
		{
			try
			{
				// This call sits inside the try block, so a failure here also reaches
				// RollBackTran, even though no transaction has been started yet.
				IDataAccessObject doProduktStammWebKategorie = getDataAccessObject("ProduktStammWebKategorie", true);
				BeginnTran();
				doProduktStammWebKategorie.Update(DsDaten.Tables["ProduktStammWebKategorie"]);
				CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}

		#endregion

		#region Konstanten
		#endregion
		#region Interne Variable
		#endregion
		#region Konstruktor
		#endregion
		#region  Interne Methoden
		#endregion
	}
}
