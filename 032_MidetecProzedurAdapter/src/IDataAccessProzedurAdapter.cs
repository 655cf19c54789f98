/*
 * Describes one adapter: its config and builder, the name of its main procedure, loading data by
 * table name and parameters, and supplying values for special SqlParameters. It also carries the
 * caller's context, such as app-kind flags, ticket, user, languages, client and admin flag.
 */
using Midetec.ProzedurAdapter.Builder;
using Midetec.ProzedurAdapter.Config;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.ProzedurAdapter
{
    public interface IDataAccessProzedurAdapter
    {
		#region Public Properties

		ProzedurAdapterConfig Config { get; }
		IProzedurAdapterBuilder Builder { get; }
		
		#endregion Public Properties

		#region Public Methods

		string GetMainProcName();
		DataTable GetODaten(string[] param, string tableName, string oDataFilter, string oDataSort);
		DataTable ExecDataLoad(string tableName, Dictionary<string, object> valueParam, string procName);
        /// <summary>
        /// The result comes back twice, as the bool return and through the out parameter.
        /// </summary>
        bool GetSpecialParamValue(bool loc, SqlParameter param, out object value);

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// These are three separate flags, and nothing here stops more than one of them from being
        /// true.
        /// </summary>
        bool IsWebApp { get; set; }
        bool IsClientApp { get; set; }
        bool IsServiceApp { get; set; }

        string TicketID { get; set; }
        /// <summary>
        /// This is a string, while the loader's FK_User is a Guid, so passing it across needs a
        /// conversion.
        /// </summary>
        string PK_User { get; set; }
        string Sprache { get; set; }
        string SpracheUI { get; set; }
        int FK_Client { get; set; }
        string PK_Context { get; set; }
        bool isSysAdmin { get; set; }
        #endregion Public Properties


    }
}
