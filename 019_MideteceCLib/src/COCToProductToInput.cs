/*
 * Loads and saves the input rows of one COC product. GetMetaDaten adds only the COCDefinition
 * table. GetDaten loads rows from the COCToProductToInput data access object and sets column
 * defaults for new rows, and Update writes them inside a transaction. GetAlleSaisonen builds a
 * season table from settings.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using System.IO;
using System.Xml;
using System.Text;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusatzklasse für die Inputs des Produkts
	/// </summary>
	public class COCToProductToInput : eCDataLib, IDataLib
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

		public COCToProductToInput()
		{
			
		}
		
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
				ds.Tables.Add(GetHilfsDatenLeer("COCDefinition", StDeletedRow.Show));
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
				dao = getDataAccessObject("COCToProductToInput");
				ds.Tables.Add( dao.GetDaten(param) );
				DsDaten.Clear();
				DsDaten.Merge(ds);
				DsDaten.Merge(DsMetaDaten);
				// param[0] must be a Guid string, since it becomes the FK_COCToProduct default.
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
				IDataAccessObject dao = getDataAccessObject("COCToProductToInput", true);
				
				BeginnTran();
				dao.Update(DsDaten.Tables["COCToProductToInput"]);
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
			DsDaten.Tables["COCToProductToInput"].Columns["FK_COCToProduct"].DefaultValue = new Guid(fk_product);
			DsDaten.Tables["COCToProductToInput"].Columns["FK_Definition"].DefaultValue = 0;
			DsDaten.Tables["COCToProductToInput"].Columns["TimeStampAnl"].DefaultValue = System.DateTime.Now;
			DsDaten.Tables["COCToProductToInput"].Columns["TimeStamp"].DefaultValue = System.DateTime.Now;
			// New rows default to the season of the year at load time, with Menge at 0.
			DsDaten.Tables["COCToProductToInput"].Columns["Saison"].DefaultValue = System.DateTime.Now.Year;
			DsDaten.Tables["COCToProductToInput"].Columns["FK_UserAnl"].DefaultValue = new System.Guid(Midetec.eCLib.User.PK_Person);
			DsDaten.Tables["COCToProductToInput"].Columns["FK_User"].DefaultValue = new System.Guid(Midetec.eCLib.User.PK_Person);
			DsDaten.Tables["COCToProductToInput"].Columns["Menge"].DefaultValue = 0;
		}
		
		protected DataTable GetAlleSaisonen(string typ)
		{
			//typ egal, noch nicht vergeben, evtl. sind Einstellungen vorhanden 
			int saisonStart=(DateTime.Now.Year-1);
			// Without settings, the seasons run from the previous year through the next year.
			int saisonEnd=saisonStart+2;
			try
			{
				// If either setting fails to convert, the catch restores both defaults, even when
				// the start had already been read.
				saisonStart = System.Convert.ToInt16(LoadEinstellung("FSC-SaisonStart"));
				saisonEnd = System.Convert.ToInt16(LoadEinstellung("FSC-SaisonEnde"));
			}
			catch
			{
				saisonStart=(DateTime.Now.Year-1);
				saisonEnd=saisonStart+2;
			}
			// Zero counts as unset, so end 0 with start 5 becomes 7.
			if(saisonStart.Equals(0)) saisonStart=(DateTime.Now.Year-1);
			if(saisonEnd.Equals(0)) saisonEnd=saisonStart+2;

			//liste aller Saisonen

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(new System.IO.StringWriter(sb));
			w.WriteStartElement("root");

			// The loop is inclusive, so start 5 and end 7 give three hilSaison rows, each with
			// equal name and value.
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
			// Copy returns a table free of the temporary DataSet, so the caller can add it to
			// another DataSet.
			return ls.Tables[0].Copy();
		}
	}
}
