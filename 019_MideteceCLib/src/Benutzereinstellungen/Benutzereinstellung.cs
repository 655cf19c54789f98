/*
 * Loads and saves the current person's stored form settings through the data access object
 * "BenutzereinstellungenWinForms". Results are merged into DsDaten, and the
 * "Benutzereinstellungen" table is later written back inside a transaction.
 */
using System;

using System.Data;

namespace Midetec.eCLib.Benutzereinstellungen
{
    public class Benutzereinstellung : eCDataLib
    {
        /// <summary>
        /// Static, so the meta data set is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Benutzereinstellung holen mit dem Namen der Form
        /// </summary>
        /// <param name="name"></param>
        public void GetDaten(string name)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("BenutzereinstellungenWinForms", true);
            // Filters on the logged-in person's key and the given form name. The returned rows are
            // merged into DsDaten rather than replacing rows already there.
            DataTable ds = dao.GetDaten(new string[] { Midetec.eCLib.User.PK_Person, name.ToString() });

            DsDaten.Merge(ds);
        }


        /// <summary>
        /// Alle Benutzereinstellungen des Benutzers holen
        /// </summary>
        public void GetDaten()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("BenutzereinstellungenWinForms", true);
            // Passing null in place of the form name asks for every setting of the person.
            DataTable ds = dao.GetDaten(new string[] { Midetec.eCLib.User.PK_Person, null });

            DsDaten.Merge(ds);
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("BenutzereinstellungenWinForms", true);
            try{
            // Update runs between BeginnTran and CommitTran. On any failure the transaction is
            // rolled back and the exception is passed on to the caller.
            BeginnTran();
            dao.Update(DsDaten.Tables["Benutzereinstellungen"]);
            CommitTran();
            }catch(System.Exception ex){
                RollBackTran();
                
                throw ex;
            }
        }
    }
}
