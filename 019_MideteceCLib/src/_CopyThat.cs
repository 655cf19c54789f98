/*
 * Loads and saves notes. GetMetaDaten loads the note categorisation and note status lookup tables.
 * GetDaten replaces the rows in DsDaten with the Notizen result, without merging in meta tables.
 * Update writes the Notizen table in a transaction, rolling back and rethrowing on failure.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    #region eine handgeschriebene IDataLib

    public class _CopyThat : eCDataLib, IDataLib
    {
        #region class specifics

        public _CopyThat() : base()
        {
        }

        #region DataLib Methoden

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get
            {
                return _CopyThat._dsMeta;
            }
            set
            {
                _CopyThat._dsMeta = value;
            }
        }

        #region Meta

        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();

            DsMeta.Tables.Add(this.GetHilfsDaten("KategorisierungNotizen", true, StDeletedRow.Show));
            DsMeta.Tables.Add(this.GetHilfsDaten("NotizStatus", true, StDeletedRow.Show));



        }

        #endregion Meta

        #region Daten

        public void GetDaten(string[] param)
        {
            // Clear keeps tables but drops their rows, so the merge refills them with this call's
            // result only.
            this.DsDaten.Clear();
            IDataAccessObject data = getDataAccessObject("Notizen");
            this.DsDaten.Merge(data.GetDaten(param));
        }

        #endregion Daten


        #region update

        public void Update()
        {
            IDataAccessObject data;

            data = this.getDataAccessObject("Notizen", true);
            IDataAccessObject dataKat;
            dataKat = this.getDataAccessObject("NotizenKategorie", true);
            try
            {
                this.BeginnTran();

                // Notizen is the only table written inside the transaction.
                data.Update(this.DsDaten.Tables["Notizen"]);

                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
        }

        #endregion update
        #endregion DataLib Methoden

        #endregion class specifics
    }

    #endregion eine handgeschriebene IDataLib
}
