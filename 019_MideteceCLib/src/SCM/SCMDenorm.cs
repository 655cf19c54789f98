/*
 * Passes certification reorganisation arguments to a stored-procedure adapter on a background
 * task, and only when a given module is switched on in the system settings. ReorgCertMonitor is
 * the entry point: it creates a fresh instance on a worker task, and that instance sends the
 * argument fields as strings to the SCM CertificationDenormReorg adapter.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using BusinessLayerBase.PA;
using DataAccessLayerBase;
using Midetec.eCLib.ProzedurAdapter;
using System.Threading.Tasks;

namespace Midetec.eCLib.SCM
{
    public class SCMDenorm : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the metadata set is shared by every instance of this class rather than kept
        /// per object.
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
        }

        #region IDataLib

        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion IDataLib

        private void GetDaten(SCMDenormReorgArgs args)
        {
            DataAccessProzedurAdapter da = getProzedurAdapter(ProzedurAdapterModul.SCM, ProzedurAdapterKategorie.CertificationDenormReorg, ProzedurAdapterAuspraegung.Standard);
            // The argument order is positional: the literal "1" comes first, then the three keys,
            // VProdukte, and the four settings flags, each turned into a string.
            da.GetDaten("1" //PK
                , args.FK_KDL.ToString()
                , args.FK_Kunde.ToString()
                , args.FK_Produkt.ToString()
                , args.VProdukte.ToString()
                //Einstellungen
                , args.Tiere.ToString()
                , args.FlaechenNutzung.ToString()
                , args.FlaechenNutzungFeldstueck.ToString()
                , args.FeldStueckLandwirt.ToString()
                );
        }

        public static void ReorgCertMonitor(SCMDenormReorgArgs args)
        {
            if (EinstellungenProModul.SysEinstellungen.isModulSet(new Guid("9118CF72-D308-4500-9715-7C0322C650AD")))
                Task.Factory.StartNew(()=> {
                    SCMDenorm x = new SCMDenorm();
                    x.GetDaten(args);
                });
        }

        public void Update()
        {
        }
    }
}
