/*
 * Manages versioned scope texts for one object row of the table named in the constructor.
 * GetDatenVersion loads an object's versions into hilScopeTextZuObjektVersionen, and GetDatenText
 * loads one version's texts into ScopeTextZuObjekt. Both keep rows loaded earlier and narrow their
 * DefaultView with a row filter. ApproveVersion and CreateNewVersion change the version table and
 * call Update straight away, which saves versions and texts in one transaction.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    #region eine handgeschriebene IDataLib

    public class ScopeTextZuObjekt : eCDataLib, IDataLib
    {
        #region class specifics
        /// <summary>
        /// Table name of the owning object; CreateNewVersion writes it into the TableName column of
        /// each new version.
        /// </summary>
        public readonly string TableNameObjekt;

        /// <summary>
        /// Declared in the same order as tableNameScopes, so the enum value cast to int indexes its
        /// name, e.g. KDLZuAuditProject (0) gives "KonzertdienstleistungZuAuditProject".
        /// </summary>
        public enum TableNameScope
        {
            KDLZuAuditProject,
            KonZertAuftrag,
            ZertifizierungDruckZuKDL
        }
        public readonly static string[] tableNameScopes = {
            "KonzertdienstleistungZuAuditProject",
            "KonZertAuftrag",
            "ZertifizierungDruckZuKDL",
        };

        #region DataLib Methoden
        public const string _DtScopeTextZuObjekt = "ScopeTextZuObjekt";
        public const string _DtHilScopeTextZuObjektVersionen = "hilScopeTextZuObjektVersionen";

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
        }

        public DataTable DtScopeTextZuObjekt
        {
            get
            {
                return DsDaten.Tables[_DtScopeTextZuObjekt];
            }
        }

        /// <summary>
        ///  Eigenschaft mit typisierter Tabelle
        /// </summary>
        public DataTable DtHilScopeTextZuObjektVersionen
        {
            get
            {
                return DsDaten.Tables[_DtHilScopeTextZuObjektVersionen];
            }
        }
        private Guid _fkScopeTextZuObjekt;
        public Guid FK_ScopeTextZuObjekt
        {
            get
            {
                return _fkScopeTextZuObjekt;
            }
            set
            {
                // A non-empty key narrows the view to that single text row, and Guid.Empty removes
                // the filter. ScopeTextZuObjekt must already be loaded, since the setter uses
                // DtScopeTextZuObjekt directly.
                _fkScopeTextZuObjekt = value;
                if (_fkScopeTextZuObjekt != Guid.Empty)
                    this.DtScopeTextZuObjekt.DefaultView.RowFilter = string.Format("PK_ScopeTextZuObjekt = '{0}'", _fkScopeTextZuObjekt);
                else
                    this.DtScopeTextZuObjekt.DefaultView.RowFilter = "";
            }
        }

        public Guid FK_Version { get; set; }

        public ScopeTextZuObjekt(string tableNameObjekt) : base()
        {
            TableNameObjekt = tableNameObjekt;
        }

        public void GetDaten(string[] param)
        {
        }

        public void GetDatenVersion(Guid PK_Objekt, string tablename, bool forceReload = false)
        {
            string filter = "FK_Objekt = '" + PK_Objekt + "'";
            DataTable dtHilVersion = null;
            // The fetch runs only when forced, when the table does not exist yet, or when it holds
            // no rows for this object. A second call for the same PK_Objekt skips the fetch and
            // only resets the view.
            if (forceReload || !DsDaten.Tables.Contains(_DtHilScopeTextZuObjektVersionen) || DsDaten.Tables[_DtHilScopeTextZuObjektVersionen].Select(filter).Length == 0)
            {
                dtHilVersion = this.addDsTable("ScopeTextZuObjektVersionen", _DtHilScopeTextZuObjektVersionen, true, !forceReload, new string[] { PK_Objekt.ToString(), tablename });
                // Rows flagged IsNew arrive Unchanged. Marking them Added makes a later Update
                // insert them. SetAdded is only allowed on Unchanged rows, which is why the Select
                // limits itself to that state.
                foreach (DataRow r in dtHilVersion.Select(filter + " and IsNew = true", "", DataViewRowState.Unchanged))
                    r.SetAdded(); //für eCTable wichtig
                if (!dtHilVersion.Columns.Contains("Bezeichnung"))
                {
                    DataColumn dcIDBezeichnung = new DataColumn("Bezeichnung", typeof(string));
                    // Display text, e.g. VersionNumber 3 with a null ApprovedOn gives "3". With a
                    // value set it gives "3 - " followed by that value, because ' - ' + null
                    // yields null and ISNULL turns it into ''.
                    dcIDBezeichnung.Expression = "Convert(VersionNumber, 'System.String') + ISNULL(' - ' + ApprovedOn, '') ";
                    dtHilVersion.Columns.Add(dcIDBezeichnung);
                }
            }

            // The view shows only this object's versions, newest first.
            DsDaten.Tables[_DtHilScopeTextZuObjektVersionen].DefaultView.RowFilter = filter;
            DsDaten.Tables[_DtHilScopeTextZuObjektVersionen].DefaultView.Sort = "VersionNumber desc";
        }

        public void GetDatenText(Guid FK_ScopeTextZuObjektVersionen)
        {
            string filter = "FK_ScopeTextZuObjektVersionen = '" + FK_ScopeTextZuObjektVersionen + "'";
            // The texts of a version are fetched only if none of its rows are loaded yet.
            if (!DsDaten.Tables.Contains(_DtScopeTextZuObjekt) || DsDaten.Tables[_DtScopeTextZuObjekt].Select(filter).Length == 0)
                addDsTable(_DtScopeTextZuObjekt, _DtScopeTextZuObjekt, true, true, new string[] {FK_ScopeTextZuObjektVersionen.ToString()});
            DsDaten.Tables[_DtScopeTextZuObjekt].DefaultView.RowFilter = filter;
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                // In the web app a copy named hilScopeTextZuObjekt is added as well. Copy
                // duplicates rows, so edits to the copy do not reach ScopeTextZuObjekt.
                DataTable copy = DsDaten.Tables[_DtScopeTextZuObjekt].Copy();
                copy.TableName = "hilScopeTextZuObjekt";
                this.addDsTable(copy);
            }
        }

        /// <summary>
        /// Looks the version up by primary key, marks it approved and saves at once, so the
        /// approval is not left pending.
        /// </summary>
        public void ApproveVersion(Guid PK_ScopeTextZuObjektVersionen)
        {
            DataRow r = DsDaten.Tables[_DtHilScopeTextZuObjektVersionen].Rows.Find(PK_ScopeTextZuObjektVersionen);
            r["VersionApproved"] = true;
            Update();
        }

        /// <summary>
        /// The new version takes FK_Objekt from the given version and TableName from this instance.
        /// Its remaining columns keep their defaults. It is saved at once, and its key is returned
        /// so the caller can load or filter by it.
        /// </summary>
        public Guid CreateNewVersion(Guid PK_ScopeTextZuObjektVersionen)
        {
            DataRow r = DsDaten.Tables[_DtHilScopeTextZuObjektVersionen].Rows.Find(PK_ScopeTextZuObjektVersionen);

            Guid PK_New = Guid.NewGuid();
            DataRow newRow = DsDaten.Tables[_DtHilScopeTextZuObjektVersionen].NewRow();
            newRow["PK_ScopeTextZuObjektVersionen"] = PK_New; 
            newRow["FK_Objekt"] = r["FK_Objekt"];
            newRow["TableName"] = TableNameObjekt;
            DsDaten.Tables[_DtHilScopeTextZuObjektVersionen].Rows.Add(newRow);

            Update();

            return PK_New;
        }

        /// <summary>
        /// Versions are written before texts, whose FK_ScopeTextZuObjektVersionen refers to a
        /// version row. Both writes share one transaction and are rolled back together on failure.
        /// </summary>
        public void Update()
        {
            IDataAccessObject data;

            data = this.getDataAccessObject("ScopeTextZuObjektVersionen", true);

            IDataAccessObject dataText;

            dataText = getDataAccessObject(_DtScopeTextZuObjekt, true);

            try
            {
                this.BeginnTran();

                data.Update(this.DsDaten.Tables[_DtHilScopeTextZuObjektVersionen]);
                dataText.Update(this.DsDaten.Tables[_DtScopeTextZuObjekt]);

                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
 
        }
     
        #endregion class specifics
        #endregion
    }

    #endregion eine handgeschriebene IDataLib

}
