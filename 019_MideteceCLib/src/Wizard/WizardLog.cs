/*
 * Keeps the persisted run state of a wizard for one object. There is one WizardLog row per wizard
 * and object, plus one WizardPageLog row per item holding the item serialized as XML. GetDatenLog
 * must run before GetDatenLogPage: it loads or creates the log row and sets Pk_WizardLog, which
 * the page lookup filters on. LogWizard and LogCurrentItem keep that order. Update writes the log
 * table and then the page table when it is loaded.
 */
using System;
using System.Data;
using System.IO;
using System.Diagnostics;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Wizard;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace Midetec.eCLib.Wizard
{
    public class WizardLog: eCDataLib, IDataLib
    {
        #region const

        public const string _WizardLog     = "WizardLog";
        public const string _WizardPageLog = "WizardPageLog";

        #endregion

        #region properties

        /// <summary>
        /// Static, so one metadata DataSet is shared by all instances of this class.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        #endregion


        #region ctor

        public WizardLog() : base() { }

        #endregion

        #region metaData

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
 
        #endregion

        #region get

        public override void GetMetaDaten()
        {
            // The metadata is an empty DataSet; no lookup tables are loaded for the log.
            System.Data.DataSet dsTemp = this.DsMeta = new System.Data.DataSet();
        }

        public Guid Pk_WizardLog { get; private set; }

        public System.Data.DataTable DtWizardLog
        {
            get { return DsDaten.Tables[_WizardLog]; }
        }



        public System.Data.DataTable DtWizardPageLog
        {
            get { return DsDaten.Tables[_WizardPageLog]; }
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion

        #region update


        /// <summary>
        /// Wenn WizardRT.isAutoSave aktiv ist wird der Zustand persistiert
        /// </summary>
        public void LogWizard(WizardRT w, WizardItem[] items)
        {
            System.Data.DataRow dr = GetDatenLog(w.PK_Wizard, w.FK_Objekt);
            dr["Filter1"] = w.Filter1;
            dr["FK_WizardItem_Current"] = w.CurrentItem.PK_WizardItem;
            dr["WizardData"] = null; //es kann nur im RT Data bestehen

            // Each given item is serialized into its page row; an item without a page row is left
            // out.
            for (int i = 0; i < items.Length; i++)
            {
                LogItem(w, items[i]);
            }
            
            if (w.isAutoSave)
                this.Update();
        }

        /// <summary>
        /// Wenn WizardRT.isAutoSave aktiv ist wird der Zustand persistiert
        /// </summary>
        public void LogCurrentItem(WizardRT w)
        {
            System.Data.DataRow dr = GetDatenLog(w.PK_Wizard, w.FK_Objekt);

            WizardItem wi = w.CurrentItem;
            // Custom menu items are not logged themselves. The walk climbs to the nearest ancestor
            // that is not one, or to the root, and records that item as current.
            while (wi.IsCustomMenueItems && wi.Parent != null)
            {
                wi = wi.Parent;
            }

            dr["FK_WizardItem_Current"] = wi.PK_WizardItem;
            LogItem(w, wi);

            if (w.isAutoSave)
            {
                // A save failure is not rethrown. It is stored on the item as HasError and
                // UpdateError, and a successful attempt leaves UpdateError cleared beforehand.
                try
                {
                    wi.UpdateError = null;
                    this.Update();
                }
                catch (Exception ex)
                {
                    wi.HasError = true;
                    wi.UpdateError = ex.Message;
                }
            }
        }


        public void LogItem(WizardRT w, WizardItem item)
        {
            System.Data.DataRow dr = GetDatenLogPage(w.PK_Wizard, w.FK_Objekt, item.PK_WizardItem);

            if (dr != null)
            {
                // The item is written by DataContractSerializer as UTF-8 XML text. The writer must
                // be flushed and the stream rewound before the text is read back into
                // WizardItemData.
                using (System.IO.MemoryStream s = new MemoryStream())
                {
                    DataContractSerializer ser = new DataContractSerializer(typeof(WizardItem));
                    System.Xml.XmlDictionaryWriter reader = System.Xml.XmlDictionaryWriter.CreateTextWriter(s, System.Text.Encoding.UTF8);
                    
                    ser.WriteObject(reader, item); 
   
                    reader.Flush();
                    s.Position = 0;

                    string itemData;
                    dr["WizardItemData"] = itemData = new StreamReader(s).ReadToEnd();

                    Debug.Assert(!String.IsNullOrEmpty(itemData));
                }

            }
        }


        private System.Data.DataRow GetDatenLog(Guid fk_Wizard, Guid fk_Objekt)
        {
            System.Data.DataTable dtLog = this.DtWizardLog;

            // If the log table is not loaded yet, it is added through addDsTable, with the wizard
            // and object keys as parameters.
            if (dtLog == null)
                dtLog = this.addDsTable(_WizardLog, new string[] { fk_Wizard.ToString(), fk_Objekt.ToString() });

            System.Data.DataRow dr;
            // An empty table means no log exists yet, so a new row with a fresh key is added.
            // Otherwise the first row is reused and its key adopted.
            if (dtLog.Rows.Count == 0)
            {
                dr = dtLog.NewRow();
                Pk_WizardLog = Guid.NewGuid();
                dr["PK_WizardLog"] = Pk_WizardLog;
                dr["FK_Wizard"] = fk_Wizard;
                dr["FK_Objekt"] = fk_Objekt;

                dtLog.Rows.Add(dr);
            }
            else
            {
                dr = dtLog.Rows[0];
                Pk_WizardLog = (Guid)dr["PK_WizardLog"];
            }
            return dr;
        }

        public System.Data.DataRow GetDatenLogPage(Guid fk_Wizard, Guid fk_Objekt, Guid fk_WizardItem)
        {
            Debug.Assert(Pk_WizardLog != Guid.Empty);
            Debug.Assert(DtWizardLog != null && DtWizardLog.Rows.Count > 0);

            System.Data.DataTable dtLogPage;
            // On first use, the page table is added with the log, wizard and object keys and a
            // null fourth parameter.
            if (this.DtWizardPageLog == null) dtLogPage = this.addDsTable(_WizardPageLog, new string[] { Pk_WizardLog.ToString(), fk_Wizard.ToString(), fk_Objekt.ToString(), null });
            else                              dtLogPage = this.DtWizardPageLog;

            // Keys are quoted as strings in the filter expression. The asserts expect exactly one
            // match; when there is none, null is returned and LogItem writes nothing.
            System.Data.DataRow[] drColl = dtLogPage.Select(String.Format("FK_WizardLog = '{0}' and FK_WizardItem = '{1}'", Pk_WizardLog, fk_WizardItem));

            Debug.Assert(drColl.Length == 1);

            if (drColl.Length > 0)
                return drColl[0];
            else return null;
        }



        #endregion

        #region update
        public void Update()
        {
            // Requires the log table to be loaded, as LogWizard and LogCurrentItem ensure. Page
            // rows carry the log key in FK_WizardLog, so the log row is written before them.
            IDataAccessLayerBase.IDataAccessObject dalWizard = this.getDataAccessObject(_WizardLog);

            dalWizard.Update(this.DtWizardLog);

            IDataAccessLayerBase.IDataAccessObject dalGoalsDocValue = this.getDataAccessObject(_WizardPageLog);
            
            if (this.DtWizardPageLog != null)
                 dalGoalsDocValue.Update(this.DtWizardPageLog);
        }
        #endregion


    }
}
