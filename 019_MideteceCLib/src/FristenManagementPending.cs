/*
 * Lets a deadline row show the values of its pending record. GetPendingDaten loads pending rows
 * per deadline, copies matching columns into the deadline row and returns the pending row.
 * UpdatePendingDaten writes deadline rows that carry a pending key through the pending data access
 * object. FristenManagementVisibilityInfo turns localization attributes into visible and enabled
 * flags and, when a pending row is given, narrows each flag with that row's own flag.
 */
using System;
using System.Collections.Generic;
using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.Core;

namespace Midetec.eCLib
{
    /// <summary>
    /// Status Frist speichern und Frist-Pending-Datensätze laden
    /// </summary>
    public class FristenManagementPending : eCDataLib, IDataLib
    {
        /// <summary>
        /// Used both as the DsDaten table name and as the name of the data access object.
        /// </summary>
        public const string _FristenManagementPending = "FristenManagementPending";
        /// <summary>
        /// Holds the pending keys this instance has already fetched, so each pending record is
        /// loaded and copied into its deadline row only once.
        /// </summary>
        private List<Guid> PendingPKs;

        public FristenManagementPending()
        {
            PendingPKs = new List<Guid>();
        }

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        public DataTable DtFristenManagementPending
        {
            get
            {
                // Null until a table with this name is in DsDaten, since a DataTableCollection
                // lookup by an unknown name returns null.
                return DsDaten.Tables[_FristenManagementPending];
            }
        }

        /// <summary>
        /// No-op; pending data is loaded only through GetPendingDaten.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        public DataRow GetPendingDaten(DataRow drFrist)
        {
            // With a null drFrist both keys stay empty, so nothing is fetched or copied.
            Guid pk_FristManagement = Guid.Empty;
            Guid pk_FristenManagementPending = Guid.Empty;

            // only fill, if a report exists
            if (drFrist != null)
            {
                pk_FristManagement = drFrist["PK_FristenManagement"].GuidFromValue();
                pk_FristenManagementPending = drFrist["FK_FristenManagementPending"].GuidFromValue();
            }
            DataTable tblPendingFrist = DtFristenManagementPending;
            // A fetch happens only for a set pending key, and only when the table does not exist
            // yet or this instance has not fetched that key.
            var selectTable = (pk_FristenManagementPending != Guid.Empty && (tblPendingFrist == null || PendingPKs.Contains(pk_FristenManagementPending) == false));
            if (selectTable)
            {
                // The deadline key, not the pending key, is passed to addDsTable; the pending key
                // then picks the row out of the result.
                tblPendingFrist = addDsTable(_FristenManagementPending, _FristenManagementPending, true, true, pk_FristManagement.ToString());
                PendingPKs.Add(pk_FristenManagementPending);
            }
            if (tblPendingFrist == null) return null;
            // Leaves the table's default view filtered to this pending record after the call.
            tblPendingFrist.DefaultView.RowFilter = String.Format("PK_FristenManagementPending = '{0}'", pk_FristenManagementPending.ToString());
            DataRow drFristPending = null;
            if (tblPendingFrist.DefaultView.Count > 0) drFristPending = tblPendingFrist.DefaultView[0].Row;
            // Values are copied only on the first fetch: every deadline column that also exists in
            // the pending table takes the pending value. drFrist cannot be null here, because
            // selectTable needs a pending key read from it.
            if (selectTable && drFristPending != null)
            {
                foreach (DataColumn col in drFrist.Table.Columns)
                {
                    if (tblPendingFrist.Columns.Contains(col.ColumnName))
                    {
                        drFrist[col] = drFristPending[col.ColumnName];
                    }
                }
                // AcceptChanges marks the copied values as unchanged, so the row does not count as
                // edited because of them.
                drFrist.AcceptChanges();
            }
            if (pk_FristenManagementPending != Guid.Empty)
            {
                // Checked in debug builds only: a set pending key must match exactly one loaded
                // row.
                System.Diagnostics.Debug.Assert(tblPendingFrist.DefaultView.Count == 1 && drFristPending != null);
            }
            return drFristPending;
        }

        public void UpdatePendingDaten(DataTable dtFrist)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_FristenManagementPending, true);
            try
            {
                BeginnTran();
                // Deadline rows, not rows of the pending table, are handed to the pending data
                // access object. Select skips deleted rows and rows without a pending key.
                dao.Update(dtFrist.Select("FK_FristenManagementPending is not null"));
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        void IDataLib.Update()
        {
        }

        /// <summary>
        /// Column names that match six of the nine localization keys read in LoadRights.
        /// </summary>
        public static readonly string[] PendigEditColumns = new[] { "Anmerkung", "MassnahmeText", "MassnahmeBeschreibung", 
            "AbweichungText", "Erfuellungsmethode", "KontrollPunktText" };
    }

    public class FristenManagementVisibilityInfo
    {
        public FristenManagementVisibilityInfo()
        {
        }

        public void LoadRights(DataRow drFristPending, IBusinessLayerBase.ILocObject locData)
        {
            // Base flags come from the localization attributes, and each pending flag is then
            // ANDed in, so a pending row can only hide or disable a field, never show or enable
            // it. Example: attribute Visible true and AnmerkungVisible false gives false.
            LoadRights(locData);

            if (drFristPending != null)
            {
                // Field<bool> throws on a DBNull value, so every flag column of the pending row
                // must be filled.
                AnmerkungVisible = AnmerkungVisible && drFristPending.Field<bool>("AnmerkungVisible");
                AnmerkungEnabled = AnmerkungEnabled && drFristPending.Field<bool>("AnmerkungEnabled");

                MassnahmeVisible = MassnahmeVisible && drFristPending.Field<bool>("MassnahmeVisible");
                MassnahmeEnabled = MassnahmeEnabled && drFristPending.Field<bool>("MassnahmeEnabled");

                MassnahmeBeschreibungVisible = MassnahmeBeschreibungVisible && drFristPending.Field<bool>("MassnahmeBeschreibungVisible");
                MassnahmeBeschreibungEnabled = MassnahmeBeschreibungEnabled && drFristPending.Field<bool>("MassnahmeBeschreibungEnabled");

                AbweichungVisible = AbweichungVisible && drFristPending.Field<bool>("AbweichungVisible");
                AbweichungEnabled = AbweichungEnabled && drFristPending.Field<bool>("AbweichungEnabled");

                ErfuellungsmethodeVisible = ErfuellungsmethodeVisible && drFristPending.Field<bool>("ErfuellungsmethodeVisible");
                ErfuellungsmethodeEnabled = ErfuellungsmethodeEnabled && drFristPending.Field<bool>("ErfuellungsmethodeEnabled");

                FaelligAmVisble = FaelligAmVisble && drFristPending.Field<bool>("FaelligAmVisible");
                FaelligAmEnabled = FaelligAmEnabled && drFristPending.Field<bool>("FaelligAmEnabled");

                KontrollPunktTextVisible = KontrollPunktTextVisible && drFristPending.Field<bool>("KontrollPunktTextVisible");
                KontrollPunktTextEnabled = KontrollPunktTextEnabled && drFristPending.Field<bool>("KontrollPunktTextEnabled");

                MassnDokumenteVisible = MassnDokumenteVisible && drFristPending.Field<bool>("MassnDokumenteVisible");
                MassnDokumenteEmabled = MassnDokumenteEmabled && drFristPending.Field<bool>("MassnDokumenteEmabled");

                ErfuellungDokumenteVisible = ErfuellungDokumenteVisible && drFristPending.Field<bool>("ErfuellungDokumenteVisible");
                ErfuellungDokumenteEnabled = ErfuellungDokumenteEnabled && drFristPending.Field<bool>("ErfuellungDokumenteEnabled");

                // Set only here, after a non-null pending row has been applied.
                HasPendingData = true;
            }
        }

        public void LoadRights(IBusinessLayerBase.ILocObject locData)
        {
            // A key that TryGet does not find leaves both of its flags as they were: false on a
            // new instance, or the values from an earlier call.
            HasPendingData = false;
            IBusinessLayerBase.ILocAttribute attr = locData.TryGet("Anmerkung");
            if (attr != null)
            {
                AnmerkungVisible = attr.Visible;
                AnmerkungEnabled = attr.Enabled;
            }

            attr = locData.TryGet("MassnahmeText");
            if (attr != null)
            {
                MassnahmeVisible = attr.Visible;
                MassnahmeEnabled = attr.Enabled;
            }

            attr = locData.TryGet("MassnahmeBeschreibung");
            if (attr != null)
            {
                MassnahmeBeschreibungVisible = attr.Visible;
                MassnahmeBeschreibungEnabled = attr.Enabled;
            }

            attr = locData.TryGet("FaelligAm");
            if (attr != null)
            {
                FaelligAmVisble = attr.Visible;
                FaelligAmEnabled = attr.Enabled;
            }

            attr = locData.TryGet("AbweichungText");
            if (attr != null)
            {
                AbweichungVisible = attr.Visible;
                AbweichungEnabled = attr.Enabled;
            }

            attr = locData.TryGet("Erfuellungsmethode");
            if (attr != null)
            {
                ErfuellungsmethodeVisible = attr.Visible;
                ErfuellungsmethodeEnabled = attr.Enabled;
            }

            attr = locData.TryGet("KontrollPunktText");
            if (attr != null)
            {
                KontrollPunktTextVisible = attr.Visible;
                KontrollPunktTextEnabled = attr.Enabled;
            }

            // For the two document sets, the attribute keys differ from the property names. Each
            // key must exist in the localization data, or its flags keep their old values.
            attr = locData.TryGet("ctlDocD");
            if (attr != null)
            {
                MassnDokumenteVisible = attr.Visible;
                MassnDokumenteEmabled = attr.Enabled;
            }

            attr = locData.TryGet("DokumenteErfuellungsmethode");
            if (attr != null)
            {
                ErfuellungDokumenteVisible = attr.Visible;
                ErfuellungDokumenteEnabled = attr.Enabled;
            }
        }

        public bool HasPendingData { get; set; }

        public bool AnmerkungVisible { get; set; }
        public bool AnmerkungEnabled { get; set; }
        public bool MassnahmeVisible { get; set; }
        public bool MassnahmeEnabled { get; set; }
        public bool MassnahmeBeschreibungVisible { get; set; }
        public bool MassnahmeBeschreibungEnabled { get; set; }
        public bool AbweichungVisible { get; set; }
        public bool AbweichungEnabled { get; set; }
        public bool ErfuellungsmethodeVisible { get; set; }
        public bool ErfuellungsmethodeEnabled { get; set; }
        public bool KontrollPunktTextVisible { get; set; }
        public bool KontrollPunktTextEnabled { get; set; }
        public bool MassnDokumenteVisible { get; set; }
        public bool MassnDokumenteEmabled { get; set; }
        public bool ErfuellungDokumenteVisible { get; set; }
        public bool ErfuellungDokumenteEnabled { get; set; }
        public bool FaelligAmVisble { get; set; }
        public bool FaelligAmEnabled { get; set; }
    }
}
