/*
 * Data library classes for import tables, each deriving from eCDataLib and implementing IDataLib.
 * KontrolleTempImport and DeliveryTempImport load their tables into DsDaten in GetDaten, and their
 * Suchen and Update methods only work on tables that GetDaten has already put there, so GetDaten
 * must run first. NaturlandImport.Insert works on a DataSet handed in by the caller instead of
 * DsDaten. It commits that DataSet's XmlImportLogging table and then bulk-inserts its four
 * KontrolleTemp tables. Each class keeps its meta DataSet in its own static field, so all
 * instances of one class share it.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    #region eCLib::BioAustriaImport

    public class BioAustriaImport : eCDataLib, IDataLib
    {
        #region Properties

        /// <summary>
        /// Static, so every BioAustriaImport instance reads and replaces the same meta DataSet;
        /// each class in this file declares its own field, so the classes do not share one.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            set { _dsMeta = value; }
            get { return _dsMeta; }
        }

        #endregion Properties

        #region Methods

        public BioAustriaImport()
        {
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

        #region IDataLib Members

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject objXmlImportLogging = getDataAccessObject("XmlImportLogging", true);
            try
            {
                BeginnTran();

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion IDataLib Members

        #endregion Methods
    }

    #endregion Midetec.eCLib::BioAustriaImport

    #region eCLib::KontrolleTempImport

    /// <summary>
    /// Loads a search result over four related temp tables together with KontrolleImport and
    /// XmlImportLogging, and writes all six back in Update.
    /// </summary>
    public class KontrolleTempImport : eCDataLib, IDataLib
    {
        #region Properties

        private static DataSet _dsMeta;

        public event EventHandler OnUpdateRow;

        protected override DataSet _DsMeta
        {
            set { _dsMeta = value; }
            get { return _dsMeta; }
        }

        #endregion Properties

        #region Methods

        public KontrolleTempImport()
        {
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

        #region IDataLib Members

        /// <summary>
        /// Builds all six tables in a fresh DataSet and only then replaces DsDaten's contents, so a
        /// failing query leaves DsDaten untouched. The search param goes to the four temp tables
        /// and to XmlImportLogging, while KontrolleImport is always read with an empty argument
        /// array.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject kontrolleTempImp = getDataAccessObject("KontrolleTempImport");
                IDataAccessLayerBase.IDataAccessObject tierKontrolleTempImp = getDataAccessObject("TierKontrolleTempImport");
                IDataAccessLayerBase.IDataAccessObject flKontrolleTempImp = getDataAccessObject("FlaecheKontrolleTempImport");
                IDataAccessLayerBase.IDataAccessObject kufltierKontrolleTempImp = getDataAccessObject("KulturFlaecheKontrolleTempImport");
                IDataAccessLayerBase.IDataAccessObject objXmlImportLogging = getDataAccessObject("XmlImportLogging");
                IDataAccessLayerBase.IDataAccessObject kontrolleImport = getDataAccessObject("KontrolleImport");

                ds.Tables.Add(kontrolleTempImp.GetDatenSuche(param));
                ds.Tables.Add(tierKontrolleTempImp.GetDatenSuche(param));
                ds.Tables.Add(flKontrolleTempImp.GetDatenSuche(param));
                ds.Tables.Add(kufltierKontrolleTempImp.GetDatenSuche(param));
                ds.Tables.Add(kontrolleImport.GetDaten(new string[0]));
                ds.Tables.Add(objXmlImportLogging.GetDaten(param));

                // Relations look tables and columns up by name, so each data object must return a
                // table named like its data object, with these key columns. Adding a relation this
                // way also adds constraints: the parent key must be unique and every child foreign
                // key must match a parent row, or Add throws.
                ds.Tables["KontrolleTempImport"].ChildRelations.Add("TierKontrolleTempImport", ds.Tables["KontrolleTempImport"].Columns["PK_KontrolleTemp"], ds.Tables["TierKontrolleTempImport"].Columns["FK_KontrolleTemp"]);
                ds.Tables["KontrolleTempImport"].ChildRelations.Add("FlaecheKontrolleTempImport", ds.Tables["KontrolleTempImport"].Columns["PK_KontrolleTemp"], ds.Tables["FlaecheKontrolleTempImport"].Columns["FK_KontrolleTemp"]);
                // KulturFlaecheKontrolleTempImport hangs off FlaecheKontrolleTempImport, which
                // gives a three-level chain under KontrolleTempImport.
                ds.Tables["FlaecheKontrolleTempImport"].ChildRelations.Add("KulturFlaecheKontrolleTempImport", ds.Tables["FlaecheKontrolleTempImport"].Columns["PK_FlaecheKontrolleTemp"], ds.Tables["KulturFlaecheKontrolleTempImport"].Columns["FK_FlaecheKontrolleTemp"]);

                // Clear empties the rows of DsDaten but keeps its tables; Merge then brings in the
                // new rows together with the relations built above.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Adds a further search result to the tables already in DsDaten instead of replacing them;
        /// Merge updates rows with a matching primary key where the table defines one and appends
        /// the rest. Tables that GetDaten has not loaded come back as null from the lookup, and
        /// XmlImportLogging is not reread here.
        /// </summary>
        public void Suchen(string[] param)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject kontrolleTempImp = getDataAccessObject("KontrolleTempImport");
                IDataAccessLayerBase.IDataAccessObject tierKontrolleTempImp = getDataAccessObject("TierKontrolleTempImport");
                IDataAccessLayerBase.IDataAccessObject flKontrolleTempImp = getDataAccessObject("FlaecheKontrolleTempImport");
                IDataAccessLayerBase.IDataAccessObject kufltierKontrolleTempImp = getDataAccessObject("KulturFlaecheKontrolleTempImport");
                IDataAccessLayerBase.IDataAccessObject kontrolleImport = getDataAccessObject("KontrolleImport");

                DsDaten.Tables["KontrolleTempImport"].Merge(kontrolleTempImp.GetDatenSuche(param));
                DsDaten.Tables["TierKontrolleTempImport"].Merge(tierKontrolleTempImp.GetDatenSuche(param));
                DsDaten.Tables["FlaecheKontrolleTempImport"].Merge(flKontrolleTempImp.GetDatenSuche(param));
                DsDaten.Tables["KulturFlaecheKontrolleTempImport"].Merge(kufltierKontrolleTempImp.GetDatenSuche(param));
                DsDaten.Tables["KontrolleImport"].Merge(kontrolleImport.GetDaten(new string[0]));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the temp tables parent before child, following the relations from GetDaten, then
        /// KontrolleImport and XmlImportLogging. No transaction is opened here, so an exception
        /// stops the remaining writes at the failing table.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject kontrolleTempImp = getDataAccessObject("KontrolleTempImport");
            IDataAccessLayerBase.IDataAccessObject tierKontrolleTempImp = getDataAccessObject("TierKontrolleTempImport");
            IDataAccessLayerBase.IDataAccessObject flKontrolleTempImp = getDataAccessObject("FlaecheKontrolleTempImport");
            IDataAccessLayerBase.IDataAccessObject kufltierKontrolleTempImp = getDataAccessObject("KulturFlaecheKontrolleTempImport");
            IDataAccessLayerBase.IDataAccessObject objXmlImportLogging = getDataAccessObject("XmlImportLogging");
            IDataAccessLayerBase.IDataAccessObject kontrolleImport = getDataAccessObject("KontrolleImport");

            kontrolleTempImp.BatchSize = 0;
            tierKontrolleTempImp.BatchSize = 0;
            flKontrolleTempImp.BatchSize = 0;
            kufltierKontrolleTempImp.BatchSize = 0;

            kontrolleTempImp.BatchSize = 0;

            // Only the KontrolleImport object gets raised insert and update command timeouts; the
            // others keep their defaults.
            kontrolleImport.InsCommandTimeout = 600;
            kontrolleImport.UpCommandTimeout = 600;

            kontrolleTempImp.Update(DsDaten.Tables["KontrolleTempImport"]);
            tierKontrolleTempImp.Update(DsDaten.Tables["TierKontrolleTempImport"]);
            flKontrolleTempImp.Update(DsDaten.Tables["FlaecheKontrolleTempImport"]);
            kufltierKontrolleTempImp.Update(DsDaten.Tables["KulturFlaecheKontrolleTempImport"]);
            kontrolleImport.Update(DsDaten.Tables["KontrolleImport"]);
            objXmlImportLogging.Update(DsDaten.Tables["XmlImportLogging"]);
        }

        #endregion IDataLib Members

        #region Private Methods

        private void objDeliveryTempImport_RowUpdating(object sender, IDataAccessLayerBase.RowUpdatingEventArgs e)
        {
            if (OnUpdateRow != null) OnUpdateRow(this, null);
        }

        #endregion Private Methods

        #endregion Methods
    }

    #endregion Midetec.eCLib::KontrolleTempImport

    #region eCLib::NaturlandImport

    public class NaturlandImport : eCDataLib, IDataLib
    {
        #region Properties

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            set { _dsMeta = value; }
            get { return _dsMeta; }
        }

        #endregion Properties

        #region Methods

        public NaturlandImport()
        {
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

        #region IDataLib Members

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Expects ds to hold XmlImportLogging and the four KontrolleTemp tables under exactly
        /// these names. The log table is saved and committed in its own transaction first; the bulk
        /// inserts run after that commit, so if one of them fails the committed log rows remain.
        /// </summary>
        public void Insert(DataSet ds)
        {
            IDataAccessLayerBase.IDataAccessObject objXmlImportLogging = getDataAccessObject("XmlImportLogging", true);
            try
            {
                BeginnTran();
                objXmlImportLogging.Update(ds.Tables["XmlImportLogging"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
            
            BulkInsert(ds.Tables["KontrolleTemp"], "KontrolleTemp", false);
            BulkInsert(ds.Tables["TierKontrolleTemp"], "TierKontrolleTemp", false);
            BulkInsert(ds.Tables["FlaecheKontrolleTemp"], "FlaecheKontrolleTemp", false);
            BulkInsert(ds.Tables["KulturFlaecheKontrolleTemp"], "KulturFlaecheKontrolleTemp", false);

            // Marks every row in ds unchanged after the bulk inserts, so passing the same DataSet
            // to a data object's Update afterwards sends nothing for these rows.
            ds.AcceptChanges();
            
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject objXmlImportLogging = getDataAccessObject("XmlImportLogging", true);
            try
            {
                BeginnTran();

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion IDataLib Members

        #endregion Methods
    }

    #endregion Midetec.eCLib::NaturlandImport

    #region eCLib::XmlImportLogging

    /// <summary>
    /// Loads and saves the XmlImportLogging table on its own.
    /// </summary>
    public class XmlImportLogging : eCDataLib, IDataLib
    {
        #region Properties

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            set { _dsMeta = value; }
            get { return _dsMeta; }
        }


        #endregion Properties

        #region Methods

        public XmlImportLogging()
        {
        }


        #region IDataLib Members

        /// <summary>
        /// Replaces DsDaten's contents with the search result for param; the table must come back
        /// named XmlImportLogging for Update to find it.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject flKontrolleImp = getDataAccessObject("XmlImportLogging");
                ds.Tables.Add(flKontrolleImp.GetDatenSuche(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves pending changes of the XmlImportLogging table in one transaction; on any exception
        /// RollBackTran runs before the exception is rethrown.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject flKontrolleImp = getDataAccessObject("XmlImportLogging", true);
            try
            {

                BeginnTran();

                flKontrolleImp.Update(DsDaten.Tables["XmlImportLogging"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion IDataLib Members

        #endregion Methods
    }

    #endregion Midetec.eCLib::XmlImportLogging

    #region eCLib::DeliveryTempImport

    /// <summary>
    /// Works like KontrolleTempImport, but with a single delivery temp table plus the logging table
    /// and two MengenKontoEinlagerungen tables. It saves all of them in one transaction and reports
    /// row updates through OnUpdateRow.
    /// </summary>
    public class DeliveryTempImport : eCDataLib, IDataLib
    {
        #region Properties

        private static DataSet _dsMeta;

        /// <summary>
        /// Raised once for each RowUpdating event of the DeliveryTempImport data object during
        /// Update, with this instance as sender and null EventArgs.
        /// </summary>
        public event EventHandler OnUpdateRow;

        protected override DataSet _DsMeta
        {
            set { _dsMeta = value; }
            get { return _dsMeta; }
        }

        #endregion Properties

        #region Methods

        public DeliveryTempImport()
        {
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

        #region IDataLib Members

        /// <summary>
        /// Rebuilds DsDaten from four queries. The search param drives DeliveryTempImport and
        /// XmlImportLogging, the ClearUp table is read with no arguments, and
        /// MengenKontoEinlagerungen is read with Guid.Empty as its only argument, independent of
        /// param.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject objDlTempImp = getDataAccessObject("DeliveryTempImport");
                IDataAccessLayerBase.IDataAccessObject objXmlImportLogging = getDataAccessObject("XmlImportLogging");
                IDataAccessLayerBase.IDataAccessObject objMktBuchModelImport = getDataAccessObject("MengenKontoEinlagerungen");
                IDataAccessLayerBase.IDataAccessObject objMktBuchModelImportClearUp = getDataAccessObject("MengenKontoEinlagerungenClearUp");

                ds.Tables.Add(objDlTempImp.GetDatenSuche(param));
                ds.Tables.Add(objXmlImportLogging.GetDaten(param));
                ds.Tables.Add(objMktBuchModelImportClearUp.GetDaten(new string[0]));
                ds.Tables.Add(objMktBuchModelImport.GetDaten(new string[] { Guid.Empty.ToString() }));

                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Merges a new DeliveryTempImport result and a fresh MengenKontoEinlagerungen read into
        /// the tables GetDaten created, leaving the logging and ClearUp tables as they are. Call
        /// GetDaten first, or the table lookups return null.
        /// </summary>
        public void Suchen(string[] param)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject objDlTempImp = getDataAccessObject("DeliveryTempImport");
                IDataAccessLayerBase.IDataAccessObject objMktBuchModelImport = getDataAccessObject("MengenKontoEinlagerungen");
                DsDaten.Tables["DeliveryTempImport"].Merge(objDlTempImp.GetDatenSuche(param));
                DsDaten.Tables["MengenKontoEinlagerungen"].Merge(objMktBuchModelImport.GetDaten(new string[] { Guid.Empty.ToString() }));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// All four tables are written inside one transaction, so either all of them are committed
        /// or RollBackTran undoes them and the exception is rethrown.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject objDlTempImp = getDataAccessObject("DeliveryTempImport", true);
            IDataAccessLayerBase.IDataAccessObject objXmlImportLogging = getDataAccessObject("XmlImportLogging", true);
            IDataAccessLayerBase.IDataAccessObject objMktBuchModelImport = getDataAccessObject("MengenKontoEinlagerungen", true);
            IDataAccessLayerBase.IDataAccessObject objMktBuchModelImportClearUp = getDataAccessObject("MengenKontoEinlagerungenClearUp", true);
            // Attached before the transaction starts, so the handler already fires for rows
            // written by the first Update call.
            objDlTempImp.RowUpdating += new EventHandler<IDataAccessLayerBase.RowUpdatingEventArgs>(objDeliveryTempImport_RowUpdating);
            try
            {
                BeginnTran();
                objDlTempImp.Update(DsDaten.Tables["DeliveryTempImport"]);
                objXmlImportLogging.Update(DsDaten.Tables["XmlImportLogging"]);
                objMktBuchModelImportClearUp.Update(DsDaten.Tables["MengenKontoEinlagerungenClearUp"]);
                objMktBuchModelImport.Update(DsDaten.Tables["MengenKontoEinlagerungen"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion IDataLib Members

        #region Private Methods

        /// <summary>
        /// Forwards each row-updating event as OnUpdateRow; the null check skips raising when
        /// nobody has subscribed.
        /// </summary>
        private void objDeliveryTempImport_RowUpdating(object sender, IDataAccessLayerBase.RowUpdatingEventArgs e)
        {
            if (OnUpdateRow != null) OnUpdateRow(this, null);
        }

        #endregion Private Methods

        #endregion Methods
    }

    #endregion Midetec.eCLib::DeliveryTempImport
}
