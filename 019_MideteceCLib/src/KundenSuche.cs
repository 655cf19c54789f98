/*
 * Runs a customer search through the Kunden_Suche access object, with the caller's Sprache and
 * User, and replaces the contents of DsDaten with the result. Update writes the first table of
 * DsDaten back through the KundenSuche access object in a transaction. The meta set is empty and
 * shared by all instances through a static field.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class KundenSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public KundenSuche()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            try
            {
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            // Return Dataset
            DataSet ds = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("Kunden_Suche");
                dao1.Sprache = Sprache;
                dao1.User = this.User;

                ds.Tables.Add(dao1.GetDaten(param));


                // DsDaten is cleared only after the load succeeds, so a failed search leaves the
                // previous result in place.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }



        public void Update()
        {
            // Created before the try, so if this fails no transaction has been opened and nothing
            // needs rolling back.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KundenSuche", true);
            try
            {

                BeginnTran();

                dao.Update(DsDaten.Tables[0]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }




    }
}
