/*
 * Maintains the groupings between value lists, which are parent types and their child entries.
 * GetMetaDaten loads the parent list, with a "nothing selected" row added, and the full child list
 * from the same WerteListen data access object. GetDatenParent loads the items of one parent and
 * narrows the child list to the type tied to that parent. GetDatenChild loads StZuSt links per
 * parent on demand and merges later loads into the existing table. Update saves the links inside a
 * transaction.
 */
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib.OptionsFormulare
{
    public class WertelistenGruppierung : eCDataLib, IDataLib
    {
        #region Properties 
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        #endregion

        #region Constructors

        public WertelistenGruppierung()
        {
        }
        #endregion
        
        #region Methods

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            IDataAccessObject daStArt = getDataAccessObject("WerteListen");
            // The two boolean strings are positional arguments of the WerteListen query. The child
            // list below uses the same object without arguments.
            DataTable dtSTART = daStArt.GetDaten(new[] { bool.FalseString, bool.TrueString });
            // The "nothing selected" row is added before the table is renamed and stored, so the
            // parent selection offers an empty choice.
            InsertRowForNothingSelected(dtSTART);
            dtSTART.TableName = "hilStArtParent";
            DsMeta.Tables.Add(dtSTART);

            DataTable dtStArtChild = daStArt.GetDaten();
            dtStArtChild.TableName = "hilStArtChild";

            DsMeta.Tables.Add(dtStArtChild);
        }

        //hilStArt 
        public void GetDatenParent(int FK_STArtparent)
        {
            addDsTable("WerteListenItems", "STParent", true, FK_STArtparent.ToString(), bool.FalseString);

            // "1=2" matches no rows, so a parent of 0 or below leaves the child list empty.
            string strFilterNSIStart = "1=2";

            if (FK_STArtparent > 0)
            {
                // This needs GetMetaDaten to have run and hilStArtParent to have a primary key.
                // The id has to exist there, or drStart is null and the next line throws.
                DataRow drStart  = DsMeta.Tables["hilStArtParent"].Rows.Find(FK_STArtparent);

                // Shows only the child type named by the selected parent's FK_STArtParent. With a
                // value of 7, for example, the filter is "PK_STArt = 7".
                strFilterNSIStart = "PK_STArt = " + drStart["FK_STArtParent"];
            }

            DsMeta.Tables["hilStArtChild"].DefaultView.RowFilter = strFilterNSIStart;
        }

        //DsDaten nsiStZuSt
        public void GetDatenChild(int FK_StParent,int FK_STArtChild)
        {
            // The first call creates StZuSt from the query. Later calls go through the merge
            // branch and query only for parents that have no rows yet.
            if (!DsDaten.Tables.Contains("StZuSt"))
                addDsTable("StZuSt", FK_StParent.ToString(), FK_STArtChild.ToString());

            else
            {
                string selectStZust = "FK_STParent = " + FK_StParent;
                DataRow[] rows = DsDaten.Tables["StZuSt"].Select(selectStZust);
                if (rows.Length == 0)
                {
                    IDataAccessObject daStZuSt = getDataAccessObject( "StZuSt");
                    // Merge adds the new rows to the existing StZuSt table, so links loaded for
                    // earlier parents stay in place.
                    DsDaten.Merge(daStZuSt.GetDaten(FK_StParent.ToString(), FK_STArtChild.ToString()));
                }

                DsDaten.Tables["StZuSt"].DefaultView.RowFilter = selectStZust;
            }
        }

        #endregion
        #region IDataLib Members

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
            IDataAccessObject daSTzuST = getDataAccessObject("STzuSt", true);
            try
            {
                BeginnTran();

                daSTzuST.Update(DsDaten.Tables["STzuSt"]);

                CommitTran();
            }
            catch (System.Exception err)
            {
                RollBackTran();
                throw err;
            }
        }
        #endregion

    }
}
