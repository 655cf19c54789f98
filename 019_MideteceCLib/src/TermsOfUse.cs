/*
 * Manages terms-of-use documents and the records of them kept per person. GetDaten and
 * GetDatenSuche replace DsDaten with a list or a search result. The Guid overload loads a person's
 * record for one document and, if one exists, the default-language text of its template, and it
 * keeps the template key in PK_Vorlage. Update saves the TermsOfUseForUser table, and
 * TermsOfUseUser returns the document keys recorded for a person.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class TermsOfUse : eCDataLib, IDataLib
    {
        public const String _TermsOfUse = "TermsOfUse";
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta{
            get { return _dsMeta; }
            set { _dsMeta = value;}
        }

        /// <summary>
        /// Set only by GetDaten(Guid, Guid) when a matching row exists; otherwise it stays the
        /// empty Guid.
        /// </summary>
        private Guid pk_Vorlage;

        public Guid PK_Vorlage
        {
            get { return pk_Vorlage; }
        }

        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
                    
           
            // Runs outside any try block, so a failing fetch leaves DsDaten already emptied.
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject doWDodiesnte = getDataAccessObject(_TermsOfUse);
            DsDaten.Merge(doWDodiesnte.GetDaten(param));
            
          
        }

        public void GetDaten(Guid PK_Perosn, Guid PK_TermsOfUseDocument)
        {
            // The client IP from the current ticket is passed along with the person and document
            // keys.
            DataTable dtTerms = addDsTable("TermsOfUseForUser", PK_Perosn.ToString(), PK_TermsOfUseDocument.ToString(), BusinessBaseObject.Ticket.IP);
            if (dtTerms.Rows.Count > 0)
            {
                // Only the first row is used, and Guid.Parse throws if FK_Vorlage does not hold a
                // valid Guid.
                pk_Vorlage = Guid.Parse(dtTerms.Rows[0]["FK_Vorlage"].ToString());
                
                Vorlage vorlage = new Vorlage();
                vorlage.GetDaten(pk_Vorlage, Guid.Empty, "", 3029230, "", 0, "", 0);

                DataRowView datarow = vorlage.CreateLanguageTextDefault(BusinessBaseObject.Ticket.Sprache, Guid.Empty);
                // The schema is cloned and only this one row is imported, so just the
                // default-language text is added, not the whole language table.
                DataTable dtLang = datarow.DataView.Table.Clone();
                dtLang.ImportRow(datarow.Row);
                this.addDsTable(dtLang, false, false, false);
            }
            
        }

        public void GetDatenSuche(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject doWDodiesnte = getDataAccessObject(_TermsOfUse);
                ds.Tables.Add(doWDodiesnte.GetDatenSuche(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject doTermsOfUseUser = getDataAccessObject("TermsOfUseForUser", true);

            try
            {
                BeginnTran();

                doTermsOfUseUser.Update(DsDaten.Tables["TermsOfUseForUser"]);

                this.CommitTran();

            }
            catch
            {
                this.RollBackTran();
                // A bare throw rethrows after the rollback and keeps the original stack trace.
                throw;
            }
        }

        private List<Guid> getAllTermsOfUse(Guid PK_Peron)
        {
            List<Guid> lstTermsOfUse = new List<Guid>();
            DataTable dt = this.addDsTable("TermsOfUseForUser", PK_Peron.ToString());
            foreach (DataRow row in  dt.Rows)
	        {
                // Every row must carry a parseable PK_TermsOfUseDocument; otherwise Guid.Parse
                // throws and no list is returned.
                lstTermsOfUse.Add(Guid.Parse(row["PK_TermsOfUseDocument"].ToString()));
	        }

            return lstTermsOfUse;
        }


        public static List<Guid> TermsOfUseUser(Guid PK_Person)
        {
            // A new instance is created on each call, so results are not cached between calls.
            TermsOfUse tou = new TermsOfUse();
            return tou.getAllTermsOfUse(PK_Person);
        }
    }
}
