/*
 * Gives the evaluation form cached CheckListeTree objects, one per Leitfaden key. The first
 * request for a key loads the tree and adds Checked and Ignore columns to its first two tables.
 * Later requests return that same object, so changes made to it stay until the cache is replaced
 * through HashTableTree. GetMetaDaten, GetDaten and Update add no data.
 */
using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.Core;
namespace Midetec.eCLib.Auswertungen
{
    /// <summary>
    /// Klassenbeschreibung für Fragebogen Datenzugriff
    /// </summary>
    public class AuswertungKommentarKontrollpunkte : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region PrivateProperty
        /// <summary>
        /// Datenschema für Fragebogen
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// The static backing field means every instance shares one metadata DataSet.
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
        #endregion
        #region Constructor
        #endregion
        #region PublicMethods
        /// <summary>
        /// Metadaten für Formularanlage bereit stellen
        /// </summary>
        /// <remarks>Datenanalyse, Formular-ID als Integer, DA-Methode zum Laden der Daten, Übergabeparameter und Bezeichnung des erzeugten DataSets als string[] im Aufruf</remarks>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                #region Tabellen
                #region DropDowns
                #endregion
                #region Formularkopf
                #endregion
                #endregion
                #region Formularbasisdaten
                #endregion
                #region Relations
                #endregion
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Daten für eCert-Formular liefern
        /// </summary>
        /// <param name="param">Daten für das Formular die über die GetDaten des IBuGojblayers geliefert werden</param>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                // The merged DataSet is new and empty, so DsDaten gains no tables or rows here.
                base.DsDaten.Merge(ds);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Daten in die Datenbank zurückschreiben
        /// </summary>
        public void Update()
        {

        }

        #region GetSwichNodesData

        public CheckListeTree GetChecklisteTree(string fk_Leitfaden)
        {
            CheckListeTree clcheckListeTree=null;

            // The cache is created on first use, and again whenever HashTableTree has been set to
            // null.
            if (_htTree == null)
                _htTree = new System.Collections.Hashtable();
            
            // Hashtable compares string keys by exact value, so keys that differ only in case get
            // separate trees. A null key makes Contains throw.
            if (!_htTree.Contains(fk_Leitfaden))
            {
                clcheckListeTree = new CheckListeTree();

                clcheckListeTree.GetDaten(new string[] { fk_Leitfaden });

                // Both tables get the columns, with 3 and true passed for Checked and 4 and false
                // for Ignore. This runs only on the first load, since a cached tree already has
                // the columns.
                InsertCheckedColumn(clcheckListeTree.DsDaten.Tables[0], "Checked", 3, true);
                InsertCheckedColumn(clcheckListeTree.DsDaten.Tables[1], "Checked", 3, true);

                InsertCheckedColumn(clcheckListeTree.DsDaten.Tables[0], "Ignore", 4, false);
                InsertCheckedColumn(clcheckListeTree.DsDaten.Tables[1], "Ignore", 4, false);
                

                _htTree.Add(fk_Leitfaden,clcheckListeTree);
            }

            return ((CheckListeTree)_htTree[fk_Leitfaden]);
        }

        #endregion

        #endregion

        /// <summary>
        /// Lets callers replace or clear the per-Leitfaden cache. Setting it to null makes the next
        /// GetChecklisteTree call build a fresh tree for each key it is asked for.
        /// </summary>
        public System.Collections.Hashtable HashTableTree
        {
            get { return _htTree; }
            set { _htTree = value; }
        }
        private System.Collections.Hashtable _htTree = null;
    }
}
