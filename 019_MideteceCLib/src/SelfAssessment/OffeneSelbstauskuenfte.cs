/*
 * Loads the open self-assessments for one person into a single table named by DataTableName.
 * GetDaten works out a mail flag and a relationship user id from the current user, passes them
 * with the person key to FillDaten, then merges the meta data into the loaded data. The meta data
 * set is created empty, and the IDataLib entry points are not implemented.
 */
using System;
using System.Linq;
using DocumentManagerBase;
using ValnoVio.eCInterfaces;
using DocUtil;
using DataAccessLayerBase;
using BusinessLayerBase;
using System.Data;

namespace Midetec.eCLib.SelfAssessment
{
    public class OffeneSelbstauskuenfte : eCDataLib, IDataLib
    {
        #region consts
        public const string DataTableName = "KZAOffeneSelbstauskuenfte";
        public const string _OffeneSelbstauskuenfte = "OffeneSelbstauskuenfte";
        #endregion

        #region static variables
        /// <summary>
        /// Static, so every instance shares one meta data set through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        #endregion static variables

        #region properties
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion properties

        #region Schnittstelleneigenschaften
        public DataTable DtOffeneSelbstauskuenfte
        {
            // DataTableCollection returns null for a missing name, so this is null until GetDaten
            // has filled the table.
            get { return base.Daten.Tables[DataTableName]; }
        }

        #endregion Schnittstelleneigenschaften

        #region methods
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.EnforceConstraints = false;
            DataSet dsMeta = DsMeta;
        }

        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {
            throw new NotImplementedException();
        }
        #endregion IDataLib Members

        

        public void GetDaten(Guid fkPerson)
        {
            // The flag starts from a stored setting, with false passed as the fallback argument.
            bool? mailCheck = LoadEinstellung<bool>("Fristenmanagement.Meldungsempfaenger", false);
            Guid currentRolleId = new Guid("89AFCBE6-A2A8-44FC-A430-4645CCB37050");
            // Any undeleted role row of the current user with this fixed role id forces the flag
            // to false, whatever the setting says.
            DataRow[] drRollen = Ticket.User.Rollen.Select(string.Format("FK_Rolle = '{0}' and Del = 0", currentRolleId));
            if (drRollen.Length > 0)
                mailCheck = false;

            // Uses the parent user's key when one is set, and otherwise parses the user's own
            // PK_User as a Guid.
            Guid relationShipId = Ticket.User.UserConformationParent.PkUser ?? new Guid(Ticket.User.PK_User);

            // The parameter order is person, flag, then relationship id. The nullable flag's
            // ToString gives "True" or "False", or an empty string if it is null.
            FillDaten(DataTableName, new string[3] { 
                fkPerson.ToString(), 
                mailCheck.ToString(),
                relationShipId.ToString()}
                , SearchMethod.Equal);

            mergeMetadatenToDsDaten();
        }

        public void Update()
        {
            throw new NotImplementedException();
        }
        #endregion methods
    }
}
