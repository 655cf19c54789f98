/*
 * Loads the Taetigkeiten rows directly into DsDaten and writes the first table back in a
 * transaction. Its meta set holds one MidetecAbteilung helper table, which GetDaten does not merge
 * into DsDaten.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCDal;

namespace Midetec.eCLib
{
    /// <summary>
    /// Zusammenfassende Beschreibung für Taetigkeiten.
    /// </summary>
    public class Taetigkeiten : eCDataLib, IDataLib
    {
        #region private
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public Taetigkeiten()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            // A new set replaces the shared static meta set on every call, so the helper table is
            // fetched again each time.
            DsMeta.Tables.Add(GetHilfsDaten("MidetecAbteilung", true, StDeletedRow.Show));
        }

        public void GetDaten(string[] param)
        {
            // Clearing before the merge drops rows from an earlier load.
            DsDaten.Clear();
            IDataAccessObject doTaetigkeiten = getDataAccessObject("Taetigkeiten");
            //Merge den Daten Set
            DsDaten.Merge(doTaetigkeiten.GetDaten(param));
        }


        public void Update()
        {
            try
            {
                IDataAccessObject doTaetigkeiten = getDataAccessObject("Taetigkeiten", true);
                BeginnTran();

                doTaetigkeiten.Update(DsDaten.Tables[0]);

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
