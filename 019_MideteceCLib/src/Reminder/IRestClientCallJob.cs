using System;
using System.Data;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// GetConfig supplies the call configuration as a DataTable. Both Update overloads write
    /// restXmlString to the import entry keyed by pk_RestImport, and the second also passes
    /// objectName.
    /// </summary>
    public interface IRestClientCallJob
    {
        /// <summary>
        /// Method get table of configuration for WSClientData calling 
        /// </summary>
        /// <returns>table with configuration for WSClientData calling</returns>
        DataTable GetConfig();

        /// <summary>
        /// update WSClientDataImport
        /// </summary>
        /// <param name="restXmlString">rest xml string to update</param>
        /// <param name="pk_RestImport">WS client import PK</param>        
        void Update(string restXmlString, Guid pk_RestImport);

        /// <summary>
        /// update WSClientDataImport
        /// </summary>
        /// <param name="restXmlString">rest xml string to update</param>
        /// <param name="pk_RestImport">WS client import PK</param>
        /// <param name="objectName">objectName</param>
        void Update(string restXmlString, Guid pk_RestImport, string objectName);
    }
}
