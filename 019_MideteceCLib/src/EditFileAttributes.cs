/*
 * Supports bulk edits of document attributes and lists the file types allowed for a set of
 * selected documents. UpdateAttributes turns each optional attribute into a Set flag plus a value.
 * It bulk-inserts the document keys with one new ID and the current user into
 * FileAttributteSammelzuordnung, then calls that data access object with the parameters, passing
 * the same ID. The two Filter methods read the form-to-type mapping and the type list from a new
 * SourceSafer's metadata, then add a filtered copy of the type list to DsDaten. The lookup tables
 * loaded by GetMetaDaten are held in a static DataSet shared by all instances.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using DocumentManagerBase;
using BusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class EditFileAttributes : eCDataLib, IDataLib
    {
        private static System.Data.DataSet _dsMeta;


        protected override System.Data.DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            ds.Tables.Add(
                GetHilfsDatenLeer("DocumentWebStatus", StDeletedRow.Show)
            );
            ds.Tables.Add(
                GetHilfsDatenLeer("Dokumentpruefstatus", StDeletedRow.Show)
            );
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Get all selectable system file types for the accessing site eg. DocumentPage, FileManagerPage or SourceSaferPage
        /// </summary>
        public DataSet GetDaten(FilemanagerFormKey formKey)
        {
            SourceSafer ss = new SourceSafer();
            addDsTable(ss.FilterSystemFileArtenForWebGrid(formKey));
            return DsDaten;
        }
        /// <summary>
        /// Both keys are passed as strings, and an omitted pkUserLogin is sent as Guid.Empty.
        /// Returns true only when more than one row comes back; zero or one row gives false.
        /// </summary>
        public bool GetDatenPersonInContextKonCheckZuPersonZuLieferant(Guid personContext, Guid pkUserLogin = new Guid())
        {
            DataTable tbl = addDsTable("PersonInContextKonCheckZuPersonZuLieferant", new string[] { personContext.ToString(), pkUserLogin.ToString() });
            return tbl.Rows.Count > 1;
        }

        /// <summary>
        /// Reads the table left by the method above without querying again, and returns false if
        /// that method has not run on this instance.
        /// </summary>
        public bool HasPersonInContextKonCheckZuPersonZuLieferantMoreThanOne()
        {
            if (DsDaten.Tables.Contains("PersonInContextKonCheckZuPersonZuLieferant"))
                return DsDaten.Tables["PersonInContextKonCheckZuPersonZuLieferant"].Rows.Count > 1;

            return false;
        }


        public void Update()
        {
        }

        public struct SelectedDocuments
        {
            public Guid PK_Document { get; set; }
            public int FK_FilemanagerForm { get; set; }
        }

        public void UpdateAttributes(List<Guid> _Documents, int fk_Systemfileart, DateTime betreffDatum, Guid fk_Person, int personModus, string betreff, int fk_DocumentWebStatus, int fk_PruefStatus, string anmerkung)
        {
            Guid id = Guid.NewGuid();
            Guid _id = id;
            List<Guid> _documents = _Documents;
            // When betreffDatum is MinValue, DateTime.Now is sent as @BetreffDatum, but
            // @SetBetreffDatum is false.
            ProzedurParameterCollection param = new ProzedurParameterCollection
            {
                {"@ID", id },
                {"@SetSystemfileart",fk_Systemfileart>-1},
                {"@Systemfileart",fk_Systemfileart},

                { "@SetBetreffDatum",(betreffDatum!=DateTime.MinValue)},
                { "@BetreffDatum",(betreffDatum!=DateTime.MinValue)?betreffDatum:DateTime.Now},

                { "@SetPerson",((!Guid.Empty.Equals(fk_Person) && personModus>0))},
                { "@PersonModus",personModus},
                { "@FK_Person",fk_Person},

                { "@SetBetreff",(betreff!=null)},
                { "@Betreff",(betreff)},
                { "@SetDocumentWebStatus",(fk_DocumentWebStatus>-1)},
                { "@DocumentWebStatus",fk_DocumentWebStatus},
                { "@SetPruefStatus",(fk_PruefStatus>-1)},
                { "@PruefStatus",fk_PruefStatus},
                { "@SetAnmerkung",(anmerkung!=null)},
                { "@Anmerkung",(anmerkung)},
            };

            this.UpdateAttributes(_id, _documents, param);
        }

        /// <summary>
        /// Every row gets the same ID and FK_User from the column defaults, so the loop only sets
        /// PK_Document. this.User must parse as a Guid, or new Guid throws before anything is
        /// inserted. An empty list inserts no rows, but the data access call still runs.
        /// </summary>
        public void UpdateAttributes(Guid ID, List<Guid> _Documents, ProzedurParameterCollection param)
        {

            DataTable bulkTable = new DataTable();
            DataColumn dc = new DataColumn("ID", typeof(System.Guid));
            dc.DefaultValue = ID;
            bulkTable.Columns.Add(dc);
            bulkTable.Columns.Add("PK_Document", typeof(System.Guid));
            dc = new DataColumn("FK_User", typeof(System.Guid));
            dc.DefaultValue = new Guid(this.User);
            bulkTable.Columns.Add(dc);

            DataRow row;
            foreach (Guid pk_Documents in _Documents)
            {
                row = bulkTable.NewRow();
                row["PK_Document"] = pk_Documents;
                bulkTable.Rows.Add(row);
            }

            // The rows are inserted before the call below, so they already exist when it runs with
            // the same @ID.
            base.BulkInsert(bulkTable, "FileAttributteSammelzuordnung", false);

            IDataAccessObject myFileAttributteSammelzuordnungDao = base.getDataAccessObject("FileAttributteSammelzuordnung");
            myFileAttributteSammelzuordnungDao.GetDaten(param);
        }
        /// <summary>
        /// Keeps only the file types that every selected document's form both shows and allows for
        /// upload. data starts as the matches for the first document and is intersected with each
        /// later one using FK_STCustomComparer. For example, forms allowing {1,2,3} and {2,3,5}
        /// leave {2,3}. Rows of the copied type list whose PK_ST is not in that result are then
        /// deleted, and the rest is added to DsDaten and returned as its default view.
        /// </summary>
        public DataView FilterSystemfilearten(List<SelectedDocuments> documents)
        {
            System.Collections.Generic.List<DataRow> data = null;

            SourceSafer ss = new SourceSafer();
            DataTable hilFilemanagerToST = ss.DsMetaDaten.Tables["hilFileManagerFormToST"];
            // Copied, so the deletions below do not touch the SourceSafer metadata table.
            DataTable hilSTDaten = ss.DsMetaDaten.Tables["hilSystemfilekategorien"].Copy();
            bool filetypeMandatory = this.LoadEinstellung<bool>("FileManager.FiletypeMandatory", false);
            foreach (var item in documents)
            {
                var temp = hilFilemanagerToST.AsEnumerable()
                    .Where(dr => Convert.ToInt32(dr["FK_FilemanagerForm"]) == item.FK_FilemanagerForm)
                    .Where(dr => Convert.ToBoolean(dr["ShowFileType"]))
                    .Where(dr => Convert.ToBoolean(dr["UploadFileType"]))
                    .ToList();
                if (data == null) data = temp;
                else data = data.Intersect(temp, new FK_STCustomComparer()).ToList();
            }
            // Select() returns a separate array of all rows, so marking rows deleted during the
            // loop does not disturb the iteration.
            DataRow[] blocked = hilSTDaten.Select();
            for (int i = 0, rows = blocked.Length; i < rows; i++)
            {
                var blockedItem = blocked[i];
                int fk_ST = blockedItem.Field<int>("PK_ST");
                DataRow exists = data.Find(dr => Convert.ToInt32(dr["FK_ST"]) == fk_ST);
                if (exists == null)
                    blockedItem.Delete();
            }
            // AcceptChanges removes the rows marked Deleted, leaving only the allowed types.
            hilSTDaten.AcceptChanges();
            mergeMetadatenToDsDaten();

            var returntable = addDsTable(hilSTDaten).DefaultView;
            return returntable;
        }
        public struct DefaultFiletype
        {
            public int PK_ST { get; internal set; }
            public string Bezeichnung { get; internal set; }
        }
        /// <summary>
        /// _formKeys holds formKeyForm plus each document's form, each form once. For formKeyForm,
        /// each uploadable type is set to 1. For any other form, only types already in the
        /// dictionary are incremented, so a count is the number of forms allowing that type. A type
        /// is marked uploadable only when its count equals the number of distinct forms. For
        /// example, with forms 10 (types 1,2) and 20 (type 2), the counts are 1→1 and 2→2, so only
        /// type 2 is uploadable. The return value is the number of listed types.
        /// </summary>
        public int FilterSystemfileartenFormkey(int formKeyForm, List<SelectedDocuments> documents, Guid fkPerson, out DefaultFiletype defST)
        {
            mergeMetadatenToDsDaten();
            SourceSafer ss = new SourceSafer();
            DataTable hilFilemanagerToST = ss.DsMetaDaten.Tables["hilFileManagerFormToST"];
            DataTable hilSTDaten = ss.DsMetaDaten.Tables["hilSystemfilekategorien"];
            // Clone copies the schema, including the primary key that Rows.Find relies on, but no
            // rows.
            DataTable _hilSTDaten = hilSTDaten.Clone();
            var _formKeys = new Dictionary<int, int>() { { formKeyForm, -1 } };
            foreach (var item in documents) _formKeys[item.FK_FilemanagerForm] = -1;
            var lst_ST_to_stats = new Dictionary<int, int>();
            foreach (var formKey in _formKeys)
            {
                var lst_allowedST = hilFilemanagerToST.AsEnumerable()
                    .Where(dr => Convert.ToInt32(dr["FK_FilemanagerForm"]) == formKey.Key)
                    .Where(dr => Convert.ToBoolean(dr["UploadFileType"]))
                    .Select(dr =>
                    {
                        return new
                        {
                            FK_ST = dr.Field<int>("FK_ST"),
                            UploadFileType = dr.Field<bool>("UploadFileType") ? 1 : 0
                        };
                    })
                    .ToArray();

                foreach (var stat in lst_allowedST)
                {
                    if (formKeyForm.Equals(formKey.Key))
                        lst_ST_to_stats[stat.FK_ST] = stat.UploadFileType;
                    else if (lst_ST_to_stats.ContainsKey(stat.FK_ST))
                        lst_ST_to_stats[stat.FK_ST] += stat.UploadFileType;
                }
            }
            var countFormkeys = _formKeys.Count;

            // Rows.Find uses the primary key of hilSystemfilekategorien and copies the whole row
            // for each counted type.
            foreach (var itemx in lst_ST_to_stats) _hilSTDaten.Rows.Add(hilSTDaten.Rows.Find(itemx.Key).ItemArray);
            foreach (DataRow row in _hilSTDaten.Rows)
            {
                row.SetField<bool>("UploadFileType", countFormkeys.Equals(lst_ST_to_stats[row.Field<int>("PK_ST")]));
            }
            _hilSTDaten.AcceptChanges();
            addDsTable(_hilSTDaten);

            // The default stays PK_ST 0 with an empty Bezeichnung unless a person is given and all
            // documents share one file type.
            defST = new DefaultFiletype() { PK_ST = 0, Bezeichnung = "" };
            if (!Guid.Empty.Equals(fkPerson))
            {
                // Loads the person's SourceSaferFiles for formKeyForm, so the selected documents
                // can be looked up by key.
                ss.GetDaten(null, null, null, null, null, "webserver", null, null, null, null, fkPerson.ToString(), null, false, null, null, null, null, null, (FilemanagerFormKey)formKeyForm);
                var tbl = ss.DsDaten.Tables["SourceSaferFiles"];
                int _ST = 0, i = 0;
                // The loop stops at the first document that is not found or whose Systemfileart
                // differs from the first one. In that case i stays below documents.Count and no
                // default is set. For example, three documents all of type 4 give i = 3 and PK_ST
                // = 4.
                foreach (var item in documents)
                {
                    var row = tbl.Rows.Find(item.PK_Document);
                    if (row == null)
                    {
                        break;
                    }
                    else
                    {
                        if (_ST == 0) _ST = row.Field<int>("Systemfileart");
                        else if (!_ST.Equals(row.Field<int>("Systemfileart")))
                        {
                            break;
                        }
                    }
                    i++;
                }
                if (i.Equals(documents.Count))
                {
                    defST.PK_ST = _ST;
                    defST.Bezeichnung = hilSTDaten.Rows.Find(_ST).Field<string>("Bezeichnung");
                }
            }
            var returnCount = _hilSTDaten.Rows.Count;
            return returnCount;
        }
    }
}
