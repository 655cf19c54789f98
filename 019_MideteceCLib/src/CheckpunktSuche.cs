/*
 * Builds a nested tree of checkpoints from one checklist guide for display. GetDaten loads the
 * flat list through CheckListeTree, and PrepareTableTree splits it into one table per depth level
 * linked by DataRelations. It then merges the metadata into DsDaten. Metadata sits in a static
 * DataSet, so every instance shares it.
 */
using System;

using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.Core;

namespace Midetec.eCLib
{
    public class CheckpunktSuche: eCDataLib, IDataLib
    {
        #region DATATABLENAMES
        public const string _CheckpunktSuche = "CheckpunktSuche";        
        #endregion

        #region CONSTRUCTOR
        public CheckpunktSuche()
            : base() { }

        #endregion

        #region META DATEN

        //HINWEIS:  Fuer eine uebergreifende Nutzung und evtl Optimierung sollten die MetaDaten im ein
        //DataSet Instanz liegen (und nicht in jedem Objekt einzeln vorhanden sein).

        private static DataSet _dsMeta;
        /// <summary>
        /// Backed by the static _dsMeta, so a GetMetaDaten call on any instance replaces the
        /// metadata for all instances.
        /// </summary>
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
            DataSet dsMeta = DsMeta = new DataSet();
        }

        #endregion

        #region PROPERTIFIS

        public DataTable DtDataAccesObject
        {
            get
            {
                return this.DsDaten.Tables[CheckpunktSuche._CheckpunktSuche];
            }
        }

        #endregion

        #region INTERFACE IMPLEMENTATION IBL
        void IDataLib.GetDaten(string[] param)
        {
        }
        #endregion

        public DataTable GetDaten(Guid fk_Leitfaden, String lfSprache)
        {

            // Asks CheckListeTree for checkpoint entries only (NurCheckpunkte) of the given guide
            // and language.
            System.Data.DataTable dtdataResult = new CheckListeTree().GetDaten(fk_Leitfaden, CheckListeTree.ChecklisteTreeArt.NurCheckpunkte, lfSprache);
            dtdataResult = this.PrepareTableTree(dtdataResult);


            mergeMetadatenToDsDaten();
            return dtdataResult;
        }

        /// <summary>
        /// Builds the levels of the tree. The full table is added first, and its top rows are those
        /// whose FK_VorGaenger equals FK_Leitfaden. Each pass collects the children of the previous
        /// level into a new table named CheckpunktSuche1, CheckpunktSuche2 and so on, and links it
        /// with a relation from PK_Checkliste to FK_Vorgaenger. Rows with Art 2 are not expanded
        /// further. The loop ends at the first level with no rows, and that empty table is never
        /// added. Example: top row X has children A and B, so A and B land in CheckpunktSuche1, and
        /// A's children land in CheckpunktSuche2.
        /// </summary>
        public DataTable PrepareTableTree(DataTable dt)
        {
            dt.TableName = CheckpunktSuche._CheckpunktSuche;
            int counter;

            //----
            //Ebene 1 - alle oberen Knoten
            //----

            DsDaten.EnforceConstraints = false;

            dt = base.addDsTable(dt);

            DataTable dtParent = dt;
            counter = 1;
            DataTable dtCurrent = createChildTable(dt, dt.Select("FK_VorGaenger = FK_Leitfaden", "EintragIndex"),
                "FK_Vorgaenger", "PK_Checkliste", counter++);

            while (dtCurrent.Rows.Count > 0)
            {
                //----
                //Ebene 2 - alle unteren Knoten
                //----
                dtCurrent = base.addDsTable(dtCurrent, true, false, false); //merge


                // A parent table that already has a child relation, for example from an earlier
                // call, gets no second one.
                if (dtParent.ChildRelations.Count == 0)
                    dtParent.ChildRelations.Add(new DataRelation(dtParent.TableName + "Rel", dtParent.Columns["PK_Checkliste"], dtCurrent.Columns["FK_Vorgaenger"]));

                dtParent = dtCurrent;
                dtCurrent = createChildTable(dt, dtParent.Select("Art <> 2", "EintragIndex"), "FK_Vorgaenger", "PK_Checkliste", counter++);
            }




            DsDaten.EnforceConstraints = true;
            // The filter leaves only the top rows visible in the default view; deeper levels are
            // reached through the relations.
            dt.DefaultView.RowFilter = "FK_VorGaenger = FK_Leitfaden";
            
            return dt;
        }

        /// <summary>
        /// Clones only the schema, then imports, for each parent in the given order, every row of
        /// dtAll whose foreign key equals that parent's key, sorted by EintragIndex.
        /// </summary>
        public DataTable createChildTable(DataTable dtAll, DataRow[] parentRows, string fk_ColName, string pk_colName, Int32 counter)
        {


            DataTable dt = dtAll.Clone();
            dt.TableName = dtAll.TableName + counter.ToString();
            for (int i = 0; i < parentRows.Length; i++)
            {


                // The key is quoted in the filter, so the comparison works for Guid or string key
                // columns.
                DataRow[] childRows = dtAll.Select(
                    string.Format("{0} = '{1}'", fk_ColName, parentRows[i][pk_colName]), "EintragIndex");
                for (int j = 0; j < childRows.Length; j++)
                {
                    dt.ImportRow(childRows[j]);

                } 
                                                          
            }
            // Imported rows keep their old row state; AcceptChanges sets them to Unchanged so that
            // no update treats them as new.
            dt.AcceptChanges();
            return dt;
        }

        #region INTERFACE IMPLEMENTATION IBL

        public void Update()
        {

        }

        #endregion
    }
}
