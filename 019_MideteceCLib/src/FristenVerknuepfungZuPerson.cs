#region

using System;
using System.Data;

#endregion

namespace Midetec.eCLib
{
    /// <summary>
    ///     Verwaltet die Verknüpfungen von Fristen zu Personen.
    /// </summary>
    public class FristenVerknuepfungZuPerson : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// </summary>
        protected override DataSet _DsMeta
        {
            // The static metadata set is shared by all instances of this class.
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        ///     Implementiert die Methoden von <see cref="IDataLib" /> zur Datenhaltung.
        /// </summary>
        public FristenVerknuepfungZuPerson()
        {
        }


        /// <summary>
        ///     Die MetaDaten für diesen Dataproducer aktualisieren
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        /// <summary>
        ///     Die Daten für diese Dataproducer-Instanz entsprechend den Parametern setzen
        /// </summary>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject daoFristenManagement =
                getDataAccessObject("FristenVerknuepfungZuPerson");

            // param is passed unchanged; GetDatenVerknuepfung passes the link ID as its only
            // element.
            DsDaten.Merge(daoFristenManagement.GetDaten(param));
        }

        /// <summary>
        ///     Erzeugt alle Verknüpfungsdatensätze.
        /// </summary>
        public void GetDatenVerknuepfung(DataTable dt, Guid ID, string FK_Person)
        {
            DataTable dtTemp = dt.Copy();
            // The copy takes the ID_FristenManagement values as its keys before all other columns
            // are dropped.
            foreach (DataRow row in dtTemp.Rows) row["PK_FristenManagement"] = row["ID_FristenManagement"];
            // The loop runs over the columns of the original table so that the copy can be changed
            // while iterating; only PK_FristenManagement is kept.
            foreach (DataColumn col in dt.Columns) if (col.ColumnName != "PK_FristenManagement") dtTemp.Columns.Remove(col.ColumnName);


            DataColumn columnID = new DataColumn("ID", Type.GetType("System.Guid"));
            // ID and FK_Person are filled through column defaults, so every row gets the same link
            // ID and person. FK_Person must be a valid Guid string, otherwise new Guid throws.
            columnID.DefaultValue = ID;
            columnID.AllowDBNull = false;
            dtTemp.Columns.Add(columnID);

            DataColumn column;
            column = new DataColumn("FK_Person", Type.GetType("System.Guid"));
            column.DefaultValue = new Guid(FK_Person);
            column.AllowDBNull = false;
            dtTemp.Columns.Add(column);


            // The links are written directly with a bulk insert, outside the Update method.
            BulkInsert(dtTemp, "FristenManagementVerknuepfung", false);

            // The data is reloaded for this ID so that DsDaten shows the rows just inserted.
            GetDaten(new string[] { ID.ToString() });
        }

        /// <summary>
        ///     Die Daten in die Datenbank schreiben.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoFristenManagementVerknuepfung =
                getDataAccessObject("FristenVerknuepfungZuPerson", false);

            try
            {
                // There is no transaction here, unlike the other Update methods.
                daoFristenManagementVerknuepfung.Update(DsDaten.Tables["FristenVerknuepfungZuPerson"]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
