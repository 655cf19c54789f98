/*
 * Loads the STVerknuepfungsart rows together with their localized child rows, links the two tables
 * by a relation, and writes both back in one transaction. GetMetaDaten fills the class-wide meta
 * set with the language list. GetDaten combines the two fetched tables with DsMetaDaten in
 * DsDaten. Update writes DsDaten's first two tables by position, so it relies on GetDaten having
 * placed the parent table before the child table.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Zusammenfassende Beschreibung für STVerknuepfungsartLoc.
    /// </summary>
    public class STVerknuepfungsartLoc : eCDataLib, IDataLib
    {
        #region private


        /// <summary>
        /// Static, so the meta set is shared by every instance of this class rather than held per
        /// object.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion


        public STVerknuepfungsartLoc()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetAlleSprachen("Sprachen"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet dsAllgemein = new DataSet();
            try
            {
                //selektieren STVerknuepfungsart
                IDataAccessObject doSTVerknuepfungsart = getDataAccessObject("STVerknuepfungsart");
                doSTVerknuepfungsart.Sprache = this.Sprache;
                doSTVerknuepfungsart.User = base.User;

                //selektieren STVerknuepfungsartLoc
                IDataAccessObject doSTVerknuepfungsartLoc = getDataAccessObject("STVerknuepfungsartLoc");
                doSTVerknuepfungsartLoc.Sprache = this.Sprache;
                doSTVerknuepfungsartLoc.User = base.User;

                //getDaten 
                dsAllgemein.Tables.Add(doSTVerknuepfungsart.GetDaten(param));
                dsAllgemein.Tables.Add(doSTVerknuepfungsartLoc.GetDaten(param));
                // Ties each child's FK_STVerknuepfungsart to a parent's PK_STVerknuepfungsart;
                // this Add overload also creates constraints, so a child row whose key has no
                // parent makes the call throw.
                dsAllgemein.Relations.Add("STVerknuepfungsartZuSTVerknuepfungsartLoc",
                    dsAllgemein.Tables["STVerknuepfungsart"].Columns["PK_STVerknuepfungsart"],
                    dsAllgemein.Tables["STVerknuepfungsartLoc"].Columns["FK_STVerknuepfungsart"]);

                //Übernahme in den Allgemeinen DataSet
                DsDaten.Clear();
                // Clearing first drops rows from an earlier load, so after the merges DsDaten
                // holds only this call's data plus the meta tables.
                DsDaten.Merge(dsAllgemein);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            try
            {
                IDataAccessObject doSTVerknuepfungsart = getDataAccessObject("STVerknuepfungsart", true);
                IDataAccessObject doSTVerknuepfungsartLoc = getDataAccessObject("STVerknuepfungsartLoc", true);
                // The parent table is written before the child table in the same transaction, and
                // a failure in either rolls back both.
                BeginnTran();
                doSTVerknuepfungsart.Update(DsDaten.Tables[0]);
                doSTVerknuepfungsartLoc.Update(DsDaten.Tables[1]);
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
