/*
 * Supports checking a person for duplicates. GetMetaDaten merges the PersonSuche translations and
 * loads number type and country lookups, each with a row for nothing selected. GetDaten replaces
 * DsDaten with the duplicate check result. GetMandantZuPerson and GetKdlZuPerson add rows for one
 * person into DsDaten on demand: they fetch only when the table lacks rows for that person, then
 * filter the table's view to that person. Update does nothing.
 */
using System;
using System.Data;
using System.Linq;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;

using IDAL = global::IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class PersonDuplicateCheck : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance shares one meta data set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public PersonDuplicateCheck()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            LocObjectStore["PersonDuplicateCheck"].MergeTranslation(LocObjectStore["PersonSuche"], false);

            ds.Tables.Add(GetNummerArt("NummerArt"));
            // The added tables are looked up by their hil-prefixed names.
            InsertRowForNothingSelected(ds.Tables["hilNummerArt"]);
            ds.Tables.Add(GetLaender("StLaender"));
            InsertRowForNothingSelected(ds.Tables["hilStLaender"]);
        }

        /// <summary>
        /// Hauptdaten Laden
        /// </summary>
        /// <param name="param">ID</param>
        public void GetDaten(string[] param)
        {
            try
            {
                IDAL.IDataAccessObject dao = getDataAccessObject("PersonDuplicateCheck");
                // Unlike the per-person methods below, this clears DsDaten, so their cached rows
                // are dropped too.
                DsDaten.Clear();
                DsDaten.Merge(dao.GetDaten(param));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lädt die Mandantenzuordnung einer Person in Datasetname MandantenZuPerson, filter: PK_Person
        /// </summary>
        /// <param name="PK_Person">Pk der Person</param>
        public void GetMandantZuPerson(string PK_Person)
        {
            try
            {
                IDAL.IDataAccessObject dao = getDataAccessObject("MandantenZuPerson");
                // Works as a cache: the data access object is called only if the table is missing
                // or holds no row for this person; otherwise rows already merged are reused.
                if (DsDaten.Tables.Contains("MandantenZuPerson"))
                {
                    DataRow[] Rows = DsDaten.Tables["MandantenZuPerson"].Select("PK_Person = '" + PK_Person + "'");
                    if (Rows.Length == 0)
                        DsDaten.Merge(dao.GetDaten(new string[] { PK_Person }));
                }
                else
                    DsDaten.Merge(dao.GetDaten(new string[] { PK_Person }));

                // The view shows only this person's rows, while rows for persons loaded earlier
                // stay in the table.
                DsDaten.Tables["MandantenZuPerson"].DefaultView.RowFilter = "PK_Person = '" + PK_Person + "'";
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Lädt die Dienstleistungen einer Person in Datasetname KdlZuKundeSlim, filter: PK_Person
        /// </summary>
        /// <param name="PK_Person">Pk der Person</param>
        public void GetKdlZuPerson(string PK_Person)
        {
            try
            {
                IDAL.IDataAccessObject dao = getDataAccessObject("KdlZuKundeSlim");
                // Same caching pattern as GetMandantZuPerson, applied to KdlZuKundeSlim.
                if (DsDaten.Tables.Contains("KdlZuKundeSlim"))
                {
                    DataRow[] Rows = DsDaten.Tables["KdlZuKundeSlim"].Select("PK_Person = '" + PK_Person + "'");
                    if (Rows.Length == 0)
                        DsDaten.Merge(dao.GetDaten(new string[] { PK_Person, KonzertSaisonInfo.EingestellteKonzertSaison.PK_KonzertSaison.ToString() }));
                }
                else
                    DsDaten.Merge(dao.GetDaten(new string[] { PK_Person, KonzertSaisonInfo.EingestellteKonzertSaison.PK_KonzertSaison.ToString() }));

                DsDaten.Tables["KdlZuKundeSlim"].DefaultView.RowFilter = "PK_Person = '" + PK_Person + "'";
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public void Update()
        {
        }

    }
}
