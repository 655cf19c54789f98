/*
 * Loads measure rows and their ordering rows into in-memory indexes. Measures are indexed by their
 * own key, by owning control-checklist row and by free-measure merge group, and ordering entries
 * by key and by predecessor. ReadRows clears the indexes on reload, feeds every measure row
 * through ReadRow, then loads the ordering rows of one ordering; RemoveRow takes a single measure
 * back out. IsLoaded is false while ReadRows runs and true afterwards.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

namespace ValnoVio.Shared.Checkliste
{
	public class MassnahmeDict : IDisposable
	{
		private Dictionary<Guid, Massnahme> dictPK = new Dictionary<Guid, Massnahme>();
		private Dictionary<Guid, List<Massnahme>> dictFK_KCL = new Dictionary<Guid, List<Massnahme>>();
		private Dictionary<Guid, List<Massnahme>> dictFK_MergeGroupFreie = new Dictionary<Guid, List<Massnahme>>();

		private Dictionary<Guid, MassnahmeReihung> dictPK_Reihung = new Dictionary<Guid, MassnahmeReihung>();
		private Dictionary<Guid, List<MassnahmeReihung>> dictFK_LRD = new Dictionary<Guid, List<MassnahmeReihung>>();

		public bool IsLoaded { get; private set; }

		public DataTable DtAbw { get; private set; }
        public DataTable DtMassnReihung { get; private set; }

		/// <summary>
		/// Clears the measure indexes and the ordering indexes on reload.
		/// </summary>
		public void ReadRows(DataTable dtAbw, ChecklisteTextInfo textInfo, DataTable dtMassnReihung, Guid fk_LeitfadenReihung)
		{
			if(IsLoaded)
			{
				this.dictPK.Clear();
				this.dictFK_KCL.Clear();
                this.dictFK_MergeGroupFreie.Clear();
				this.dictPK_Reihung.Clear();
				this.dictFK_LRD.Clear();
				this.DtAbw = null;
			}

			this.IsLoaded = false;
            DataRow[] kcams = dtAbw.Select();
			for (int i = 0; i < kcams.Length; i++)
			{
				this.ReadRow(kcams[i], textInfo);
			}
            
			// Ordering rows are read only when the table has rows, and only those of the given
			// FK_LeitfadenReihung.
			if (dtMassnReihung != null && dtMassnReihung.Rows.Count > 0)
			{
				DataRow[] massnahmenReihung = dtMassnReihung.Select(string.Format("FK_LeitfadenReihung = '{0}'", fk_LeitfadenReihung));
				for (int i = 0; i < massnahmenReihung.Length; i++)
				{
					MassnahmeReihung dr = new MassnahmeReihung();
					dr.SetDataRow(massnahmenReihung[i]);
					// A repeated PK_Tree replaces the earlier entry here, yet both entries stay in
					// the predecessor list.
					this.dictPK_Reihung[dr.PK_Tree] = dr;

					List<MassnahmeReihung> rows;
					Guid fk_Master = dr.FK_Vorgaenger;
					if (this.dictFK_LRD.ContainsKey(fk_Master))
					{
						rows = this.dictFK_LRD[fk_Master];
					}
					else
					{
						rows = new List<MassnahmeReihung>();
						this.dictFK_LRD.Add(fk_Master, rows);
					}
					rows.Add(dr);
					// Sorting after every add keeps each list in SaveIndex order through
					// MassnahmeReihung.CompareTo. List.Sort is not stable, so entries with equal
					// SaveIndex may swap.
					rows.Sort();
				}
				this.DtMassnReihung = dtMassnReihung;
			}

			this.IsLoaded = true;
		}

		/// <summary>
		/// Ignores a row whose measure key is already indexed. Otherwise it builds a Massnahme with
		/// the text info and files it under its control-checklist key and, when that is not
		/// Guid.Empty, under its merge group.
		/// </summary>
		public void ReadRow(DataRow dr, ChecklisteTextInfo textInfo)
		{
			Guid kcam_pk = Massnahme.GetPK_KCAM(dr);
			if (!this.dictPK.ContainsKey(kcam_pk))
			{
				Massnahme mn = new Massnahme();
				mn.SetDataRow(dr, textInfo);
				Guid kcl_pk = mn.FK_KontrolleCheckListe;

				this.dictPK.Add(kcam_pk, mn);

				List<Massnahme> rows = null;
				if (this.dictFK_KCL.ContainsKey(kcl_pk))
				{
					rows = this.dictFK_KCL[kcl_pk];
				}
				else
				{
					rows = new List<Massnahme>();
					this.dictFK_KCL.Add(kcl_pk, rows);
				}
				rows.Add(mn);

                if (mn.FK_MergeGroupFreieMassnahme != Guid.Empty)
                {
                    List<Massnahme> rowsFreie = null;
                    if (this.dictFK_MergeGroupFreie.ContainsKey(mn.FK_MergeGroupFreieMassnahme))
                    {
                        rowsFreie = this.dictFK_MergeGroupFreie[mn.FK_MergeGroupFreieMassnahme];
                    }
                    else
                    {
                        rowsFreie = new List<Massnahme>();
                        this.dictFK_MergeGroupFreie.Add(mn.FK_MergeGroupFreieMassnahme, rowsFreie);
                    }
                    rowsFreie.Add(mn);
                }
			}
		}
        /// <summary>
        /// Each getter here returns a new array, which is empty when the key is unknown.
        /// </summary>
        public Massnahme[] GetByFK__MergeGroupFreieMassnahme(Guid pk_MergeGroupFreieMassnahme)
        {
            if (this.dictFK_MergeGroupFreie.ContainsKey(pk_MergeGroupFreieMassnahme))
            {
                return dictFK_MergeGroupFreie[pk_MergeGroupFreieMassnahme].ToArray();
            }
            return new Massnahme[] { };
        }

		public Massnahme[] GetByFK_KCL(Guid pk_KCL)
		{
			if (this.dictFK_KCL.ContainsKey(pk_KCL))
			{
				return dictFK_KCL[pk_KCL].ToArray();
			}
			return new Massnahme[] { };
		}

		/// <summary>
		/// Keys of this index are the FK_Vorgaenger values of the ordering rows. The list comes
		/// back sorted by SaveIndex.
		/// </summary>
		public MassnahmeReihung[] GetMassnahmeReihung(Guid fk_LeitfadenReihungDetail)
		{
			if (this.dictFK_LRD.ContainsKey(fk_LeitfadenReihungDetail))
			{
				return this.dictFK_LRD[fk_LeitfadenReihungDetail].ToArray();                
			}
			return new MassnahmeReihung[] { };
		}

		#region IDisposable Members

		public void Dispose()
		{
			this.DtAbw = null;
			this.dictPK.Clear();
			this.dictFK_KCL.Clear();

			this.DtMassnReihung = null;
			this.dictPK_Reihung.Clear();
			this.dictFK_LRD.Clear();
		}

		#endregion

        /// <summary>
        /// Does nothing when the row's measure key is not indexed. Otherwise it removes the measure
        /// from the key index and from the list under pkKontrolleCheckliste, matching that list
        /// entry by measure key rather than by reference.
        /// </summary>
        public void RemoveRow(DataRow dr, Guid pkKontrolleCheckliste)
        {
            // PK von Massnahme entfernen
            Guid pk = Massnahme.GetPK_KCAM(dr);
            if (this.dictPK.ContainsKey(pk))
            {
                this.dictPK.Remove(pk);
                if (this.dictFK_KCL.ContainsKey(pkKontrolleCheckliste))
                {
                    List<Massnahme> lmn = this.dictFK_KCL[pkKontrolleCheckliste];
                    Massnahme m = lmn.FirstOrDefault(f => f.PK_KontrolleCheckListeZuAbweichungMassnahme == pk);
                    if (m != null)
                    {
                        lmn.Remove(m);
                    }
                }
            }
        }
    }
}
