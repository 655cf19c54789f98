/*
 * Lists the inspectors for one person key and web project and switches their active flag in bulk.
 * GetDaten must run first, because UpdateAktivStatus finds rows by primary key in the loaded
 * table. It then saves the whole table in one transaction, rolling back and rethrowing on any
 * error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.Core.Data;
using Midetec.Core.Diagnostics;

namespace Midetec.eCLib.InspectionBodyPortal
{
    public class InspectorManagement : eCDataLib
    {
        public const string DataTableName = "InspectorManagementSearch";

        private readonly Guid _pkPersonKontrollstelle;
        public DataTable DtInspectorManagementSearch => Daten.Tables[DataTableName];
        public int WebprojectId { get; private set; }

        public InspectorManagement(Guid pkPersonKontrollstelle, int webProjectId)
        {
            _pkPersonKontrollstelle = pkPersonKontrollstelle;
            WebprojectId = webProjectId;
        }

        public void GetDaten()
        {
            FillDaten(DataTableName, new[] { _pkPersonKontrollstelle.ToString(), WebprojectId.ToString() });
        }

        public void UpdateAktivStatus(bool aktiv, List<Guid> liPks)
        {
            foreach (Guid pk in liPks)
            {
                // Rows.Find needs a primary key on the loaded table.
                DataRow row = Daten.Tables[DataTableName].Rows.Find(pk);
                row.SetFieldI("Aktiv", aktiv, false);
            }

            // A rollback leaves the Aktiv values already changed in the in-memory rows.
            try
            {
                BeginnTran();
                var daoTable = this.getDataAccessObject(DataTableName);
                daoTable.Update(Daten.Tables[DataTableName]);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

    }
}
