using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using DataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.eCDal;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;

namespace Midetec.eCLib
{
    /// <summary>
    /// Radius search for persons and addresses; read-only.
    /// </summary>
    public class Umkreissuche : eCDataLib, IDataLib
    {
        #region fields
        public const string DataTableUmkreissuche = "Umkreissuche";

        public const string DataTableUmkreissucheAdresse = "UmkreissucheAdresse";

        static DataSet _dsMeta;
        #endregion //fields

        #region constructor, destructor

        public Umkreissuche()
        {
            // The Umkreissuche table is cleared automatically before each reload; the address
            // result table is not.
            AutoClearDataTables = new[] { DataTableUmkreissuche };       
        }

        #endregion // consctructor, destructor

        public DataTable DtUmkreissuche
        {
            get
            {
                // Reads from Daten, while DtFilter reads from DsDaten.
                return Daten.Tables[DataTableUmkreissuche];
            }
        }

        public DataTable DtUmkreissucheAdresse
        {
            get
            {
                return Daten.Tables[DataTableUmkreissucheAdresse];
            }
        }

        /// <summary>
        /// Meta, statische Metadaten des Objekts
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        #region public Methods
        /// <summary>
        /// "Get" of the meta data from the database by name parameter
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            DsMeta.Tables.Add(GetHilfsDaten("AdressArt", StDeletedRow.Hide));
            
            DataTable dtEinheit = new DataTable("Einheit");
            dtEinheit.AddColumn("PK_Einheit", typeof(string));
            dtEinheit.AddColumn("Bezeichnung", typeof(string));

            // The enum name serves as both key and display text, so renaming a member changes
            // stored keys.
            dtEinheit.PrimaryKey = new DataColumn[] { dtEinheit.Columns[0] };

            foreach (MidetecGoogleMaps.GapConvention.GapConventionEnum enumItem in Enum.GetValues(typeof(MidetecGoogleMaps.GapConvention.GapConventionEnum)))
            {
                DataRow dr = dtEinheit.NewRow();
                dr["PK_Einheit"] = enumItem.ToString();
                dr["Bezeichnung"] = enumItem.ToString();

                dtEinheit.Rows.Add(dr);
            }

            DsMeta.Tables.Add(dtEinheit);
        }

        /// <summary>
        /// the table with the filter data (it contians only one filter-row)
        /// </summary>
        public DataTable DtFilter
        {
            get
            {
                return DsDaten.Tables["FilterTable"];
            }
        }

        /// <summary>
        /// returns the only row from the table
        /// </summary>
        public DataRow FilterRow
        {
            get
            {
                // Throws if the filter table has no rows.
                return DtFilter.Rows[0];
            }
        }

        /// <summary>
        /// generic "Get" of the interface, no data loaded here
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
            
        }

        /// <summary>
        /// "Update" not supported
        /// </summary>
        public void Update()
        {
            // Saving is not possible; callers must not call Update.
            throw new NotSupportedException();
        }


        /// <summary>
        /// Get die Daten umkreissuche der Personen
        /// </summary>
        /// <param name="pkPersonUrsprung"></param>
        /// <param name="fkPersonen"></param>
        /// <param name="distanzInKm"></param>
        /// <returns></returns>
        public DataTable GetDaten(Guid pkPersonUrsprung, Guid[] fkPersonen, int? distanzInKm)
        {
            List<IDataAccessLayerBase.ProzedurParameter> prParam = new List<IDataAccessLayerBase.ProzedurParameter>();
            prParam.Add(new IDataAccessLayerBase.ProzedurParameter("@FK_PersonUrsprung", pkPersonUrsprung));
            // The person keys are joined with "|"; an empty array gives an empty string.
            prParam.Add(new IDataAccessLayerBase.ProzedurParameter("@FK_Personen", string.Join("|", fkPersonen)));
            // A null distance is passed through as it is, without a default here.
            prParam.Add(new IDataAccessLayerBase.ProzedurParameter("@DistanzInKm", distanzInKm));

            var dataAccess = getDataAccessObject(DataTableUmkreissuche);
            DataTable dtResult = dataAccess.GetDaten(prParam.ToArray());
            dtResult = addDsTable(dtResult);
            return dtResult;
        }

        /// <summary>
        /// Get die Daten Umkreissuche der Adressen
        /// </summary>
        /// <param name="pkAdresse"></param>
        /// <param name="fkAdressen"></param>
        /// <param name="distanzInM"></param>
        /// <returns></returns>
        public DataTable GetAdressDaten(Guid pkAdresse, Guid[] fkAdressen, int? distanzInM)
        {
            // The address list goes through a print job id instead of a joined string.
            int printJobId = PreparePrintJob(new List<Guid>(fkAdressen));
            List<IDataAccessLayerBase.ProzedurParameter> prParam = new List<IDataAccessLayerBase.ProzedurParameter>();
            prParam.Add(new IDataAccessLayerBase.ProzedurParameter("@PK_AdresseUrsprung", pkAdresse));
            prParam.Add(new IDataAccessLayerBase.ProzedurParameter("@PrintJobId", printJobId));
            // This distance is in metres, while the person search uses kilometres.
            prParam.Add(new IDataAccessLayerBase.ProzedurParameter("@DistanzInM", distanzInM));

            var dataAccess = getDataAccessObject(DataTableUmkreissucheAdresse);
            DataTable dtResult = dataAccess.GetDaten(prParam.ToArray());
            dtResult = addDsTable(dtResult);
            return dtResult;
        }

        /// <summary>
        /// Prüft, ob die Latitude und Longitude in den jeweils im in der Google Map darstellbaren Einheiten sind.
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <returns></returns>
        public bool LatLngValid(decimal lat, decimal lng)
        {
            // The bounds are inclusive, the same as Adresse.LatLngValid.
            if (lat < -90 || lat > 90) return false;
            else if (lng < -180 || lng > 180) return false;
            else return true;
        }
        #endregion // public Methodes
    }
}
