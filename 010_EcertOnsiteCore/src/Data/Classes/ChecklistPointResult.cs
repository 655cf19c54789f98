/*
 * Wraps one CheckListeZuKontrollErgebnis row, an allowed result of a checklist, and pairs it with
 * its STKontrollergebnisse master row. Code, Ergebnis, KurzBez, ColName, ImageIndex and Frei are
 * read from that master row.
 */
using System;
using System.Data;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
	public class ChecklistPointResult : DataRowContainer
	{
		#region Members
		private STKontrollErgebnis		m_stKontrollErgebnis		= null;
		#endregion
		#region Constructor
		public ChecklistPointResult(DataRow row) : base(row)
		{
			// Takes the first master row whose PK_Kontrollergebnis equals FK_KontrollErgebnis; if
			// none exists, indexing [0] throws IndexOutOfRangeException.
			m_stKontrollErgebnis	= new STKontrollErgebnis(row.Table.DataSet.Tables["STKontrollergebnisse"].Select("PK_Kontrollergebnis = " + this.IDKontrollErgebnis.ToString())[0]);
		}
		#endregion
		#region Properties
		public Guid ID
		{
			get
			{	return GetValue<Guid>("PK_CheckListeZuKontrollErgebnis", Guid.Empty);	}
		}

		public int IDKontrollErgebnis
		{
			get
			{	return GetValue<int>("FK_KontrollErgebnis", 0);	}
		}

		public int ImageIndex
		{
			get	{	return m_stKontrollErgebnis.ImageIndex;	}
		}

		public int Code
		{
			get
			{	return m_stKontrollErgebnis.Code;				}
		}

		public string Ergebnis
		{
			get
			{	return m_stKontrollErgebnis.Ergebnis;			}
		}

		public string KurzBez
		{
			get
			{	return m_stKontrollErgebnis.KurzBez;			}
		}

		public string ColName
		{
			get
			{	return m_stKontrollErgebnis.ColName;			}
		}

		/// <summary>
		/// Read from the link row itself rather than the master row, 0 by default.
		/// </summary>
		public decimal Value
		{
			get
			{	return GetValue<decimal>("Value", 0);			}
		}

		public STKontrollErgebnis KontrollErgebnis
		{
			get
			{	return m_stKontrollErgebnis;					}
		}

		public bool Frei
		{
			get
			{	return m_stKontrollErgebnis.Frei;				}
		}
		#endregion
		#region Functions
		/// <summary>
		/// Returns the master row's Ergebnis text.
		/// </summary>
		public override string ToString()
		{
			return Ergebnis;
		}
		#endregion
	}
}
