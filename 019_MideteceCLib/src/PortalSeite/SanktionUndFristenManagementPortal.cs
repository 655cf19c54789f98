/*
 * Loads the data of the sanction and deadline management portal for customers. GetDaten reads the
 * table by name with the given parameters and merges the meta data. GetDatenOTCOPortal runs a
 * procedure adapter chosen by module, category and variant for one customer and adds its result
 * table to DsDaten.
 */
using System;
using System.Data;

namespace Midetec.eCLib.PortalSeite
{
    /// <summary>
    /// Klasse für das SanktionUndFristenManagementPortal <br />
    /// (Das Portal, für den Kunden - User ist kein interner Mitarbeiter)
    ///</summary>
    public class SanktionUndFristenManagementPortal : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        //Abfrage der Metadaten
        private static DataSet _dsMeta;
        public const string _SanktionUndFristenManagementPortal = "SanktionUndFristenManagementPortal";

        public const string _SanktionUndFristenManagementPortal_OTCO = "SanktionUndFristenManagementPortal_OTCO";


        protected override DataSet _DsMeta
        {
            get
            {
                return SanktionUndFristenManagementPortal._dsMeta;
            }
            set
            {
                SanktionUndFristenManagementPortal._dsMeta = value;
            }
        }

        /// <summary>
        /// Abfrage der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // Meta data is an empty DataSet, held in a static field shared by every instance.
            DataSet dsMeta = DsMeta = new DataSet();
        }

        public DataTable DtSanktionUndFristenManagementPortal
        {
            get
            {
                return DsDaten.Tables[_SanktionUndFristenManagementPortal];
            }
        }

        /// <summary>
        /// Die SanktionUndFristenManagementPortalDaten für den Otco auslesen.
        /// </summary>
        /// <param name="fk_PersonKunde">Fk_PersonKunde</param>
        public void GetDatenOTCOPortal(Guid fk_PersonKunde)
        {
            // SanktionUndFristenManagementPortal
            BusinessLayerBase.PA.DataAccessProzedurAdapter prozAdapter = this.getProzedurAdapter(Midetec.eCLib.ProzedurAdapter.ProzedurAdapterModul.FristenManagement, Midetec.eCLib.ProzedurAdapter.ProzedurAdapterKategorie.DashboardPortalOTCO, Midetec.eCLib.ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
            // The adapter is cast to DataAccessBaseObject to call GetDaten, so an adapter of
            // another type makes the cast throw. The customer key is passed as its Guid string.
            DataTable daten = ((DataAccessLayerBase.DataAccessBaseObject)prozAdapter).GetDaten(new string[] { fk_PersonKunde.ToString() });

            addDsTable(daten);
        }

        public void GetDaten(string[] param)
        {
            DataTable fristenManagement = this.addDsTable(SanktionUndFristenManagementPortal._SanktionUndFristenManagementPortal, param);
            this.mergeMetadatenToDsDaten();
        }

        public void Update()
        {
        }
    }
}
