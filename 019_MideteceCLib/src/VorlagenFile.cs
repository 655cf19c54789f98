/*
 * Handles VorlagenFile and VorlagenFileType data for one FK_Vorlage key, together with the
 * documents those rows select. GetMetaDaten fills the shared lookup DataSet. GetDatenVorlage reads
 * the hilVorlagenFileSource and hilVorlagenFileDateSource tables from DsMeta, so the lookups must
 * be loaded first. It loads both tables, creates a default VorlagenFile row when none exists, and
 * uses column defaults to point new type rows at that row. Update saves both tables in one
 * transaction. The remaining methods turn the StZuStFilter lookup into a cached map from grouping
 * to types, drop documents that the VorlagenFileLink query doesn't return, and collect SourceSafer
 * files for a set of object keys.
 */
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using ValnoVio.eCInterfaces;
using DocumentManagerBase;
using System;
using System.Collections.Generic;
using System.Data;
using IDataAccessLayerBase;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class VorlagenFile : eCDataLib, IDataLib
    {
        /// <summary>
        /// Holds object keys per source kind; CalculateFiles picks one list by the
        /// VorlagenFileSource value and ignores the other two.
        /// </summary>
        public class VorlagenFileSourceKeys
        {
            public List<Guid> PersonKeyList = new List<Guid>();
            public List<Guid> DeadlineKeyList = new List<Guid>();
            public List<Guid> OrderKeyList = new List<Guid>();
        }

        /// <summary>
        /// The keys overload of CalculateFiles handles Person, CorrectiveAction and
        /// InspectionOrder, while the Guid[] overload also handles TextTemplate.
        /// </summary>
        public enum VorlagenFileSource
        {
            None = 0,
            TextTemplate = 1,
            Person = 3156443,
            CorrectiveAction = 3156444,
            InspectionOrder = 3156445
        }

        /// <summary>
        /// Static, so the lookup tables are shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region IDataLib Members
        public VorlagenFile()
            : base()
        {
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDaten("VorlagenFileDateSource", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("VorlagenFileLinkType", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("VorlagenFileSource", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("Systemfilekategorien", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("EinheitGueltigkeitZertifikat", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("DocumentWebStatus", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("FiletypeGrouping", StDeletedRow.Show));

                ds.Tables.Add(getDataAccessObject("DocumentVorlagen").GetDaten());
                // The sort applies only to the DefaultView; the table's rows keep their load
                // order.
                ds.Tables["DocumentVorlagen"].DefaultView.Sort = "DocumentBezeichnung";
                InsertRowForNothingSelected(ds.Tables["DocumentVorlagen"]);

                ds.Tables.Add(getDataAccessObject("StZuStFilter").GetDaten("94"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void GetDaten(string[] param)
        {
            // keine Verwendung
        }

        public void GetDatenVorlage(Guid FK_Vorlage)
        {
            try
            {
                IDataAccessObject da = getDataAccessObject("VorlagenFile");
                IDataAccessObject da1 = getDataAccessObject("VorlagenFileType");
                // The tables are added rather than merged, so a second call on the same instance
                // would try to add a table name that is already present and throw.
                this.DsDaten.Tables.Add(da.GetDaten(FK_Vorlage.ToString()));
                this.DsDaten.Tables.Add(da1.GetDaten(FK_Vorlage.ToString()));
                RegisterAutoSetPK(DT_VorlagenFile);
                RegisterAutoSetPK(DT_VorlagenFileType);
                // With no stored row, one is created with a new comb key, the first source from
                // the lookup if it has any rows, the given key and a fixed link type, so Rows[0]
                // below always exists.
                if (DT_VorlagenFile.Rows.Count == 0)
                {
                    DataRow dr = DT_VorlagenFile.NewRow();
                    dr["PK_VorlagenFile"] = GuidEx.NewCombGuid();
                    if (DsMeta.Tables["hilVorlagenFileSource"].Rows.Count > 0)
                        dr["FK_VorlagenFileSource"] = DsMeta.Tables["hilVorlagenFileSource"].Rows[0]["PK_ST"];
                    dr["FK_Vorlagen"] = FK_Vorlage;
                    dr["FK_VorlagenFileLinkType"] = 3158981;
                    DT_VorlagenFile.Rows.Add(dr);
                }
                // New type rows default to the key of the first VorlagenFile row. The other
                // defaults are 0 or Guid.Empty, so new rows don't start with DBNull in these
                // columns.
                DT_VorlagenFileType.Columns["FK_VorlagenFile"].DefaultValue = DT_VorlagenFile.Rows[0]["PK_VorlagenFile"];
                DT_VorlagenFileType.Columns["FK_SystemFileArt"].DefaultValue = 0;
                DT_VorlagenFileType.Columns["FK_Perioden"].DefaultValue = 0;
                DT_VorlagenFileType.Columns["FK_FileTypeGrouping"].DefaultValue = 0;
                DT_VorlagenFileType.Columns["FK_DocumentTemplate"].DefaultValue = Guid.Empty;
                DT_VorlagenFileType.Columns["FK_DocumentStatus"].DefaultValue = 0;
                // The date source default is set only when the lookup has rows; otherwise the
                // column keeps the default it already had.
                if (DsMeta.Tables["hilVorlagenFileDateSource"].Rows.Count > 0)
                    DT_VorlagenFileType.Columns["FK_VorlagenFileDateSource"].DefaultValue = DsMeta.Tables["hilVorlagenFileDateSource"].Rows[0]["PK_ST"];
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        public void Update()
        {
            try
            {
                IDataAccessObject da = getDataAccessObject("VorlagenFile", true);
                IDataAccessObject da1 = getDataAccessObject("VorlagenFileType", true);
                // Both tables are saved in one transaction, VorlagenFile first and then the type
                // rows that carry its key in FK_VorlagenFile; any failure rolls both back.
                this.BeginnTran();
                da.Update(DT_VorlagenFile);
                da1.Update(DT_VorlagenFileType);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        public DataTable DT_VorlagenFile
        {
            get { return DsDaten.Tables["VorlagenFile"]; }
        }

        public DataTable DT_VorlagenFileType
        {
            get { return DsDaten.Tables["VorlagenFileType"]; }
        }

        public DataTable DtStZuStFilter
        {
            get { return DsMetaDaten.Tables["StZuStFilter"]; }
        }
        /// <summary>
        /// Built on the first GetFileTypesPerGrouping call and then kept for the life of the
        /// instance, so later changes to StZuStFilter are not seen.
        /// </summary>
        Dictionary<int, List<int>> dictStZuStFilter;
        /// <summary>
        /// Erstellt aus DsMeta => SourceSaferFiltertypes eine Liste der Filetypes nach Grouping
        /// </summary>
        /// <param name="fk_Grouping"></param>
        /// <returns></returns>
        public List<int> GetFileTypesPerGrouping(int fk_Grouping)
        {
            // Rows in which either value is 0 or less are skipped, and a type is listed once per
            // grouping. Example: rows (5,10), (5,10), (5,11) and (0,12) give {5: [10, 11]}.
            if (dictStZuStFilter == null)
            {
                Dictionary<int, List<int>> dict = new Dictionary<int, List<int>>();
                DataRow[] rows = DtStZuStFilter.Select();
                for (int i = 0; i < rows.Length; i++)
                {
                    int fk_gr = rows[i].FieldI<int>("FK_Grouping");
                    int fk_st = rows[i].FieldI<int>("FK_ST");
                    if (fk_gr > 0 && fk_st > 0)
                    {
                        List<int> list = new List<int>();
                        if (dict.ContainsKey(fk_gr))
                        {
                            list = dict[fk_gr];
                        }
                        else
                        {
                            dict[fk_gr] = list = new List<int>();
                        }
                        if (!list.Contains(fk_st))
                            list.Add(fk_st);
                    }
                }
                dictStZuStFilter = dict;
            }
            // A known grouping returns the cached list itself, so a caller that changes it changes
            // the cache; an unknown grouping gets a new empty list.
            if (dictStZuStFilter.ContainsKey(fk_Grouping))
                return dictStZuStFilter[fk_Grouping];
            return new List<int>(0);
        }

        /// <summary>
        /// Sends the key and all document keys joined with '|' in one query, then removes each
        /// document whose PK_Document is missing from the result. Rows.Find needs a primary key on
        /// the returned table and throws without one.
        /// </summary>
        public void FilterFiles(Guid PK_Vorlagen, DataTable dtDocuments)
        {
            IDataAccessObject dao = getDataAccessObject("VorlagenFileLink");
            // Select() takes a snapshot array, so removing rows from dtDocuments inside the loop
            // doesn't disturb the iteration.
            DataRow[] rows = dtDocuments.Select();
            DataTable dt = dao.GetDaten(PK_Vorlagen.ToString(),
                String.Join("|", rows.Select(dr => dr["PK_Document"].ToString())));

            foreach (DataRow dr in rows)
            {
                if (dt.Rows.Find(dr["PK_Document"]) == null)
                    dtDocuments.Rows.Remove(dr);
            }
        }

        /// <summary>
        /// Any other source, None and TextTemplate included, returns null.
        /// </summary>
        public DataTable CalculateFiles(VorlagenFileSource fileSource, VorlagenFileSourceKeys keys)
        {
            switch (fileSource)
            {
                case VorlagenFileSource.Person:
                    return CalculateFiles(fileSource, keys.PersonKeyList.ToArray());

                case VorlagenFileSource.InspectionOrder:
                    return CalculateFiles(fileSource, keys.OrderKeyList.ToArray());

                case VorlagenFileSource.CorrectiveAction:
                    return CalculateFiles(fileSource, keys.DeadlineKeyList.ToArray());
            }
            return null;
        }

        /// <summary>
        /// Runs one SourceSafer query per key and gathers the results: the first result is copied
        /// and later ones are merged into it. An empty array returns null. For None, no query is
        /// made for a key, but the table is still copied or merged. Merge combines rows by primary
        /// key when the table has one and appends them otherwise.
        /// </summary>
        public DataTable CalculateFiles(VorlagenFileSource fileSource, Guid[] FK_Objekt_Arr)
        {
            SourceSafer ss = new SourceSafer();
            DataTable dt = null;
            foreach (Guid pj in FK_Objekt_Arr)
            {
                switch (fileSource)
                {
                    case VorlagenFileSource.Person:
                        ss.GetDaten(null, null, null, null, null, null, null, null, null,
                            pj.ToString(), null, null, false, null, null, null, null, "0",
                            FilemanagerFormKey.PersonWizard);
                        break;
                    case VorlagenFileSource.InspectionOrder:
                        ss.GetDaten(null, null, null, null, null, null, null, null, null,
                            pj.ToString(), null, null, false, null, null, null, null, "0",
                            FilemanagerFormKey.SDPruefungsaufträge);
                        break;
                    case VorlagenFileSource.CorrectiveAction:
                        ss.GetDaten(null, null, null, null, null, null, null, null, null,
                            pj.ToString(), null, null, false, null, null, null, null, "0",
                            FilemanagerFormKey.Fristen);
                        break;
                    case VorlagenFileSource.TextTemplate:
                        ss.GetDaten(null, null, null, null, null, null, null, null, null,
                            pj.ToString(), null, null, false, null, null, null, null, "0",
                            FilemanagerFormKey.TextTemplate);
                        break;
                }
                // Copy gives dt its own schema and rows, apart from ss.DtSourceSaferFiles, which
                // the next iteration reads again.
                if (dt == null)
                    dt = ss.DtSourceSaferFiles.Copy();
                else
                    dt.Merge(ss.DtSourceSaferFiles);


            }
            return dt;
        }

        #endregion
    }
}
