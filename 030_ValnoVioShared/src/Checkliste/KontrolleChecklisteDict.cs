/*
 * Indexes the rows of a control-checklist table two ways. One index uses checklist, control and
 * object for single-row lookup, the other uses checklist and object alone to return every row of a
 * checklist across controls. Both use string keys from KontrolleChecklisteTuple.BuildKey, and
 * ReadRows rebuilds both from scratch.
 */
using System;
using System.Text;
using System.Data;
using Midetec.Core.Data;
using System.Collections.Generic;

namespace ValnoVio.Shared.Checkliste
{
	public class KontrolleChecklisteDict : IDisposable
	{
		private Dictionary<string, DataRow> dict = new Dictionary<string, DataRow>();
		// Nur KontrolleCheckliste.
		private Dictionary<string, List<DataRow>> dictCL = new Dictionary<string, List<DataRow>>();


		public DataTable DtKCL { get; private set; }

		public void ReadRows(DataTable dt_KontrolleCheckListe)
		{
			dict.Clear();
			dictCL.Clear();
			DataRow[] mdrs = dt_KontrolleCheckListe.Select();
			for (int i = 0; i < mdrs.Length; i++)
			{
				Guid pk_Checkliste = mdrs[i].Field<Guid>("FK_Checkliste");
				Guid fk_Objekt = Guid.Empty;
				if (dt_KontrolleCheckListe.Columns.Contains("FK_Objekt"))
				{
					fk_Objekt = Midetec.Core.Data.DataTableExtensions.FieldI<System.Guid>(mdrs[i], "FK_Objekt", Guid.Empty);
				}

				string kcltuple = KontrolleChecklisteTuple.BuildKey(pk_Checkliste, mdrs[i].Field<Guid>("FK_Kontrolle"), fk_Objekt);
				// Add throws when two rows share checklist, control and object.
				dict.Add(kcltuple, mdrs[i]);

				List<DataRow> rows;
				// Passing Guid.Empty as the control makes the key just checklist plus object, or
				// the checklist text alone when there is no FK_Objekt column.
				string cltuple = KontrolleChecklisteTuple.BuildKey(pk_Checkliste, Guid.Empty, fk_Objekt);
				if (dictCL.ContainsKey(cltuple))
				{
					rows = dictCL[cltuple];
				}
				else
				{					
					rows = new List<DataRow>();
					dictCL.Add(cltuple, rows);
				}

				rows.Add(mdrs[i]);
			}
			DtKCL = dt_KontrolleCheckListe;
		}

		/// <summary>
		/// Zum Holen der ClinoCheckpunkte, also FK_Kontrolle == Guid.Empty
		/// </summary>
		public DataRow[] Find(Guid fk_Checkliste, Guid fk_Objekt)
		{
			string key = KontrolleChecklisteTuple.BuildKey(fk_Checkliste, Guid.Empty, fk_Objekt);
			if (dictCL.ContainsKey(key))
			{
				return dictCL[key].ToArray();
			}//normalerweise nicht vorkommend 
			return new DataRow[] { };
		}

		public DataRow Find(Guid fk_Checklist, Guid fk_Kontrolle, Guid fk_Objekt)
		{
			string tuple = KontrolleChecklisteTuple.BuildKey(fk_Checklist, fk_Kontrolle, fk_Objekt);
			if (dict.ContainsKey(tuple))
			{
				return dict[tuple];
			}
			// passiert normalerweise nicht
			return null;
		}

		/// <summary>
		/// Reachable only through an IDisposable reference. DtKCL stays set.
		/// </summary>
		void IDisposable.Dispose()
		{
			dictCL.Clear();
			dict.Clear();
		}
	}

	/// <summary>
	/// Normalerweise nur Guids, keine DataTable oder DataRows
	/// </summary>
	public struct KontrolleChecklisteTuple
	{
		public readonly string key;

		/// <summary>
		/// Concatenates the Guid strings, skipping an empty control or object, so BuildKey(c,
		/// empty, empty) is the 36-character text of c. The capacity of 108 fits three 36-character
		/// Guids.
		/// </summary>
		public static string BuildKey(Guid fk_Checkliste, Guid fk_Kontrolle, Guid fk_Objekt)
		{
			StringBuilder sb = new StringBuilder(108);
			sb.Append(fk_Checkliste);
            if (fk_Kontrolle != Guid.Empty)
                sb.Append(fk_Kontrolle);
			if (fk_Objekt != Guid.Empty)
				sb.Append(fk_Objekt);
            return sb.ToString();
		}

		/// <summary>
		/// Unlike BuildKey, this appends empty Guids too, so its key differs from BuildKey's
		/// whenever control or object is empty.
		/// </summary>
		private KontrolleChecklisteTuple(Guid fk_Checkliste, Guid fk_Kontrolle, Guid fk_Objekt)
		{
			StringBuilder sb = new StringBuilder(108);
			sb.Append(fk_Checkliste);
			sb.Append(fk_Kontrolle);
			sb.Append(fk_Objekt);
			this.key = sb.ToString();
		}
	}
}
