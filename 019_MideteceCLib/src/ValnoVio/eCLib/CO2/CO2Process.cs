namespace ValnoVio.eCLib.CO2
{
    /// <summary>
    /// CO2 footprint process: the names of its tables in the data set the export works on.
    /// </summary>
    public class CO2Process
    {
        /// <summary>The processes (PK_CO2Process, ID_CO2Process, ep).</summary>
        public static string DATATABLENAME = "CO2Process";
        /// <summary>The functional units of a process, its outputs (PK_CO2OutputToProcess, FK_CO2Process).</summary>
        public static string DATATABLENAMEFunctionalUnit = "CO2ProcessFunctionalUnit";
    }
}
