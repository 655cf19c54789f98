/*
 * Loads and saves one table through the "PosteingangNichtEingelesen" data access object. GetDaten
 * creates that object once and reuses it, then replaces DsDaten's contents with the fetched table.
 * Update saves the first table of DsDaten through a new access object. GetMetaDaten only sets an
 * empty metadata set.
 */
using System;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using System.Data;
using Midetec.Core;

namespace Midetec.eCLib
{
public class PosteingangNichtEingelesen:eCDataLib, IDataLib
{
	protected override DataSet _DsMeta
	{
		get{return _dsMeta;}
		set{_dsMeta = value;}
	}

	private static DataSet _dsMeta;

	IDataAccessObject objPosteingangNichtEingelesen1 = null;
		
	public PosteingangNichtEingelesen()
	{
	}

	public override void GetMetaDaten()
	{
		DsMeta = new DataSet();
		DataSet dsMeta = DsMeta;
	}

	/// <summary>
	/// Hier werden alle notwendigen Daten für die ausgewählte 
	/// Korrespondenzvorlage geholt
	/// </summary>
	public void GetDaten(string[] param)
	{
		DataSet ds = new DataSet();

		if(objPosteingangNichtEingelesen1 == null)
			objPosteingangNichtEingelesen1 = base.getDataAccessObject("PosteingangNichtEingelesen");
		ds.Tables.Add(objPosteingangNichtEingelesen1.GetDaten(param));

		// Reset drops existing tables and schema so that repeated loads do not pile up tables.
		DsDaten.Reset();
		DsDaten.Merge(ds);
	}
	
	public void Update()
	{
		IDataAccessObject updatePosteingangNichtEingelesen1 =
			base.getDataAccessObject("PosteingangNichtEingelesen");

		try
		{
			// Tables[0] is the single table GetDaten put in.
			updatePosteingangNichtEingelesen1.Update(DsDaten.Tables[0]);
		}
		catch(Exception ex)
		{
			throw ex;
		}
	}

}
}
