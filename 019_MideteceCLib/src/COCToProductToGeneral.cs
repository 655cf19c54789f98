/*
 * Loads and saves general values for one COC product, in a class visible only inside its assembly.
 * GetMetaDaten collects units, the COCDefinition table and a season table. GetDaten loads the rows
 * and sets column defaults, and Update writes them in a transaction. GetAlleSaisonen builds the
 * season list from two settings and falls back to a three-year window.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCDal;
using DataAccessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusatzklasse für die Allgemeinen Produktwerte
	/// </summary>
	class COCToProductToGeneral : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{ 
			get
			{ return _dsMeta; }
			set
			{ _dsMeta = value; }
		}

		public DataSet DsHistory = new DataSet();

		public COCToProductToGeneral()
		{
		}

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
				ds.Tables.Add(new Get_AlleEinheit().GetDaten(new string[] { "" }));
				ds.Tables.Add(GetHilfsDatenLeer("COCDefinition", StDeletedRow.Show));
				ds.Tables.Add( GetAlleSaisonen("FSC") );
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public void GetDaten(string fk_COCToProduct)
		{
			GetDaten( new string[] { fk_COCToProduct });
		}
		
		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();
			try
			{
				IDataAccessObject dao;
				dao = getDataAccessObject("COCToProductToGeneral");
				ds.Tables.Add( dao.GetDaten(param) );
				DsDaten.Clear();
				DsDaten.Merge(ds);
				// param[0] is also the FK_COCToProduct default, so it must parse as a Guid.
				SetDefaultValues(param[0]);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public void Update()
		{
			try
			{
				IDataAccessObject dao = getDataAccessObject("COCToProductToGeneral", true);
				
				BeginnTran();
				dao.Update(DsDaten.Tables["COCToProductToGeneral"]);
				CommitTran();
			}
			catch(Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}

		public void SetDefaultValues(string fk_product)
		{
			DsDaten.Tables["COCToProductToGeneral"].Columns["FK_COCToProduct"].DefaultValue = new Guid(fk_product);
			DsDaten.Tables["COCToProductToGeneral"].Columns["FK_Definition"].DefaultValue = 0;
			// Both timestamps take the time of this call, so every row added afterwards shares it.
			DsDaten.Tables["COCToProductToGeneral"].Columns["TimeStampAnl"].DefaultValue = System.DateTime.Now;
			DsDaten.Tables["COCToProductToGeneral"].Columns["TimeStamp"].DefaultValue = System.DateTime.Now;
			DsDaten.Tables["COCToProductToGeneral"].Columns["FK_UserAnl"].DefaultValue = new System.Guid(Midetec.eCLib.User.PK_Person);
			DsDaten.Tables["COCToProductToGeneral"].Columns["FK_User"].DefaultValue = new System.Guid(Midetec.eCLib.User.PK_Person);
		}

		protected DataTable GetAlleSaisonen(string typ)
		{
			//typ egal, noch nicht vergeben, evtl. sind Einstellungen vorhanden 
			int saisonStart=(DateTime.Now.Year-1);
			// The default window is the previous, current and next year; a current year N gives
			// the seasons N-1 to N+1.
			int saisonEnd=saisonStart+2;
			try
			{
				// Convert.ToInt16 throws on non-numeric or out-of-range text, and the catch then
				// resets both bounds to the default window.
				saisonStart = System.Convert.ToInt16(LoadEinstellung("FSC-SaisonStart"));
				saisonEnd = System.Convert.ToInt16(LoadEinstellung("FSC-SaisonEnde"));
			}
			catch
			{
				saisonStart=(DateTime.Now.Year-1);
				saisonEnd=saisonStart+2;
			}
			// A setting that converts to 0 counts as unset and only that bound is replaced, so
			// start 5 with end 0 gives end 7.
			if(saisonStart.Equals(0)) saisonStart=(DateTime.Now.Year-1);
			if(saisonEnd.Equals(0)) saisonEnd=saisonStart+2;

			//liste aller Saisonen

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(new System.IO.StringWriter(sb));
			w.WriteStartElement("root");

			// One hilSaison element is written per year with both bounds included: start 5 and end
			// 7 write three elements.
			for(int saison=saisonStart; saison<=saisonEnd; saison++)
			{
				w.WriteStartElement("hilSaison");
				w.WriteElementString("name", saison.ToString());
				w.WriteElementString("value", saison.ToString());
				w.WriteEndElement();
			}
            w.WriteEndElement();
			w.Close();
			DataSet ls = new DataSet();
			ls.ReadXml(new System.IO.StringReader(sb.ToString()));
			// The copy detaches the table from the temporary DataSet; a DataTable can belong to
			// only one DataSet, so adding the original to DsMeta would throw.
			return ls.Tables[0].Copy();
		}
	}
}
