/*
 * Holds the organisation record. GetMetaDaten and GetDaten fetch the Organisation table into
 * DsMeta, the two properties read its first row, and getOrganisationRow returns that row with an
 * optional reload. Update saves DsDaten's first table. SetTicketToOrganisationPerson sets a new
 * static Ticket from the organisation's person and language, which ObjektEdit.GetLanguage reads
 * for its mode.
 */
using System;
using System.Data;
using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IBusinessLayerBase.Authentication;

namespace Midetec.eCLib
{
    public class Organisation : eCDataLib, IDataLib
    {
        #region Properties

        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return Organisation._dsMeta; }
            set { Organisation._dsMeta = value; }
        }
        #endregion

        public string OrganisationName
        {
            get
            {
                DataTable dt = DsMeta.Tables["Organisation"];

                // Returns an empty string when the table is missing or has no rows; a DBNull value
                // also becomes empty through Convert.ToString.
                if (dt != null && dt.Rows.Count > 0)
                    return Convert.ToString(dt.Rows[0]["Organisation"]);
                else
                    return string.Empty;

            }
        }

        public string OrganisationSprache
        {
            get
            {
                DataTable dt = DsMeta.Tables["Organisation"];

                if (dt != null && dt.Rows.Count > 0)
                    return Convert.ToString(dt.Rows[0]["Sprache"]);

                else
                    return string.Empty; 
            }
        }
        #endregion

        #region Methods

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet result = DsMeta;

            result.Tables.Add(getDataAccessObject("Organisation").GetDaten());
        }

        public void GetDaten()
        {
            GetDaten(null);
        }

        /// <summary>
        /// param is ignored. The metadata table is emptied first because Merge only adds or updates
        /// rows, so rows gone from the database would otherwise remain.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            DataTable dt = DsMeta.Tables["Organisation"];

            if (dt != null)
                dt.Clear();

            DsMeta.Merge(getDataAccessObject("Organisation").GetDaten());
            DsDaten.Merge(DsMeta);
        }

        /// <summary>
        /// Needs GetMetaDaten or GetDaten to have run and at least one row to exist; otherwise dt
        /// or Rows[0] throws. With reload, the row is fetched again and DsDaten is refreshed too.
        /// </summary>
        public DataRow getOrganisationRow(bool reload)
        {
            DataTable dt = DsMeta.Tables["Organisation"];

            if (reload)
            {
                dt.Clear();

                dt.Merge(getDataAccessObject("Organisation").GetDaten());
                DsDaten.Merge(DsMeta);
            }

            return dt.Rows[0];
        }

        public void Update()
        {
            IDataAccessObject Organisation_DA = getDataAccessObject("Organisation", true);

            try
            {
                BeginnTran();

                Organisation_DA.Update(DsDaten.Tables[0]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void SetTicketToOrganisationPerson()
        {
            Guid pk_person = Guid.Empty;
            string sprache = string.Empty;;

            DataTable dt = DsMetaDaten.Tables["Organisation"];

            // Without organisation data, the ticket gets Guid.Empty and an empty language. With
            // it, a blank Sprache falls back to DE-AT, and a DBNull person key makes the cast
            // throw.
            if (dt != null && dt.Rows.Count > 0)
            {
                pk_person = (Guid)dt.Rows[0]["FK_Person_Organisation"];                
                sprache = dt.Rows[0]["Sprache"].ToString();
                if (string.IsNullOrWhiteSpace(sprache))
                    sprache = "DE-AT";
            }

            BusinessBaseObject.Ticket = new TicketExt(pk_person, sprache);
        }

        #endregion
    }
}
