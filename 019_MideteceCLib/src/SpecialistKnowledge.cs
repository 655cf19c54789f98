/*
 * Maintains the SpecialistKnowledge list together with its localisations. GetSpecialistKnowledge
 * loads the list, gives new rows negative temporary keys, merges the localisations in as table
 * SpecialistKnowledgeLoc and links both through FK_ST with cascading key updates.
 * GetWerteListenItemsLoc fetches missing localisations for one key on demand, and Update saves the
 * list and then the localisations in one transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

using BusinessLayerBase;
using DataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    /// <summary>Klasse für Leseoperationen auf die professionellen Kenntnisse.
    /// Tabelle für das DataSet vom Typ fix.</summary>
    public class SpecialistKnowledge : eCDataLib, IDataLib
    {
        #region _DsMeta-Slot
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        /// <summary>
        /// Fixed FK_StArt value used both to filter and to query localisations.
        /// </summary>
        const int PK_StArt = 110;
        #endregion

        public const string STR_SpecialistKnowledge = "SpecialistKnowledge";
        public const string STR_SpecialistKnowledgeLoc = "SpecialistKnowledgeLoc";
        public const string STR_WerteListenItemsLoc = "WerteListenItemsLoc";

        #region properties

        public DataTable DT_SpecialistKnowledge
        { get { return DsDaten.Tables[STR_SpecialistKnowledge]; } }

        public DataTable DT_SpecialistKnowledgeLoc
        { get { return DsDaten.Tables[STR_SpecialistKnowledgeLoc]; } }

        #endregion

        #region virtuelle Überschreibungen
        public override void GetMetaDaten()
        {
            DataSet ds = new DataSet();


            // Metadatenspeicherfläche belegen:

            DsMeta = ds;
        }
        #endregion


        public void GetDaten(string[] param)
        {
        }


        public void GetSpecialistKnowledge()
        {
            RegisterAutoSetPK(addDsTable(STR_SpecialistKnowledge, STR_SpecialistKnowledge, true, false));
            // New rows get keys -1, -2, -3 and so on, so they can be told apart before they are
            // saved.
            DT_SpecialistKnowledge.Columns["FK_ST"].AutoIncrement = true;
            DT_SpecialistKnowledge.Columns["FK_ST"].AutoIncrementStep = -1;
            DT_SpecialistKnowledge.Columns["FK_ST"].AutoIncrementSeed = -1;

            // New rows default to true in both flags.
            DT_SpecialistKnowledge.Columns["Kontrollor"].DefaultValue = true;
            DT_SpecialistKnowledge.Columns["Zertifizierer"].DefaultValue = true;


            //Die Localisierungen werden liegen extra im Dataset

            var objWerteListenItemsLoc = getDataAccessObject(STR_WerteListenItemsLoc);
            objWerteListenItemsLoc.SetPrimaryCol = false; //es ist die FK_ST welche in der Select kommt
            var dtWerteListenItemsLoc = objWerteListenItemsLoc.GetDaten();
            // Renamed before Merge, because Merge matches tables by name; this puts the rows into
            // SpecialistKnowledgeLoc instead of a table named WerteListenItemsLoc.
            dtWerteListenItemsLoc.TableName = STR_SpecialistKnowledgeLoc;
            this.DsDaten.Merge(dtWerteListenItemsLoc);

            //und die Relation kommt auch extra zum DataSet

            // Constraints are off before the relation is added, so translation rows without a
            // parent row do not stop it.
            DsDaten.EnforceConstraints = false;
            DataRelation dr = DsDaten.Relations.Add("ST_WertelistenItemsLoc", DT_SpecialistKnowledge.Columns["FK_ST"], DT_SpecialistKnowledgeLoc.Columns["FK_ST"]);
            // Cascade update: if a parent's FK_ST changes, say from -1 to 42, the child
            // localisation rows follow.
            dr.ChildKeyConstraint.UpdateRule = Rule.Cascade;
        }

        public void Update()
        {
            try {
                IDataAccessLayerBase.IDataAccessObject objSpecialistKnowledge = getDataAccessObject(STR_SpecialistKnowledge, true);
                IDataAccessLayerBase.IDataAccessObject objWerteListenItemsLoc = getDataAccessObject(STR_WerteListenItemsLoc, true);

                BeginnTran();


                // The list is written before its localisations, both inside the same transaction.
                objSpecialistKnowledge.Update(DT_SpecialistKnowledge);
                objWerteListenItemsLoc.Update(DT_SpecialistKnowledgeLoc);

                CommitTran();
            }
            catch (Exception ex) {
                RollBackTran();
                throw ex;
            }
        }

        public void GetWerteListenItemsLoc(int PK_ST)
        {
            DataTable dt = DT_SpecialistKnowledgeLoc;
            // The row filter stays on the default view after the call; it is set even for key 0,
            // which then skips the database read.
            dt.DefaultView.RowFilter = string.Format("FK_ST = {0} and FK_StArt = {1}", PK_ST, PK_StArt);

            if (PK_ST != 0)
            {
                // The database is asked only when no localisation for this key and type is loaded
                // yet; the result is merged into the same table.
                if (dt.DefaultView.Count == 0)
                {
                    IDataAccessLayerBase.IDataAccessObject objWerteListenItemsLoc = getDataAccessObject(STR_WerteListenItemsLoc);
                    objWerteListenItemsLoc.SetPrimaryCol = false; //es ist die FK_ST welche in der Select kommt
                    var dtWerteListenItemsLoc = objWerteListenItemsLoc.GetDaten(PK_ST.ToString(), PK_StArt.ToString());
                    dtWerteListenItemsLoc.TableName = STR_SpecialistKnowledgeLoc;
                    this.DsDaten.Merge(dtWerteListenItemsLoc);
                }
            }
        }
    }
}
