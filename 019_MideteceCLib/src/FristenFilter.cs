/*
 * Builds the lookup tables and defaults for a Fristen filter: meta tables for FristStatus,
 * KonZertSaisonen, KontrollStelle and a localized list built from Items, plus data tables for KDLs
 * per Kontrollstelle, Verantwortliche and Sanktionsstufen. GetDaten puts the KDL and
 * Verantwortlich tables into DsDaten, and Init calls it and then fills or clears fields of the
 * passed SanktionUndFristData. The Verantwortlich and Sanktions getters fetch a table only when
 * DsDaten lacks it, so later calls reuse the first result.
 */
using System;
using System.Data;
using System.Collections.Generic;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.Core;

namespace Midetec.eCLib
{
    public class FristenFilter : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        private DataTable _dtKDL = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        /// <summary>
        /// The position in this array becomes PK_ST and Reihung of the hilFristenFilter row, and
        /// the text becomes Code, so reordering or inserting entries changes the ids; for example
        /// "Alle" gets PK_ST 5.
        /// </summary>
        public static readonly string[] Items = new string[] { "Ueberfaellig", "HeuteFaellig", "Naechsten7Tage", "AktuellerMonat", "NaechsterMonat", "Alle" };

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            var ds = DsMeta;
            ds.Tables.Add(GetHilfsDaten("FristStatus", true, StDeletedRow.Show));
            ds.Tables.Add(GetKonZertSaison(new object[] { "KonZertSaisonen", false, true }));
            var iKontrollstelle = getDataAccessObject("KontrollStelle");
            ds.Tables.Add(iKontrollstelle.GetDatenSuche(new string[] { true.ToString() }));
            // Clone copies only the schema of hilFristStatus, so the new table starts empty and
            // must offer the PK_ST, Bezeichnung, Reihung and Code columns filled below.
            var hilfstab = ds.Tables["hilFristStatus"].Clone();
            hilfstab.TableName = "hilFristenFilter";

            for (int i = 0; i < Items.Length; i++)
            {
                var bez = Items[i];
                var sprachindependenterKey = Items[i];
                IBusinessLayerBase.ILocAttribute objLoc;
                objLoc = this.LocObjectStore["FristenFilter"][bez];
                // The Items text is also the localization key, and when the store has empty text
                // for it the raw key, such as "Naechsten7Tage", is shown.
                if (objLoc.Text != "") bez = objLoc.Text;
                var newRow = hilfstab.NewRow();
                newRow["PK_ST"] = i;
                newRow["Bezeichnung"] = bez;
                newRow["Reihung"] = i;
                newRow["Code"] = sprachindependenterKey;
                hilfstab.Rows.Add(newRow);
            }
            // Marks the built rows Unchanged so the table does not report them as inserts.
            hilfstab.AcceptChanges();
            ds.Tables.Add(hilfstab);
        }

        public void GetDaten(string[] param)
        {
            addDsTable(GetKonZertDienstLeistungZuKontrollStelle(null, true, false, -1));

            // Laden Verantwortliche
            GetFristenVerantwortliche(false);

            mergeMetadatenToDsDaten();
            // Merges the meta set again when its first table is missing from DsDaten or has no
            // rows there.
            if (DsMetaDaten.Tables.Count > 0 && (!DsDaten.Tables.Contains(DsMetaDaten.Tables[0].TableName) || DsDaten.Tables[DsMetaDaten.Tables[0].TableName].Rows.Count == 0))
            {
                DsDaten.Merge(DsMetaDaten);
            }
        }

        public DataSet Init(SanktionUndFristData sfData)
        {
            // GetDaten does not read its argument, so an empty array is enough.
            GetDaten(new string[0]);

            // default Konzertsaison
            if (string.IsNullOrEmpty(sfData.FK_KonZertSaison)
                && sfData.gridArt != SanktionUndFristenManagement.GridArtEnum.Person
                && sfData.gridArt != SanktionUndFristenManagement.GridArtEnum.WorkflowKunde
                && sfData.gridArt != SanktionUndFristenManagement.GridArtEnum.None
                && sfData.gridArt != SanktionUndFristenManagement.GridArtEnum.PersonMultiple)
            {
                // Only for grid kinds other than Person, WorkflowKunde, None and PersonMultiple.
                // The first season flagged Aktuell wins; with none flagged, the field stays empty.
                DataRow[] rows = this.DsDaten.Tables["hilKonZertSaisonen"].Select("Aktuell = true");
                if (rows.Length > 0)
                    sfData.FK_KonZertSaison = Convert.ToString(rows[0]["PK_KonZertSaison"]);
            }

            // Filter nach KDLs im Workflowmodus
            if (sfData.gridArt == SanktionUndFristenManagement.GridArtEnum.Workflow)
            {
                List<Guid> lstKDL = new List<Guid>();
                // The Kontrolle query gets no first argument, the Sammelauftrag key and the
                // numeric KontrollModus; the table is disposed once its KDL keys are copied.
                using (DataTable dtWorkflow = getDataAccessObject("Kontrolle").GetDaten(new string[] { null, sfData.PK_KonZertSammelauftrag.ToString(), ((int)sfData.KontrollModus).ToString() }))
                {
                    DataRow[] rows = dtWorkflow.Select();
                    for (int i = 0; i < rows.Length; i++)
                    {
                        Guid PK_kdl = rows[i]["FK_KonZertDienstleistung"].GuidFromValue();
                        lstKDL.Add(PK_kdl);
                    }
                }
                DataTable dtKDL = DsDaten.Tables["KDLZuKontrollstelle"];
                string rowfilter = string.Empty;
                lstKDL.Add(Guid.Empty); // Da sonst kein GUID in filter angehängt wird.
                // With KDLs a and b the list is a, b, Guid.Empty, and the filter reads
                // PK_Konzertdienstleistung = 'a' or ... = 'b' or ... = Guid.Empty. With no KDL the
                // count is 1, the filter stays empty and every row is visible.
                if (lstKDL.Count > 1)
                    rowfilter = string.Format("PK_Konzertdienstleistung = '{0}'", string.Join("' or PK_Konzertdienstleistung = '", lstKDL));
                dtKDL.DefaultView.RowFilter = rowfilter;
            }

            // Validate FK_Verantwortlich, denn es könnte sein, dass man nicht mehr verantwortlich, oder jemand anderes.
            if (!string.IsNullOrEmpty(sfData.FK_Verantwortlich))
            {
                // A stored Verantwortlich that no longer appears in the loaded list is cleared
                // rather than kept.
                DataRow[] rows = this.DsDaten.Tables["Verantwortlich"].Select("PK_Person = '" + sfData.FK_Verantwortlich + "'");
                if (rows.Length < 1)
                    sfData.FK_Verantwortlich = null;
            }
            return this.DsDaten;
        }

        /// <summary>
        /// Setting alle adds a nothing-selected row, and setMandantFilter hides rows whose
        /// NichtMeinMandant is not 0. The table is cached in _dtKDL but not added to DsDaten here.
        /// </summary>
        public DataTable GetKonZertDienstLeistungZuKontrollStelle(string fk_kontrollstelle, bool alle, bool setMandantFilter, int FK_Mandant = -1)
        {
            var iKonzDienstLeistung = getDataAccessObject("KDlZuKontrollstelle");
            var dt = iKonzDienstLeistung.GetDatenSuche(new string[] { fk_kontrollstelle, FK_Mandant.ToString() });
            if (alle) InsertRowForNothingSelected(dt);
            if (setMandantFilter) dt.DefaultView.RowFilter = "NichtMeinMandant = 0";
            return this._dtKDL = dt;
        }

        /// <summary>
        /// The filter is applied to a cached table too, but passing false leaves any filter set by
        /// an earlier call in place.
        /// </summary>
        public DataTable GetFristenVerantwortliche(bool setMantantFilter)
        {
            DataTable dt = DsDaten.Tables["Verantwortlich"];
            if (dt == null)
            {
                var iFrierstenVerantwortlich = getDataAccessObject("FristenVerantwortliche");
                dt = iFrierstenVerantwortlich.GetDaten("Verantwortlich");
                InsertRowForNothingSelected(dt);
                addDsTable(dt);
            }
            if (setMantantFilter) dt.DefaultView.RowFilter = "NichtMeinMandant = 0";
            return dt;
        }

        /// <summary>
        /// Fetched once per DsDaten with a nothing-selected row added; later calls return the same
        /// table instance.
        /// </summary>
        public DataTable GetSanktionsstufenModelle()
        {
            DataTable dtSankModell = DsDaten.Tables["SanktionsstufenModell"];

            if (dtSankModell == null)
            {
                var iSanktionRegel = getDataAccessObject("SanktionsstufenModell", true);
                dtSankModell = iSanktionRegel.GetDaten();
                InsertRowForNothingSelected(dtSankModell);
                addDsTable(dtSankModell);
            }
            return dtSankModell;
        }

        public DataTable GetSanktionsstufen()
        {
            DataTable dtSankStufe = DsDaten.Tables["SanktionsStufe"];
            if (dtSankStufe == null)
            {
                var iSanktionStufe = getDataAccessObject("SanktionsStufe", true);
                dtSankStufe = iSanktionStufe.GetDaten();
                InsertRowForNothingSelected(dtSankStufe);
                addDsTable(dtSankStufe);
            }
            return dtSankStufe;
        }

        public void Update()
        {
        }
    }
}
