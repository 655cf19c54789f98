/*
 * Holds the outcome of one test call of an adapter: the parameter values sent, the duration, and
 * either the row count or an error message. The success constructor sets OK and an empty Error.
 * The error constructor leaves OK false and RowsReturned at 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BusinessLayerBase.PA;

namespace Midetec.eCLib.ProzedurAdapter
{
    public class ProzedurAdapterTestResult
    {
        public DataAccessProzedurAdapter Adapter { get; private set; }
        /// <summary>
        /// A new GUID per result, so results of identical calls can be told apart.
        /// </summary>
        public Guid PK_Result { get; private set; }
        /// <summary>
        /// Aligned by index with ParamNames; a null entry means that parameter was sent as null.
        /// </summary>
        public string[] ParamValues { get; private set; }

        public int RowsReturned { get; set; }

        public List<KeyValuePair<string, SqlDbType>> ParamNames { get; private set; }

        public bool OK { get; private set; }

        public string Error { get; private set; }

        public TimeSpan Dauer { get; private set; }

        public ProzedurAdapterTestResult(DataAccessProzedurAdapter ad, 
            int rowsAffected,
            List<KeyValuePair<string, SqlDbType>> paramNames, 
            string[] paramValues, TimeSpan dauer)
        {
            this.PK_Result = Guid.NewGuid();
            this.Adapter = ad;
            this.RowsReturned = rowsAffected;
            this.ParamValues = paramValues;
            this.ParamNames = paramNames;
            this.OK = true;
            this.Error = string.Empty;
            this.Dauer = dauer;
        }

        public ProzedurAdapterTestResult(string error, DataAccessProzedurAdapter ad, 
          List<KeyValuePair<string, SqlDbType>> paramNames, string[] paramValues, TimeSpan dauer)
        {
            this.PK_Result = Guid.NewGuid();
            this.Error = error;
            this.Adapter = ad;
            this.ParamNames = paramNames;
            this.ParamValues = paramValues;
            this.Dauer = dauer;
        }
    }
}
