/*
 * Holds parameter containers for checks and the result type they return, with no behaviour beyond
 * simple projections. KOCheckParam and ZertCheckParam carry string keys, an optional
 * ZeitVon/ZeitBis window, a season Guid and a table of services, and both turn that table into a
 * sequence of FK_KonZertArt Guids. OnAssignCheckParam gets the same kind of sequence from its
 * KDL_KA list instead. CheckResult carries a message, an extra text and a success flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Midetec.Core;

namespace Midetec.eCLib.KontrollEinteilung
{
	public class KOCheckParam : IDisposable
	{
		public KOCheckParam()
		{ }

		public string FK_Kontrollor { get; set; }
		public string FK_Kunde { get; set; }
		public string FK_Person { get; set; }
		public string PersonName { get; set; }
		public string Name { get; set; }
		public string PLZ { get; set; }
		public DateTime? ZeitVon { get; set; }
		public DateTime? ZeitBis { get; set; }
		public Guid FK_KonzertSaison { get; set; }
		public DataTable KonZertDienstleistungen { get; set; }
		public int FK_Client { get; set; }
		public int RowCount { get; set; }

		/// <summary>
		/// Lazily yields one Guid per row of KonZertDienstleistungen, taken from the FK_KonZertArt
		/// column. If the table is null, Debug.Fail fires in debug builds and the sequence is a
		/// single Guid.Empty, so callers never receive an empty sequence for that case.
		/// </summary>
		public IEnumerable<Guid> FK_KontrollArten()
		{
			if(KonZertDienstleistungen != null)
			{
				foreach(DataRow dr in KonZertDienstleistungen.Select())
				{
					yield return ConvertEx.GuidFromValue(dr["FK_KonZertArt"]);
				}
			}
			else
			{
				Debug.Fail("KontrollArt nicht korrekt");
				yield return Guid.Empty;
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Only drops the reference to the table; the other properties keep their values.
		/// </summary>
		public void Dispose()
		{
			this.KonZertDienstleistungen = null;
		}
		#endregion
	}

	public class ZertCheckParam : IDisposable
	{
		public ZertCheckParam()
		{ }

		public string FK_Kontrollor { get; set; }
		public string FK_Zertifizierer { get; set; }
		public string FK_Kunde { get; set; }
		public string FK_Person { get; set; }
		public string PersonName { get; set; }
		public string Name { get; set; }
		public string PLZ { get; set; }
		public DateTime? ZeitVon { get; set; }
		public DateTime? ZeitBis { get; set; }
		public DataTable KonZertDienstleistungen { get; set; }
		public Guid FK_KonzertSaison { get; set; }
		public int FK_Client { get; set; }
		public int RowCount { get; set; }

		/// <summary>
		/// Same projection as in KOCheckParam: one FK_KonZertArt Guid per service row, or a single
		/// Guid.Empty after Debug.Fail when the table is null.
		/// </summary>
		public IEnumerable<Guid> FK_KontrollArten()
		{
			if(KonZertDienstleistungen != null)
			{
				foreach(DataRow dr in KonZertDienstleistungen.Select())
				{
					yield return ConvertEx.GuidFromValue(dr["FK_KonZertArt"]);
				}
			}
			else
			{
				Debug.Fail("KontrollArt nicht korrekt");
				yield return Guid.Empty;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			this.KonZertDienstleistungen = null;
		}
		#endregion
	}
	
	public class OnAssignCheckParam
	{
		public struct KdlKontollartKombi
		{
			public Guid PK_KDL;
			public Guid PK_KA;
			public String KDLBez;
		};

		public Guid FK_Kunde { get; set; }
		public Guid FK_KonzertSaison { get; set; }
		/// <summary>
		/// Yields PK_KA of each KDL_KA entry in list order, duplicates included; an empty list
		/// gives an empty sequence.
		/// </summary>
		public IEnumerable<Guid> FK_KontrollArten()
		{
				for(int i=0; i<KDL_KA.Count; i++)
				{
					yield return KDL_KA[i].PK_KA;
				}	
		}

		/// <summary>
		/// Pairs of service key and check type key plus the service label, filled by the caller
		/// before FK_KontrollArten is read.
		/// </summary>
		public List<KdlKontollartKombi> KDL_KA = new List<KdlKontollartKombi>();

	}

	public class CheckResult
	{
		public string Text { get; set; }
		public string AdditionalText { get; set; }
		public bool Success { get; set; }
	}
}
