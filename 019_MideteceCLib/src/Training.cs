/*
 * Loads a training with its related tables and saves it. GetDaten(string[]) and GetDatenSuche each
 * fill DsDaten from one Training query, while GetDaten(Guid) fills Training, TrainingKDL and
 * TrainingToPerson by primary key. Update first rebuilds FK_KDls on the first Training row from
 * the TrainingKDL rows marked JaNein. It then saves Training, and TrainingToPerson when
 * TrainingKDL is loaded, in one transaction.
 */
using System;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using IDataAccessLayerBase;
using IBusinessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class Training : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;


        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDatenLeer("TrainingOrganizer", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("TrainingStatus", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("TrainingLocation", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("TrainingSubject", StDeletedRow.Show));
        }

        public void GetDaten(string[] param)
        {
            // Cleared first, so tables from an earlier load are not mixed with the new result.
            DsDaten.Clear();
            IDataAccessObject ida = getDataAccessObject("Training");
			DsDaten.Merge(ida.GetDaten(param));
        }

        public void GetDaten(Guid pk_Training)
        {
            DsDaten.Clear();
            this.FillDaten("Training", pk_Training, BusinessBaseObject.SearchMethod.PrimaryKey);
            this.FillDaten("TrainingKDL", pk_Training, BusinessBaseObject.SearchMethod.PrimaryKey);
            this.FillDaten("TrainingToPerson", pk_Training, BusinessBaseObject.SearchMethod.PrimaryKey);
        }

        public void GetDatenSuche(string[] param)
        {
            DsDaten.Clear();
            IDataAccessObject ida = getDataAccessObject("Training");
            DsDaten.Merge(ida.GetDatenSuche(param));
        }

        public void Update()
        {
            IDataAccessObject ida = getDataAccessObject("Training", true);
            IDataAccessObject ida1 = getDataAccessObject("TrainingToPerson", true);

            if (DsDaten.Tables.Contains("TrainingKDL"))
            {
                string s = "";
                // Selected keys are sorted ascending and joined with no separator between them, so
                // the string depends only on which rows are marked. Training must have at least
                // one row for the comparison below.
                var rows = DsDaten.Tables["TrainingKDL"].Select("JaNein=true", "PK_Konzertdienstleistung");
                foreach (var item in rows)
                {
                    s += "" + item["PK_Konzertdienstleistung"];
                }
                // Written only when the value differs, so an unchanged selection leaves the row's
                // state as it is.
                if (Convert.ToString(DsDaten.Tables["Training"].Rows[0]["FK_KDls"]) != s)
                    DsDaten.Tables["Training"].Rows[0]["FK_KDls"] = s;
            }

            try
            {
                BeginnTran();
                ida.Update(DsDaten.Tables["Training"]);
                // TrainingToPerson is saved only when TrainingKDL is present, which is the case
                // after GetDaten(Guid).
                if (DsDaten.Tables.Contains("TrainingKDL"))
                    ida1.Update(DsDaten.Tables["TrainingToPerson"]);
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
