/*
 * Loads groups, the product info of each group and the product shares of each info into DsDaten.
 * It links these with two relations and derives a readable product list for each info row. Update
 * writes the info and share tables inside one transaction and then calls an update object once for
 * each changed info row, raising progress events along the way. Metadata is kept in a static
 * DataSet, so all instances share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using IDataAccessLayerBase;

namespace ValnoVio.eCLib.Gruppen
{
    public class GruppeZuProduktInfo : eCDataLib, IDataLib
    {
        #region Events
        /// <summary>
        /// BeforeProduktInfoUpdate fires once per changed info row with its key, its index, the
        /// total count and the group name. BeforeUpdate fires only when changes exist. AfterUpdate
        /// fires in finally, so it fires even after a rollback.
        /// </summary>
        public event UpdateGroupEventHandler BeforeProduktInfoUpdate;
        public event EventHandler BeforeUpdate, AfterUpdate;
        #endregion

        #region Dataset
        /// <summary>
        /// Static, so a GetMetaDaten call on any instance replaces the metadata for all instances.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDaten("AnteilProdukt", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The param argument is not used, and the group search gets fixed arguments. The steps
        /// depend on their order. The info table is renamed before the merge, the metadata is
        /// merged before the Selected column is added to hilAnteilProdukt, and both relations need
        /// their tables present before UpdateProduktText walks the ProduktInfo_Anteil children.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject objGruppeSuche = getDataAccessObject("GruppeSuche"),
                    objGruppeZuProduktInfo = getDataAccessObject("GruppeZuProduktInfo"),
                    objGruppeZuProduktAnteil = getDataAccessObject("GruppeZuProduktAnteil");
                ds.Tables.Add(objGruppeSuche.GetDaten(new string[] { "", "2", "0", "-1", "0" }));
                ds.Tables.Add(objGruppeZuProduktInfo.GetDaten());
                ds.Tables.Add(objGruppeZuProduktAnteil.GetDaten());

                // The relations, Update and UpdateProduktText all refer to the info table by this
                // renamed name.
                ds.Tables["GruppeZuProduktInfo"].TableName = "GruppenZuProduktInfos";
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);

                // Added after the merge, so the column exists only in DsDaten and starts as DBNull
                // in every row.
                DsDaten.Tables["hilAnteilProdukt"].Columns.Add("Selected", typeof(bool));

                DsDaten.Relations.Add("ProduktInfo_Anteil",
                    DsDaten.Tables["GruppenZuProduktInfos"].Columns["PK_GruppeZuProduktInfo"],
                    DsDaten.Tables["GruppeZuProduktAnteil"].Columns["FK_GruppeZuProduktInfo"]);
                DsDaten.Relations.Add("ProduktInfo_Gruppe",
                    DsDaten.Tables["GruppeSuche"].Columns["PK_Gruppe"],
                    DsDaten.Tables["GruppenZuProduktInfos"].Columns["FK_Gruppe"]);
                // Passing true keeps loaded rows Unchanged when their computed product text is
                // filled in.
                UpdateProduktText(true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The change set is copied before the tables are written, so the loop sees every changed
        /// row, including deleted ones. Info rows are written before the share rows that reference
        /// them through FK_GruppeZuProduktInfo. Any exception, including an
        /// OperationCanceledException from an event handler, rolls back the whole update.
        /// </summary>
        public void Update()
        {
            IDataAccessObject objGruppeZuProduktInfoUpd = getDataAccessObject("GruppeZuProduktInfoUpd", true),
                objGruppeZuProduktInfo = getDataAccessObject("GruppeZuProduktInfo", true),
                objGruppeZuProduktAnteil = getDataAccessObject("GruppeZuProduktAnteil", true);
            try
            {
                BeginnTran();
                DataTable dtChanged = DsDaten.Tables["GruppenZuProduktInfos"].GetChanges();
                objGruppeZuProduktInfo.Update(DsDaten.Tables["GruppenZuProduktInfos"]);
                objGruppeZuProduktAnteil.Update(DsDaten.Tables["GruppeZuProduktAnteil"]);
                if (dtChanged != null)
                {
                    if (BeforeUpdate != null) BeforeUpdate(this, EventArgs.Empty);

                    int idx = 0;
                    foreach (DataRow dr in dtChanged.Rows)
                    {
                        DataRowVersion drv = DataRowVersion.Current;
                        // A deleted row has only its Original version; reading Current would
                        // throw.
                        if (dr.RowState == DataRowState.Deleted) drv = DataRowVersion.Original;
                        Guid PK_GruppeZuProduktInfo = (Guid)dr["PK_GruppeZuProduktInfo", drv];
                        int PK_Gruppe = (int)dr["FK_Gruppe", drv]; // verwende FK, da PK negativ wird bei Neuanlage

                        if (BeforeProduktInfoUpdate != null) BeforeProduktInfoUpdate(PK_GruppeZuProduktInfo, idx, dtChanged.Rows.Count, DsDaten.Tables["GruppeSuche"].Rows.Find(PK_Gruppe)["Gruppe"].ToString());

                        // The processor and person keys are passed as Guid.Empty, so their columns
                        // stay DBNull in the row that is sent.
                        UpdateAutoGeneratedGroups(objGruppeZuProduktInfoUpd, PK_GruppeZuProduktInfo, Guid.Empty, Guid.Empty);
                        idx++;
                    }
                }
                CommitTran();
            }
            catch (OperationCanceledException)
            {
                RollBackTran();
                throw;
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
            finally
            {
                if (AfterUpdate != null) AfterUpdate(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sends a one-row table with three Guid key columns to the given update object. Any
        /// argument equal to Guid.Empty leaves its column DBNull. For example, (info, Empty, Empty)
        /// sends a row in which only PK_GruppeZuProduktInfo is set. The row is in the Added state
        /// when Update receives it.
        /// </summary>
        public static void UpdateAutoGeneratedGroups(IDataAccessObject objGruppeZuProduktInfoUpd, Guid PK_GruppeZuProduktInfo, Guid PK_Verarbeiter, Guid PK_Person)
        {
            DataTable dtUpd = new DataTable("Upd");
            dtUpd.Columns.Add("PK_GruppeZuProduktInfo", typeof(Guid));
            dtUpd.Columns.Add("PK_Verarbeiter", typeof(Guid));
            dtUpd.Columns.Add("PK_Person", typeof(Guid));
            DataRow dr = dtUpd.NewRow();
            if (PK_GruppeZuProduktInfo != Guid.Empty) dr["PK_GruppeZuProduktInfo"] = PK_GruppeZuProduktInfo;
            if (PK_Verarbeiter != Guid.Empty) dr["PK_Verarbeiter"] = PK_Verarbeiter;
            if (PK_Person != Guid.Empty) dr["PK_Person"] = PK_Person;
            dtUpd.Rows.Add(dr);
            objGruppeZuProduktInfoUpd.Update(dtUpd);
        }

        public void UpdateProduktText()
        {
            UpdateProduktText(false);
        }
        /// <summary>
        /// Joins the Bezeichnung of the product behind each child share row, separated by ", ". For
        /// example, products "A" and "B" give "A, B", and an info row without shares gets an empty
        /// string. The Produkte column is written only when the text differs. When acceptChanges is
        /// true, a row that was Unchanged is accepted again, so the computed text does not show up
        /// as a pending change; Added or Modified rows keep their state.
        /// </summary>
        public void UpdateProduktText(bool acceptChanges)
        {
            foreach (DataRow dr in DsDaten.Tables["GruppenZuProduktInfos"].Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                StringBuilder sb = new StringBuilder();
                foreach (DataRow drChild in dr.GetChildRows("ProduktInfo_Anteil"))
                {
                    DataRow drProdukt = DsDaten.Tables["hilAnteilProdukt"].Rows.Find(drChild["FK_ST"]);
                    sb.Append(drProdukt["Bezeichnung"].ToString()).Append(", ");
                }
                // Removes the trailing ", " left after the last product.
                if (sb.Length > 0) sb.Remove(sb.Length - 2, 2);
                DataRowState state = dr.RowState; // RowState existiert wegen MTA nicht mehr
                if (dr["Produkte"].ToString() != sb.ToString())
                {
                    dr["Produkte"] = sb.ToString();
                    if (state == DataRowState.Unchanged & acceptChanges) dr.AcceptChanges();
                }
            }
        }

    }
}
