namespace Midetec.eCLib.Print
{
    /// <summary>
    /// Print job which bases on a SQL statement. In the first step that statement gets sent to the database which processes this statement.
    /// The result should be a XML (or XML like) structure. This structure gets send as a second SQL statement to the database as well.
    /// So it is stored in a file which acts as datasource for the RDLC report.
    /// </summary>
    public class PrintJob : eCDataLib
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PrintJob()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sql">SQL statement which gets transformed into a XML structure.</param>
        public PrintJob(string sql)
        {
            // The job id comes from preparing the SQL, so this constructor already hits the
            // database.
            PrintJobID = PreparePrintJob(sql);
        }

        /// <summary>
        /// Id of the prepared print job. This Id is send as a parameter to the RDLC report in order to extract the according data from the XML source file.
        /// </summary>
        public int PrintJobID { get; private set; }

        /// <summary>
        /// Bereitet einen Druck vor (i.d.R. Report)
        /// </summary>
        /// <param name="sql">Das SQL muss ein XML zurückliefern, die RootNode ist &lt;ResultSet&gt;</param>
        public void PreparePrintJobObject(string sql)
        {
            // Uses the current PrintJobID, which is 0 if the parameterless constructor was used.
            this.PreparePrintJobObject(sql, this.PrintJobID.ToString());
        }

        /// <summary>
        /// Löscht einen verwaisten PrintJob und die ggf. angelegte Datei
        /// </summary>
        public void cleanUp()
        {
            // The value 10 is passed unchanged to the cleanup together with the job id.
            CleanUpPrintJob(this.PrintJobID, 10);
        }
    }
}
