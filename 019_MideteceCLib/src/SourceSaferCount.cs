/*
 * Most classes here derive from eCDataLib and keep their metadata DataSet in a static field, so
 * every instance of a class shares it. Their GetDaten loads tables through named data access
 * objects into DsDaten, and Update, where it writes anything, does so between BeginnTran and
 * CommitTran, rolling back and rethrowing on failure. SourceSaferCount reads a row count from a
 * SourceSafer query, and FK_STCustomComparer matches rows by their FK_ST value. SSABGBA runs five
 * stored procedures in a fixed order and writes each result as a tab-separated ASCII file,
 * reporting progress through an event and checking a cancel flag. SSABGWebDb writes delimited
 * UTF-16 files, first a header that replaces the file and then appended rows.
 */
using System.Data;
using System.Windows.Forms;
using System;

namespace Midetec.eCLib
{
    public static class SourceSaferCount
    {
        /// <summary>
        /// Passes pk_Systemfileart as text in the third argument and "0" in the seventeenth, and
        /// returns the Anzahl column of the first result row. An empty result throws
        /// IndexOutOfRangeException at Rows[0], and a DBNull Anzahl makes Convert.ToInt32 throw
        /// InvalidCastException.
        /// </summary>
        public static int BerechneAnzahl(DocumentManagerBase.FilemanagerFormKey formKey, Int32 pk_Systemfileart, String pk_Objekt, String pk_Person)
        {
            SourceSafer Daten = new SourceSafer();
            return System.Convert.ToInt32(Daten.GetDatenProzedurAdapter(null, null, System.Convert.ToString(pk_Systemfileart), null, null, null, null, null,null,
                                       pk_Objekt, pk_Person, null, null, null, null, null, "0", formKey).Rows[0]["Anzahl"]);
           
        }

        /// <summary>
        /// Same query as the overload above, but the file type and the seventeenth argument are
        /// null, so only object, person and formKey narrow the count.
        /// </summary>
        public static int BerechneAnzahl(DocumentManagerBase.FilemanagerFormKey formKey, String pk_Objekt, String pk_Person)
        {
            SourceSafer Daten = new SourceSafer();
            return System.Convert.ToInt32(Daten.GetDatenProzedurAdapter(null, null, null, null, null, null, null, null, null,
                                       pk_Objekt, pk_Person, null, null, null, null, null, null, formKey).Rows[0]["Anzahl"]);

        }
    }

/// <summary>
/// Two rows are equal when their FK_ST values match. For example, Distinct over rows with FK_ST 5,
/// 5 and 7 keeps the first 5 row and the 7 row.
/// </summary>
public class FK_STCustomComparer : System.Collections.Generic.IEqualityComparer<System.Data.DataRow>
{
    public bool Equals(System.Data.DataRow x, System.Data.DataRow y)
    {
        // Unboxes straight to int, so a DBNull or non-int FK_ST throws InvalidCastException.
        int _FK_ST_x = (int)x["FK_ST"];
        int _FK_ST_y = (int)y["FK_ST"];

        if (_FK_ST_x == _FK_ST_y)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Every row hashes to the same value, so hash-based callers such as Distinct or Dictionary put
    /// all rows in one bucket and decide membership through Equals alone.
    /// </summary>
    public int GetHashCode(System.Data.DataRow obj)
    {
        return 0;
    }
} 

public class SourceSaferCopy : eCDataLib, ValnoVio.eCInterfaces.IDataLib
{
    #region "Meta-Daten"

    /// <summary>
    /// Static, so the metadata is shared by every SourceSaferCopy instance rather than held per
    /// object.
    /// </summary>
    private static System.Data.DataSet _dsMeta;
    protected override System.Data.DataSet _DsMeta
    {
        get { return _dsMeta; }
        set { _dsMeta = value; }
    }
    #endregion

    #region "Meta Daten holen"

    public override void GetMetaDaten()
    {
        DsMeta = new System.Data.DataSet();
        System.Data.DataSet _DsMeta = DsMeta;
        try
        {
        }
        catch (System.Exception ex)
        {

            throw ex;
        }
    }
    #endregion

    #region "Daten holen"
    public void GetDaten(string[] param)
    {
        System.Data.DataSet _DsDaten = new System.Data.DataSet();
        try
        {
            IDataAccessLayerBase.IDataAccessObject Dao_Copy = getDataAccessObject("SourceSaferCopy");
            IDataAccessLayerBase.IDataAccessObject Dao_Original = getDataAccessObject("SourceSaferOriginal");

            // The copy table is added before the original, and Update writes DsDaten.Tables[0], so
            // this order is what makes the copy the table written back.
            _DsDaten.Tables.Add(Dao_Copy.GetDaten(param));
            _DsDaten.Tables.Add(Dao_Original.GetDaten(param));

           
            // Clear removes rows but keeps the tables and their schema, so the merged tables line
            // up with the existing ones. The metadata is then merged into the same DataSet.
            DsDaten.Clear();
            DsDaten.Merge(_DsDaten);
            DsDaten.Merge(DsMetaDaten);
            
        }
        catch (System.Exception ex)
        {
            throw ex;

        }
    }
    #endregion

    #region "Daten Updaten"

    public void Update()
    {
        IDataAccessLayerBase.IDataAccessObject Dao = getDataAccessObject("SourceSaferCopy",true);
        try
        {

            // Only the first table is written, inside one transaction. On any failure it is rolled
            // back before the exception is rethrown.
            BeginnTran();
            Dao.Update(DsDaten.Tables[0]);
            CommitTran();
        }
        catch (System.Exception ex)
        {
            RollBackTran();
            throw ex;
        }
    }
    #endregion

}//Ende Class


public class Spesenart : eCDataLib, ValnoVio.eCInterfaces.IDataLib
{
    #region "Meta-Daten"

    private static System.Data.DataSet _dsMeta;
    protected override System.Data.DataSet _DsMeta
    {
        get { return _dsMeta; }
        set { _dsMeta = value; }
    }
    #endregion

    #region "Meta Daten holen"

    public override void GetMetaDaten()
    {
        DsMeta = new System.Data.DataSet();
        System.Data.DataSet _DsMeta = DsMeta;
        try
        {
            // The lookup tables get fixed names (hilAlleArtikel, hilEinheit) before being added,
            // so consumers can find them by name in DsMeta.
            DsMeta.Tables.Add(GetArtikelDaten());
            DsMeta.Tables.Add(GetEinheitDaten());
            DsMeta.Merge(GetHilfsDatenLeer("ExpensesLevel", StDeletedRow.Show));
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }
    
    private System.Data.DataTable GetEinheitDaten()
    {
        System.Data.DataTable _DtErg = new System.Data.DataTable();
        try
        {
            IDataAccessLayerBase.IDataAccessObject _DaoEinheit = getDataAccessObject("Get_AlleEinheit");
            _DaoEinheit.Sprache = Sprache;
            _DaoEinheit.User = User;
            _DtErg = _DaoEinheit.GetDaten();
            // Renamed after loading so the table can be found in DsMeta by this name.
            _DtErg.TableName = "hilEinheit";
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
        return _DtErg;
    }

    private System.Data.DataTable GetArtikelDaten()
    {
        System.Data.DataTable _DtErg = new System.Data.DataTable();
        try
        {
            IDataAccessLayerBase.IDataAccessObject _DaoArtikel = getDataAccessObject("Get_AlleArtikel");
            _DaoArtikel.Sprache = Sprache;
            _DaoArtikel.User = User;
            _DtErg = _DaoArtikel.GetDaten();
            _DtErg.TableName = "hilAlleArtikel";
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
        return _DtErg;
    }

    #endregion

    #region "Daten holen"
    public void GetDaten(string[] param)
    {
        System.Data.DataSet _DsDaten = new System.Data.DataSet();
        try
        {
            // Before merging, the previous rows in DsDaten are cleared.
            IDataAccessLayerBase.IDataAccessObject Dao = getDataAccessObject("Spesenart");
            _DsDaten.Tables.Add(Dao.GetDaten(param));


            DsDaten.Clear();
            DsDaten.Merge(_DsDaten);
        }
        catch (System.Exception ex)
        {
            throw ex;

        }
    }
    #endregion

    #region "Daten Updaten"

    public void Update()
    {
        IDataAccessLayerBase.IDataAccessObject Dao = getDataAccessObject("Spesenart",true);
        try
        {

            BeginnTran();
            // Looks the table up by name, so the data access object must return a table named
            // Spesenart; the string indexer yields null when no such table exists.
            Dao.Update(DsDaten.Tables["Spesenart"]);
            CommitTran();
        }
        catch (System.Exception ex)
        {
            RollBackTran();
            throw ex;
        }
    }
    #endregion
}//Ende Class

public class SpesenartSelect : eCDataLib, ValnoVio.eCInterfaces.IDataLib
{
    #region "Meta-Daten"

    private static System.Data.DataSet _dsMeta;
    protected override System.Data.DataSet _DsMeta
    {
        get { return _dsMeta; }
        set { _dsMeta = value; }
    }
    #endregion

    #region "Meta Daten holen"

    public override void GetMetaDaten()
    {
        DsMeta = new System.Data.DataSet();
        System.Data.DataSet _DsMeta = DsMeta;
        try
        {
        }
        catch (System.Exception ex)
        {

            throw ex;
        }
    }
    #endregion

    #region "Daten holen"
    public void GetDaten(string[] param)
    {
        try
        {
            // Loading is delegated entirely to addDsTable with the SpesenartSelect key.
            addDsTable("SpesenartSelect", param);
        }
        catch (System.Exception ex)
        {
            throw ex;

        }
    }
    #endregion

    #region "Daten Updaten"

    public void Update()
    {
        
        try
        {

            // No write happens between begin and commit, so Update changes nothing in the
            // database.
            BeginnTran();
            CommitTran();
        }
        catch (System.Exception ex)
        {
            RollBackTran();
            throw ex;
        }
    }
    #endregion
}//Ende Class

public class SSABGBA : eCDataLib, ValnoVio.eCInterfaces.IDataLib
{
    #region "Meta-Daten"

    /// <summary>
    /// Read after each procedure is loaded and after each row is written; setting it to true from
    /// another caller stops the export at the next check.
    /// </summary>
    public bool CancelExport = false;
    /// <summary>
    /// Becomes part of every export file name, right before the .txt extension.
    /// </summary>
    public string version = "001";

    private static System.Data.DataSet _dsMeta;
    protected override System.Data.DataSet _DsMeta
    {
        get { return _dsMeta; }
        set { _dsMeta = value; }
    }
    #endregion

    #region "Meta Daten holen"

    public override void GetMetaDaten()
    {
        DsMeta = new System.Data.DataSet();
        System.Data.DataSet _DsMeta = DsMeta;
        try
        {
        }
        catch (System.Exception ex)
        {

            throw ex;
        }
    }
    #endregion

    #region "Daten holen"
    public void GetDaten(string[] param)
    {
        System.Data.DataSet _DsDaten = new System.Data.DataSet();
        try
        {
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }
    #endregion

    #region "Daten Updaten"

    public void Update()
    {
    }
    #endregion

    #region "export"

    public event ExportProgressEventHandler ExportUpdateEvent;
    public delegate void ExportProgressEventHandler(string exportType, int pos, int length, string aktNr);

    private void FireExportProgressEventHandler(string exportType, int pos, int length, string aktNr)
    {
        // Subscribers receive the stage name, the current position, the total row count and either
        // a status text or the current row's first column value.
        if (ExportUpdateEvent != null) ExportUpdateEvent(exportType, pos, length, aktNr);
    }

    /// <summary>
    /// Stages run in a fixed order (ST, FL, TI, KV, KD), each announcing Laden, loading, checking
    /// the cancel flag, writing and announcing Fertig. Files from stages already finished stay on
    /// disk when a later stage is cancelled. A cancel raised while a file is being written stops
    /// that file, but the stage still reports Fertig and the next procedure is loaded before the
    /// check returns.
    /// </summary>
    public void Export()
    {
        string connectionString = IDataAccessLayerBase.DBConnectionInfo.ConnectionString;
        string fk_KonzertSaison = Midetec.eCLib.User.FK_KonzertSaisonGuid.ToString();

        string exportPfad = LoadEinstellung("SSBA_Pfad");
        string kst = LoadEinstellung("SSBA_KST");
        string dateiArt = "ST";

        FireExportProgressEventHandler("Stammdaten", 0, 0, "Laden");
        System.Data.DataTable dt = dtExport("eCert_SSABG_BA1", connectionString);
        if (CancelExport)
        {
            FireExportProgressEventHandler("Stammdaten", 0, 0, "Export abgebrochen");
            return;
        }
        // With exportPfad "exp", kst "K1", dateiArt "ST" and version "001" the file is
        // exp\K1ST001.txt.
        ExportToFile(dt, exportPfad + @"\" + kst + dateiArt + version+ ".txt", "Stammdaten");
        FireExportProgressEventHandler("Stammdaten", dt.Rows.Count, dt.Rows.Count, "Fertig");

        FireExportProgressEventHandler("Flächendaten", 0, 0, "Laden");
        dateiArt = "FL";
        dt = dtExport("eCert_SSABG_BA2", connectionString);
        if (CancelExport)
        {
            FireExportProgressEventHandler("Flächendaten", 0, 0, "Export abgebrochen");
            return;
        }
        ExportToFile(dt, exportPfad + @"\" + kst + dateiArt + version + ".txt", "Flächendaten");
        FireExportProgressEventHandler("Flächendaten", dt.Rows.Count, dt.Rows.Count, "Fertig");

        FireExportProgressEventHandler("Tierdaten", 0, 0, "Laden");
        dateiArt = "TI";
        dt = dtExport("eCert_SSABG_BA3", connectionString);
        if (CancelExport)
        {
            FireExportProgressEventHandler("Tierdaten", 0, 0, "Export abgebrochen");
            return;
        }
        ExportToFile(dt, exportPfad + @"\" + kst + dateiArt + version + ".txt", "Tierdaten");
        FireExportProgressEventHandler("Tierdaten", dt.Rows.Count, dt.Rows.Count, "Fertig");

        FireExportProgressEventHandler("Kontrollvertragsdaten", 0, 0, "Laden");
        dateiArt = "KV";
        dt = dtExport("eCert_SSABG_BA4", connectionString);
        if (CancelExport)
        {
            FireExportProgressEventHandler("Kontrollvertragsdaten", 0, 0, "Export abgebrochen");
            return;
        }
        ExportToFile(dt, exportPfad + @"\" + kst + dateiArt + version + ".txt", "Kontrollvertragsdaten");
        FireExportProgressEventHandler("Kontrollvertragsdaten", dt.Rows.Count, dt.Rows.Count, "Fertig");

        FireExportProgressEventHandler("Kontrolldaten", 0, 0, "Laden");
        dateiArt = "KD";
        dt = dtExport("eCert_SSABG_BA5", connectionString);
        if (CancelExport)
        {
            FireExportProgressEventHandler("Kontrolldaten", 0, 0, "Export abgebrochen");
            return;
        }
        ExportToFile(dt, exportPfad + @"\" + kst + dateiArt + version+ ".txt", "Kontrolldaten");
        FireExportProgressEventHandler("Kontrolldaten", dt.Rows.Count, dt.Rows.Count, "Fertig");

    }

    private void ExportToFile(System.Data.DataTable dt, string fileName, string type)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        // Check if file already exists. If yes, delete it.     
        System.IO.FileInfo exFile = new System.IO.FileInfo(fileName);
        // Deletion errors are ignored. Rows below are appended, so a file that could not be
        // deleted keeps its earlier content ahead of the new rows.
        try
        {
            if (exFile.Exists)
                exFile.Delete();
        }
        catch
        { }

        // An empty table writes nothing, leaving no file after the deletion above. Each row
        // reopens the file in append mode with ASCII encoding, where characters outside ASCII are
        // written as '?'.
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            sb = new System.Text.StringBuilder();
            // All columns but the last are each followed by a tab, and the last is followed by
            // CRLF; a row a, b, c becomes "a\tb\tc\r\n".
            for (int k = 0; k < dt.Columns.Count - 1; k++)
            {
                sb.Append(dt.Rows[i][k].ToString());
                sb.Append("\t");
            }
            sb.Append(dt.Rows[i][dt.Columns.Count - 1] + "\r\n");
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, true, System.Text.Encoding.ASCII))
            {
                sw.Write(sb.ToString());
                sw.Close();
            }

            // Reports the zero-based row index and the first column value as progress, so the last
            // row reports Rows.Count - 1.
            FireExportProgressEventHandler(type, i, dt.Rows.Count, dt.Rows[i][0].ToString());

            if (CancelExport)
            {
                FireExportProgressEventHandler(type, i, dt.Rows.Count, "Export abgebrochen");
                return;
            }
        }
    }

    private System.Data.DataTable dtExport(string cmdText, string connectionString)
    {
        System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(connectionString);
        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cmdText, con);
        // The timeout is in seconds, which gives long-running procedures practically unlimited
        // time.
        cmd.CommandTimeout = 1000000;
        System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd);
        System.Data.DataSet dt = new System.Data.DataSet();
        dt.DataSetName = cmdText;
        try
        {
            con.Open();
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // Every export procedure gets the same two parameters, taken from the static User
            // season and person.
            cmd.Parameters.AddWithValue("@FK_Konzertsaison", Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString());
            cmd.Parameters.AddWithValue("@FK_User", Midetec.eCLib.User.PK_Person);
            da.Fill(dt);
            // Only the first result set is returned, and a procedure that returns none makes
            // Tables[0] throw. The connection is closed in finally on both paths.
            return dt.Tables[0];
        }
        catch (System.Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(ex.Message);
            throw ex;
        }
        finally
        {
            con.Close();
        }
    }
    #endregion
}//Ende Class

public class SSABGWebDb : eCDataLib, ValnoVio.eCInterfaces.IDataLib
{
    #region "Meta-Daten"
    private static System.Data.DataSet _dsMeta;
    protected override System.Data.DataSet _DsMeta
    {
        get { return _dsMeta; }
        set { _dsMeta = value; }
    }
    #endregion

    #region "Meta Daten holen"

    public override void GetMetaDaten()
    {
       
    }
    #endregion

    #region "Daten holen"
    public void GetDaten(string[] param)
    {
        System.Data.DataSet _DsDaten = new System.Data.DataSet();
        try
        {
           IDataAccessLayerBase.IDataAccessObject Dao = getDataAccessObject("SSABGWebDb1");
           _DsDaten.Tables.Add(Dao.GetDaten(param));
           Dao = getDataAccessObject("SSABGWebDb2");
           _DsDaten.Tables.Add(Dao.GetDaten(param));

            // Reset drops tables and schema as well as rows, unlike Clear in the other classes, so
            // DsDaten ends up holding only the two tables loaded here.
            DsDaten.Reset();
            DsDaten.Merge(_DsDaten);
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }
    #endregion
 
    public void Update()
    {
    }

    /// <summary>
    /// Wraps each column name in textKennZeichen and ends it with trennZeichen, then drops the last
    /// character in place of the trailing separator, so trennZeichen is expected to be one
    /// character. With quote, ";" and CRLF, columns A and B give "\"A\";\"B\"\r\n".
    /// </summary>
    public void WriteHeader(System.Data.DataTable dt, string pfad, string textKennZeichen, string trennZeichen, string rowEndZeichen)
    {
        System.Text.StringBuilder strBuild = new System.Text.StringBuilder();

        foreach (System.Data.DataColumn tabCol in dt.Columns)
        {

            strBuild.Append(textKennZeichen);
            strBuild.Append(tabCol.ColumnName.ToString());
            strBuild.Append(textKennZeichen);
            strBuild.Append(trennZeichen);
        }
        if (strBuild.Length > 0)
        {
            strBuild.Remove((strBuild.Length - 1), 1);
            strBuild.Append(rowEndZeichen);
        }
        // Opens with append false, so the header replaces any existing file; call this before
        // WriteDataRow, which appends.
        this.Write(strBuild, false, pfad);

    }
    private void Write(System.Text.StringBuilder sb
    , bool append, string exportPfad)
    {
        // Encoding.Unicode writes UTF-16, while the SSABGBA export writes ASCII.
        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(exportPfad, append, System.Text.Encoding.Unicode))
        {
            writer.Write(sb.ToString());
            writer.Close();
        }
    }
    /// <summary>
    /// Builds a line the same way as WriteHeader but from the row's values, in the table's column
    /// order. A row 1, x with quote, ";" and CRLF becomes "\"1\";\"x\"\r\n", and each call appends
    /// one line to the file.
    /// </summary>
    public void WriteDataRow(System.Data.DataRow dr, string pfad, string textKennZeichen, string trennZeichen, string rowEndZeichen)
    {
        System.Text.StringBuilder strBuild = new System.Text.StringBuilder();

        foreach (System.Data.DataColumn tabCol in dr.Table.Columns)
        {
            strBuild.Append(textKennZeichen);
            strBuild.Append(dr[tabCol.ColumnName].ToString());
            strBuild.Append(textKennZeichen);
            strBuild.Append(trennZeichen);
        }
        if (strBuild.Length > 0)
        {
            strBuild.Remove((strBuild.Length - 1), 1);
            strBuild.Append(rowEndZeichen);
        }
        this.Write(strBuild, true, pfad);

    }
}//Ende Class

}
