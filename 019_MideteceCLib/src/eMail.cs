using System;
using System.Data;

namespace Midetec.eCLib 
{
    /// <summary>
    /// Objekt für EmailVersand
    /// </summary>
    public class eMail : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region StaticDatasets

        /// <summary>
        /// Static, shared by all eMail instances.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// statisches DataSet
        /// </summary>
        protected override DataSet _DsMeta 
        {  get { return _dsMeta; }
           set{_dsMeta = value;} }
        
        #endregion StaticDatasets

        #region constructors

        public eMail()
            : base()
        { }

        #endregion constructors

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Creates a throwaway instance so callers need no object of their own.
        /// </summary>
        public static string getE_MailFromPerson(Guid pk_Person)
        {
            eMail ml = new eMail();
            return ml.getE_Mail(pk_Person);
        }

        /// <summary>
        /// Liefert die DatenTable
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public void GetDaten(string[] param)
        {
            DataSet dsTemp = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dalEmail = getDataAccessObject("Get_eMail");
                dalEmail.Sprache = Sprache;
                dalEmail.User = this.User;

                dsTemp.Tables.Add(dalEmail.GetDaten(param));

                // Clear keeps the schema and drops only the rows, so the following Merge fills the
                // same tables.
                DsDaten.Clear();
                DsDaten.Merge(dsTemp); //Merge ist wichtig, denn nach dem Update wird das DS gelöscht, das Schema bleibt aber erhalten.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Liefert die E-Mail-Adresse der Person
        /// </summary>
        /// <param name="pk_Person"></param>
        /// <returns></returns>
        public string getE_Mail(Guid pk_Person)
        {
            IDataAccessLayerBase.IDataAccessObject dalEmail = getDataAccessObject("Get_eMail");
            dalEmail.Sprache = Sprache;
            dalEmail.User = User;

            // Only the first row is used; with no row the result is an empty string.
            using (DataTable dt = dalEmail.GetDaten(new string[] { pk_Person.ToString() }))
            {
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0]["Kontakt"].ToString();
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Aktualisiert die Daten in der DB.
        /// </summary>
        public void Update()
        {
            //get dal object for each table
            IDataAccessLayerBase.IDataAccessObject dalEmail = getDataAccessObject("eMail", true);

            // update dataset
            try
            {
                // begin transaction
                BeginnTran();

                // Only the first table of DsDaten is saved; merged metadata tables are not sent.
                dalEmail.Update(DsDaten.Tables[0]);

                // commit transaction
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();

                throw e;
            }
        }
    }
}
