/*
 * Loads the rows of a certificate monitor search by passing optional search criteria to the data
 * layer, and keeps one table as metadata. GetMetaDaten fills the metadata set from the data access
 * object named CertMonidorSettingCmb. GetDaten adds the result table named _CertMonitorSuche to
 * DsDaten, and DtCertMonitorSuche reads it from there. Update and the IDataLib overload change
 * nothing.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.ServiceModel;
using Midetec.Core.Data;
namespace Midetec.eCLib.CertMonitor
{
    public class CertMonitorSuche: eCDataLib, IDataLib
    {
        #region DataTable-Namen

        public const string _CertMonitorSuche = "CertMonitorSuche";

        #endregion

        #region DataTables
        /// <summary>
        /// Static, so every instance of this class shares one metadata set, and each GetMetaDaten
        /// call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta;}
            set { _dsMeta = value;}
        }

        public CertMonitorSuche()
        { }

        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
            dsMeta.Tables.Add(getDataAccessObject("CertMonidorSettingCmb").GetDaten());
        }

        #endregion

        #region Properties
        public DataTable DtCertMonitorSuche { get { return DsDaten.Tables[_CertMonitorSuche]; } }

        #endregion

        #region Methoden
        #region Methoden aus grafischer Programmierung
        void IDataLib.GetDaten(string[] param)
        {
        }
        #endregion
        #region Öffentliche Methoden (Service)

        /// <summary>
        /// Empty or null text and null flags are passed as null, and set flags become "True" or
        /// "False". For example, bezeichnung "" with isSupplyChain true gives [null, "True", null,
        /// null].
        /// </summary>
        public void GetDaten(string bezeichnung, bool? isSupplyChain, bool? isFlatList, bool? isPublicProfile)
        {
            DataTable dtWkz = addDsTable(_CertMonitorSuche,
                new string[]
                    {
                        string.IsNullOrEmpty(bezeichnung) ? null : bezeichnung,
                        isSupplyChain == null ? null : isSupplyChain.Value.ToString(),
                        isFlatList == null ? null : isFlatList.Value.ToString(),
                        isPublicProfile == null ? null : isPublicProfile.Value.ToString()
                    });
        }

        #endregion



        #region Interne Methoden (kein Service)
        #endregion
        #region nicht öffentlich
        public void Update()
        {
        }
        #endregion
        #endregion

    }
}
