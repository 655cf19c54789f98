using System;
using System.Linq;
using System.Data;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class MehrsprachigkeitInt : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public MehrsprachigkeitInt()
        { }

        /// <summary>
        /// Methode die die Daten der Metadaten Tabellen aus der Datenbank holt.
        /// Die Metadaten Tabellen müssen im DataSet DsMetaDaten gespeichert werden.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = this.DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode die die Daten aus der Datenbank holt.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject dao = getDataAccessObject("MehrsprachigkeitIntEintraege");
                ds.Tables.Add(dao.GetDaten(param));
                // On the first load the set is filled directly. Later loads only add a record and
                // kind pair if it is not loaded yet, so rows already shown are not replaced.
                if (this.DsDaten.Tables.Count == 0)
                {
                    this.DsDaten.Clear();
                    this.DsDaten.Merge(ds);
                    this.DsDaten.Merge(DsMetaDaten);
                }
                else
                {
                    DataTable dt = this.DsDaten.Tables[0];
                    // param[0] and param[1] are pasted into the filter text as they are, so a
                    // quote inside them breaks the expression.
                    DataRow[] seldr = dt.Select("FK = '" + param[0] + "' and FK_Art = '" + param[1] + "'");
                    if (seldr.Length == 0)
                    {
                        this.DsDaten.Merge(ds);
                        this.DsDaten.Merge(DsMetaDaten);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode um Änderungen in der Datenbank zu speichern.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject("MehrsprachigkeitIntEintraege", true);
                BeginnTran();
                // Saving is skipped when nothing was loaded; the transaction is still committed.
                if (this.DsDaten.Tables.Contains("MehrsprachigkeitIntEintraege"))
                //there is a table in ds so it need update
                dao.Update(this.DsDaten.Tables["MehrsprachigkeitIntEintraege"]);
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
