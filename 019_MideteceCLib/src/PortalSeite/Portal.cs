/*
 * Keeps the layout of portlets on a portal page, both as rows of the PortalSeite table in DsDaten
 * and as an in-memory grouping of PortalData by position. GetDaten must run first to load the
 * table for a context portal. readEntries turns the rows into PortalData keyed by page, and
 * einsortieren groups and numbers them per position. CheckEntries and writeEntries push new or
 * changed entries into the table and save them through Update in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Midetec.eCLib.PortalSeite
{
    public class Portal : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Lists per position, filled through the indexer; einsortieren adds to them without
        /// clearing, so entries from earlier calls stay.
        /// </summary>
        Dictionary<PortalData.PostitionEnum, List<PortalData>> portalDaten;
        public Portal()
            : base()
        {
            this.portalDaten = new Dictionary<PortalData.PostitionEnum, List<PortalData>>();
        }

        /// <summary>
        /// Abfrage der Metadaten
        /// </summary>
        private static DataSet _dsMeta;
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


        /// <summary>
        /// aktuelle Metadaten mit _DsMeta abgleichen und bei Änderungen verarbeiten. <br/>
        /// z.B. Fehlende Inhaltstabelle in _DsMeta anlegen.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
            dsMeta.Tables.Add(this.GetHilfsDaten("PortletPosition", eCDataLib.StDeletedRow.Show));
        }

        public DataTable DtPortal
        {
            get
            {
                return DsDaten.Tables[_Portal];
            }
        }

        /// <summary>
        /// Inhalte auf den Seiten
        /// </summary>
        public const string _Portal = "PortalSeite";
        /// <summary>
        /// The getter never returns null: a missing position gets an empty list that is stored, so
        /// adding to the returned list changes the grouping. The setter replaces the list, and a
        /// null value removes the position.
        /// </summary>
        public List<PortalData> this[PortalData.PostitionEnum pos]
        {
            get
            {
                if (this.portalDaten == null)
                    this.portalDaten = new Dictionary<PortalData.PostitionEnum, List<PortalData>>();
                if (!this.portalDaten.ContainsKey(pos))
                    this.portalDaten.Add(pos, new List<PortalData>());
                return this.portalDaten[pos];
            }
            set
            {
                if (this.portalDaten == null)
                    this.portalDaten = new Dictionary<PortalData.PostitionEnum, List<PortalData>>();
                if (this.portalDaten.ContainsKey(pos))
                    this.portalDaten.Remove(pos);
                if (value != null)
                    this.portalDaten.Add(pos, value);
            }
        }

        public void GetDaten(string[] param)
        {
            // param[0] must be a Guid string, otherwise the Guid constructor throws; rows added to
            // the table later get it as FK_PageZuContextPortal by default.
            Guid contextPortalId = new Guid(param[0]);
            DataTable portalTabelle = this.addDsTable(Portal._Portal, param);
            portalTabelle.Columns["FK_PageZuContextPortal"].DefaultValue = contextPortalId;

            this.mergeMetadatenToDsDaten();
        }

        public List<PortalData> CheckEntries(List<PortalData> pages)
        {
            DataTable dt = this.DtPortal;
            DataRow[] rows = dt.Select();
            List<DataRow> affectedRows = new List<DataRow>();
            // Bestehende Einträge muessen im Tabellenobjekt aktualisiert werden. Oder geloescht
            for (int i = 0; i < rows.Length; i++)
            {
                PortalData pd = new PortalData(rows[i]);
                bool found = false;
                for (int j = 0; j < pages.Count; j++)
                {
                    // Entries match on FK_PageZuContext. A matched entry in pages is replaced by
                    // the one read from the table, so stored values win over the incoming ones. A
                    // table row with no match is marked deleted.
                    if (pages[j].FK_PageZuContext == pd.FK_PageZuContext)
                    {
                        pages[j] = pd;
                        found = true;
                        break;
                    }
                }
                if (!found)
                    rows[i].Delete();
            }
            for (int i = 0; i < pages.Count; i++)
            {
                // Only entries without a primary key count as new; writeToDataTable gives them a
                // fresh Guid and adds a row. Example: table rows for pages A and B, called with
                // pages [B, C] where C is new, deletes A, returns the stored B and saves C.
                if (pages[i].PK_PortalSeite == Guid.Empty)
                    pages[i].writeToDataTable(dt);
            }
            this.Update();
            return pages;
        }

        public Dictionary<Guid, PortalData> readEntries()
        {
            DataTable dt = this.DtPortal;
            Dictionary<Guid, PortalData> ret = new Dictionary<Guid, PortalData>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                PortalData pd = new PortalData(dt.Rows[i]);
                // Dictionary.Add throws if two rows share the same FK_PageZuContext.
                ret.Add(pd.FK_PageZuContext, pd);
            }
            return ret;
        }

        public Dictionary<PortalData.PostitionEnum, List<PortalData>> einsortieren(Dictionary<Guid, PortalData> ret)
        {
            foreach (PortalData pd in ret.Values)
            {
                this[pd.Position].Add(pd);
                // Sorting after each add keeps each list ordered by Reihung. Afterwards Reihung is
                // renumbered from 0 per position, so values 10, 30, 20 become 0 for 10, 1 for 20
                // and 2 for 30.
                this[pd.Position].Sort();
            }
            foreach (List<PortalData> list in this.portalDaten.Values)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Reihung = i;
                }
            }

            return this.portalDaten;
        }

        public void writeEntries(params PortalData[] data)
        {
            DataTable dt = this.DtPortal;
            if (dt != null && data != null)
            {
                for (int i = 0; i < data.Length; i++)
                    data[i].writeToDataTable(dt);
            }
            this.Update();
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_Portal, true);
            try
            {
                BeginnTran();
                dao.Update(this.DsDaten.Tables[_Portal]);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }
    }
}
