using System;
using System.Data;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class MailConfiguration : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all MailConfiguration instances share one metadata set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public MailConfiguration()
        { }

        /// <summary>
        /// Methode die die Daten der Metadaten Tabellen aus der Datenbank holt.
        /// Die Metadaten Tabellen müssen im DataSet _dsMeta gespeichert werden.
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
                IDataAccessObject dao = getDataAccessObject("MailConfiguration");
                // Mail.LoadSmtpMailConfiguration passes an empty param array to load every
                // setting.
                ds.Tables.Add(dao.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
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
            IDataAccessObject dao = getDataAccessObject("MailConfiguration", true);

            try
            {
                BeginnTran();
                // Only the first table is saved, which after GetDaten is the configuration table.
                dao.Update(DsDaten.Tables[0]);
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
