/*
 * Keeps the group assignments of one person in a table loaded by person key. It answers whether a
 * given group is assigned, adds assignment rows in memory and deletes them. Added rows stay
 * pending until Update, while DeleteGruppe saves at once.
 */
using System;
using System.Data;
using System.Diagnostics;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.eCLib.TypedObjects.DataRows;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;

using System.Linq;

namespace Midetec.eCLib
{
    public class GruppeZuPerson:eCDataLib
    {
        private const string DataTableName = "GruppeZuPersonWithSystem";
        private const string DataTableNameASCOnlyCheck = "GruppeZuPersonDelSel";
        public DataTable DtGruppeZuPersonSystem
        {
            get { return Daten.Tables[DataTableName]; }
        }

        public void GetDaten(Guid pkPerson)
        {
            FillDaten(DataTableName, pkPerson, BusinessLayerBase.BusinessBaseObject.SearchMethod.Exact);
        }

        public bool HasGruppe(Int32 fkGruppe)
        {
            // Select takes a filter expression, so the key is put into the string as a number: 5
            // gives "FK_Gruppe=5". The result is true when at least one row matches.
            return DtGruppeZuPersonSystem.Select("FK_Gruppe=" + fkGruppe).Any<DataRow>();
        }

        public bool HasGruppe(SystemGruppenEnum gruppe)
        {
            int i = (int)gruppe;
            // The enum is cast to its integer value and used in the same filter as the Int32
            // overload.
            return DtGruppeZuPersonSystem.Select("FK_Gruppe=" + i).Any<DataRow>();
        }

        public Guid NewRow(Guid fkPerson, Int32 fkGruppe)
        {
            // The row exists in memory only and gets a new comb Guid key; nothing reaches the
            // database before Update runs.
            GruppeZuPersonSystemRow newRow=new GruppeZuPersonSystemRow(DtGruppeZuPersonSystem.NewRow());
            newRow.PK_GruppeZuPerson = GuidEx.NewCombGuid();
            newRow.FK_Person = fkPerson;
            newRow.FK_Gruppe = fkGruppe;
            DtGruppeZuPersonSystem.Rows.Add(newRow.Row);
            return newRow.PK_GruppeZuPerson;
        }
        public void DeleteGruppe(SystemGruppenEnum gruppe)
        {
            int i = (int)gruppe;
            this.DeleteGruppe(i);
        }
        public void DeleteGruppe(Int32 fkGruppe)
        {
            // Only the first matching row is deleted and saved. When none matches, Debug.Fail
            // reports it in debug builds, and otherwise nothing happens.
            DataRow dr=DtGruppeZuPersonSystem.Select("FK_Gruppe=" + fkGruppe).FirstOrDefault<DataRow>();
            if (dr == null)
                Debug.Fail("Group not found!");
            else
            {
                dr.Delete();
                Update();
            }
        }
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableName, true);
            // The whole table is written in one transaction, which is rolled back on any failure
            // before the exception is thrown again.
            BeginnTran();
            try
            {
                dao.Update(this.DsDaten.Tables[DataTableName]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
