/*
 * Loads the groups of one person and splits them into two tables, "SystemGruppenZuPerson" and
 * "FreieGruppenZuPerson". Both are copied from one query result and then filtered by FK_ST. The
 * meta set built by GetMetaDaten is empty, and Update writes nothing.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class AlleGruppenZuPerson : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public AlleGruppenZuPerson()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            // Only the first element is used; a null or empty array throws.
            GetDaten(param[0]);
        }

        public void GetDaten(string PK_Person)
        {
            string[] param = new string[] { PK_Person };

            // On the first load DsDaten takes the DsMeta schema. Later loads clear the existing
            // tables instead.
            if (DsDaten.Tables.Count == 0)
                DsDaten = DsMeta.Copy();
            else
            {
                if (DsDaten.Tables.Contains("AlleGruppenZuPerson"))
                    DsDaten.Tables["AlleGruppenZuPerson"].Clear();
                if (DsDaten.Tables.Contains("SystemGruppenZuPerson"))
                    DsDaten.Tables["SystemGruppenZuPerson"].Clear();
                if (DsDaten.Tables.Contains("FreieGruppenZuPerson"))
                    DsDaten.Tables["FreieGruppenZuPerson"].Clear();
            }

            IDataAccessLayerBase.IDataAccessObject ds = getDataAccessObject("AlleGruppenZuPerson");
            DataTable dt = ds.GetDaten(param);

            DataTable SystemGruppenZuPerson = dt.Copy();
            SystemGruppenZuPerson.TableName = "SystemGruppenZuPerson";

            // AND binds tighter than OR, so this deletes rows with FK_ST 82 and rows with FK_ST 81
            // whose AnzeigePersonTab is false. For example, a row with FK_ST 81 and
            // AnzeigePersonTab true stays here but is removed from FreieGruppenZuPerson, and a row
            // with FK_ST 82 and true goes the other way. A row with FK_ST 81 or 82 and false is
            // removed from both, and any other FK_ST stays in both.
            foreach (DataRow r in SystemGruppenZuPerson.Select("FK_ST=82 or FK_ST = 81 and AnzeigePersonTab = false"))
            {
                r.Delete();
            }
            DataTable FreieGruppenZuPerson = dt.Copy();
            FreieGruppenZuPerson.TableName = "FreieGruppenZuPerson";

            foreach (DataRow r in FreieGruppenZuPerson.Select("FK_ST = 81 or FK_ST = 82 and AnzeigePersonTab = false"))
            {
                r.Delete();
            }
            // AcceptChanges drops the deleted rows for good and marks the rest Unchanged, so the
            // merge carries only the kept rows.
            SystemGruppenZuPerson.AcceptChanges();
            FreieGruppenZuPerson.AcceptChanges();

            DsDaten.Merge(SystemGruppenZuPerson);
            DsDaten.Merge(FreieGruppenZuPerson);
        }

        public void Update()
        {
            try
            {
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
