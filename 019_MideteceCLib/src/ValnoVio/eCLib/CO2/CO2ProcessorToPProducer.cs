/*
 * Loads, edits and saves the rows of the CO2ProcessorToPProducer table together with SystemGruppe
 * rows. IsProcessor and IsPProducer read and set the JaNein flags of the SystemGruppe rows for
 * groups 3072982 and 3072993. GetDatenSuche fills both tables with the same parameters, and Update
 * writes both back in one transaction.
 */
using BusinessLayerBase;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using System;
using System.Data;
using System.Web;

namespace ValnoVio.eCLib.CO2
{
    /// <summary>
    /// einstellung t erstkunde 
    /// </summary>
    public class CO2ProcessorToPProducer : eCDataLib, IDataLib
    {
        public static string TABLENAME = "CO2ProcessorToPProducer";
        public static string TABLENAME_SYSGRUPPE = "SystemGruppe";

        public CO2ProcessorToPProducer() { }

        public CO2ProcessorToPProducer(DataSet daten): this()
        {
            Daten = daten;
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }
        protected override DataSet _DsMeta { get; set; }
        public void GetDaten(string[] param)
        {
            //leer
        }
        /// <summary>
        /// Aufruf durch Merge und Update
        /// </summary>
        public void Update()
        {
            // Initalize Dataaccessobjects
            IDataAccessObject daoCO2ProcessorToPProducer = getDataAccessObject(TABLENAME, true);
            IDataAccessObject daoSysGrupe = getDataAccessObject(TABLENAME_SYSGRUPPE, true);

            BeginnTran();
            try
            {
                // Both tables are saved in one transaction, so a failure in either rolls back the
                // other.
                daoCO2ProcessorToPProducer.Update(DsDaten.Tables[TABLENAME]);
                daoSysGrupe.Update(DsDaten.Tables[TABLENAME_SYSGRUPPE]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        public void GetDatenSuche(string[] param)
        {
            // The group rows are loaded with the enum's default search method and the main rows
            // with List; the meta data is merged in afterwards.
            FillDaten(TABLENAME_SYSGRUPPE, param, default(BusinessBaseObject.SearchMethod));
            FillDaten(TABLENAME, param, BusinessBaseObject.SearchMethod.List);
            Daten.Merge(MetaDaten);
        }        

        public bool IsProcessor
        {
            get
            {
                // True only when a row of that group has JaNein = 1; a missing Daten or group
                // table gives false.
                return hasGroup(3072982);
            }
            set
            {
                //eines muss immer true sein (default ist false beim laden der gruppen)
                setGroup(3072982, value);
                // Setting either property sets the other group to the opposite value: IsProcessor
                // = true turns 3072982 on and 3072993 off, so IsPProducer then reads false.
                setGroup(3072993, !value);
            }
        }
        public bool IsPProducer
        {
            get
            {
                return hasGroup(3072993);
            }
            set
            {
                //eines muss immer true sein (default ist false beim laden der gruppen)
                setGroup(3072993, value);
                setGroup(3072982, !value);
            }
        }
        private bool hasGroup(int gruppe)
        {
            bool b = false;
            if (Daten != null && Daten.Tables.Contains(TABLENAME_SYSGRUPPE))
                b = Daten.Tables[TABLENAME_SYSGRUPPE].Select(String.Format("FK_Gruppe = {0} and JaNein = 1", gruppe)).Length>0;
            return b;
        }
        private void setGroup(int gruppe, bool enabled)
        {
            // Looks for a row of the group already holding the wanted value. Only when none exists
            // is the flag written, and then on the first row of that group, which must exist.
            DataRow[] rows = Daten.Tables[TABLENAME_SYSGRUPPE].Select(String.Format("FK_Gruppe = {0} and JaNein = {1}", gruppe, enabled));
            if (rows.Length == 0)
                Daten.Tables[TABLENAME_SYSGRUPPE].Select(String.Format("FK_Gruppe = {0}", gruppe))[0]["JaNein"] = enabled;
        }
    }
}
