/*
 * Static entry points that build stored-procedure adapters, clear their shared cache, drop
 * temporary procedures, and run a data-driven test of an adapter's parameters. Each Get method
 * creates a Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder from the cache, loader, factory
 * and settings held in BusinessBaseObject.ProzedurAdapterSupport. It copies the application type
 * flags and the ticket user's language onto that builder and casts the result to
 * DataAccessProzedurAdapter. RunTest reads an adapter's SQL parameters and matches them to stored
 * test-parameter rows. It expands each into candidate values through getParamValues and yields one
 * timed ProzedurAdapterTestResult per call. RunnAllTests and RunnAllTestsOhneModul pass every
 * adapter the builder lists through RunTest.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter.Builder;
using BusinessLayerBase;
using BusinessLayerBase.PA;
using System.Data.SqlClient;

namespace Midetec.eCLib.ProzedurAdapter
{
    /// <summary>
    /// 01.11.2011: BC: eProzedurAdapter, Zugriffsschicht
    /// </summary>
    public class ProzedurAdapterBuilder : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the meta DataSet behind _DsMeta is shared by all instances of this class.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
        }
        #region Daten

        /// <summary>
        /// 01.05.2010, Identification
        /// </summary>
        /// <param name="param">[0] ... Identification</param>
        public void GetDaten(string[] param)
        {
        }
        /// <summary>
        /// 01.05.2010, Update 
        /// </summary>
        public void Update()
        {

        }
        #endregion
        #region Zugriffsschicht zum ProzedurAdapter

        /// <summary>
        /// A throwaway instance is created here because getDataAccessObject is an instance member.
        /// </summary>
        public static DataTable DropAllTempProcedures()
        {
            return new ProzedurAdapterBuilder().dropAllTempProcedures();
        }

        private DataTable dropAllTempProcedures()
        {
            // Locking on the shared prefix object serialises concurrent drops within this process.
            // The same prefix goes in as the first parameter of the DropAllTempProcedures access
            // object, with the second slot left null.
            lock (Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder.PreFix)
            {
                string[] param = new string[2] { Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder.PreFix, null };
                return new ProzedurAdapterBuilder().getDataAccessObject("DropAllTempProcedures", false).GetDaten(param);
            }
        }
        /// <summary>
        ///  Standard Eigenschaften
        ///  IsClientApp = IDataAccessLayerBase.ApplicationSettings.IsClientApp;
        ///  IsWebApp = IDataAccessLayerBase.ApplicationSettings.IsWebApp;
        ///  IsServiceApp = IDataAccessLayerBase.ApplicationSettings.IsServiceApp;
        ///  Sprache = userLight.Sprache;
        /// </summary>
        public static DataAccessProzedurAdapter GetProzedurAdapter(ProzedurAdapterModul modul, ProzedurAdapterKategorie kategorie, ProzedurAdapterAuspraegung auspraegung = ProzedurAdapterAuspraegung.Standard)
        {
            // A new builder is made on every call; only the support objects, the cache among them,
            // are shared between calls.
            Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder build = new Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder(BusinessBaseObject.ProzedurAdapterSupport.Cache, BusinessBaseObject.ProzedurAdapterSupport.Loader, BusinessBaseObject.ProzedurAdapterSupport.Factory, BusinessBaseObject.ProzedurAdapterSupport.Settings)
            {
                IsClientApp = IDataAccessLayerBase.ApplicationSettings.IsClientApp,
                IsWebApp = IDataAccessLayerBase.ApplicationSettings.IsWebApp,
                IsServiceApp = IDataAccessLayerBase.ApplicationSettings.IsServiceApp,
                Sprache = BusinessBaseObject.Ticket.User.Sprache
            };
            // The enum values are passed on as ints, and the cast throws InvalidCastException if
            // the builder returns an adapter of another type.
            return (DataAccessProzedurAdapter)build.GetProzedurAdapter((int)modul, (int)kategorie, (int)auspraegung);
        }
        /// <summary>
        /// Standard Eigenschaften
        ///  IsClientApp = IDataAccessLayerBase.ApplicationSettings.IsClientApp;
        ///  IsWebApp = IDataAccessLayerBase.ApplicationSettings.IsWebApp;
        ///  IsServiceApp = IDataAccessLayerBase.ApplicationSettings.IsServiceApp;
        ///  Sprache = userLight.Sprache;
        /// </summary>
        /// <param name="modul">ProzedurAdapterModul bzw der DatenModulKey</param>
        /// <param name="kategorie">ProzedurAdapterKategorie bzw. der HaupKategorieKey</param>
        public static DataAccessProzedurAdapter GetProzedurAdapterOhneModul(ProzedurAdapterModul modul, ProzedurAdapterKategorie kategorie, ProzedurAdapterAuspraegung auspraegung = ProzedurAdapterAuspraegung.Standard)
        {
            // Same set-up as GetProzedurAdapter; only the builder method called at the end
            // differs.
            Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder build = new Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder(BusinessBaseObject.ProzedurAdapterSupport.Cache, BusinessBaseObject.ProzedurAdapterSupport.Loader, BusinessBaseObject.ProzedurAdapterSupport.Factory, BusinessBaseObject.ProzedurAdapterSupport.Settings)
            {
                IsClientApp = IDataAccessLayerBase.ApplicationSettings.IsClientApp,
                IsWebApp = IDataAccessLayerBase.ApplicationSettings.IsWebApp,
                IsServiceApp = IDataAccessLayerBase.ApplicationSettings.IsServiceApp,
                Sprache = BusinessBaseObject.Ticket.User.Sprache
            };
            return (DataAccessProzedurAdapter)build.GetProzedurAdapterOhneModul((int)modul, (int)kategorie, (int)auspraegung);
        }
        #endregion ZugriffsschichtAdapterPAttern
        /// <summary>
        /// 31.05.2012: Löscht den Cache
        /// </summary>
        public static void ClearAdapter()
        {
            // Empties the cache object that every builder created in this class receives, so all
            // of them are affected at once.
            BusinessBaseObject.ProzedurAdapterSupport.Cache.Clear();
        }

        #region TestCode
        /// <summary>
        /// Runs lazily: nothing, not even the test-parameter query, executes until the caller
        /// enumerates. Parameter names are stored without the leading @ and in lower case so they
        /// can be matched against the stored ParameterName values.
        /// </summary>
        public static IEnumerable<ProzedurAdapterTestResult> RunTest(DataAccessProzedurAdapter ad)
        {
            List<KeyValuePair<string, SqlDbType>> paramNames = new List<KeyValuePair<string, SqlDbType>>();
            foreach (SqlParameter param in ad.GetParameters())
                paramNames.Add(new KeyValuePair<string, SqlDbType>(param.ParameterName.TrimStart('@').ToLowerInvariant(), param.SqlDbType));

            // Keyed by lower-case parameter name; if two stored rows match the same parameter, the
            // later row replaces the earlier one.
            Dictionary<string, ProzedurAdaperTestParameter> dictP = new Dictionary<string, ProzedurAdaperTestParameter>();
            ProzedurAdapterBuilder b = new ProzedurAdapterBuilder();

            string pkP = ad.Config.PK_ProzedurAdapter.ToString();
            // Loads the stored test settings for this adapter, selected by its primary key.
            using (DataTable dt = b.getDataAccessObject("ProzedurAdapterTestParameter", false).GetDaten(new string[] { pkP }))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    string pName = dr["ParameterName"].ToString();
                    for (int ii = 0; ii < paramNames.Count; ii++)
                    {
                        // Case-insensitive match; the break stops at the first SQL parameter with
                        // that name.
                        if (pName.Equals(paramNames[ii].Key, StringComparison.InvariantCultureIgnoreCase))
                        {
                            ProzedurAdaperTestParameter par = dictP[paramNames[ii].Key] = new ProzedurAdaperTestParameter(
                            paramNames[ii].Key.ToLowerInvariant(),
                            dr["TestValue"].ToString()
                          , dr.Field<bool>("NullValues")
                          , dr.Field<bool>("AutoGenerate")
                          , dr["ValueList"].ToString()
                          , dr["SQLStatement"].ToString()
                          , paramNames[ii].Value
                          );
                            break;
                        }
                    }
                }
            }

            // allParam[k] holds the candidate values for the k-th SQL parameter, in paramNames
            // order. A parameter without a stored test row gets an empty array and is sent as null
            // in every call.
            string[] paramVorlage = new string[paramNames.Count];
            string[][] allParam = new string[paramNames.Count][];
            int ctr = 0;
            foreach (KeyValuePair<string, SqlDbType> item in paramNames)
            {
                if (dictP.ContainsKey(item.Key))
                {
                    allParam[ctr] = getParamValues(dictP[item.Key], ad);
                    if (allParam[ctr].Length > 0) paramVorlage[ctr] = allParam[ctr][0];
                }
                else allParam[ctr] = new string[0];
                ctr++;
            }

            // A baseline pass (i = -1) makes one call with every parameter at its first value;
            // then each parameter i is stepped through its further values while the others stay
            // at index 0. This is not a full cross product.
            for (int i = -1; i < allParam.Length; i++)
            {
                // A fresh index array per i resets every parameter to index 0, so only parameter i
                // varies in this pass. Example: with candidate counts 3 and 2 the calls use
                // indices (0,0), then (1,0) and (2,0), then (0,1), four calls in all.
                int[] list = new int[allParam.Length];
                int count = i < 0 ? 1 : allParam[i].Length;

                // j starts at 1 for i >= 0 because index 0 was already covered by the baseline
                // call, so a parameter with zero or one candidate adds no calls.
                for (int j = i < 0 ? 0 : 1; j < count; j++)
                {
                    if (i >= 0) list[i] = j;

                                string[] param = new string[allParam.Length];

                                for (int p = 0; p < param.Length; p++)
                                {
                                    string[] currentP = allParam[p];
                                    int idx = list[p];
                                    // Guards empty candidate arrays: for them index 0 is out of
                                    // range, and the slot stays null.
                                    if (idx < currentP.Length)
                                        param[p] = currentP[idx];
                                }

                                // The duration is wall-clock time around TryGetDaten only,
                                // measured with DateTime.Now.
                                DateTime d1 = DateTime.Now;
                                DataTable dt;
                                bool ok = ad.TryGetDaten(null, out dt, param);
                                TimeSpan ts = DateTime.Now - d1;
                                if (!ok)
                                {
                                    // A failed call still yields a result carrying the adapter's
                                    // LastError message, and the loop continues with the next
                                    // combination.
                                    yield return new ProzedurAdapterTestResult(ad.LastError.Message, ad, paramNames, param, ts);
                                }
                                else
                                {
                                    // The row count is read before the yield. The table is
                                    // disposed when the caller asks for the next result or
                                    // disposes the enumerator.
                                    using (dt)
                                    {
                                        yield return new ProzedurAdapterTestResult(ad, dt.Rows.Count, paramNames, param, ts);
                                    }
                                }
                                dt = null;
                }
            }
        }
        /// <summary>
        /// Builds the candidate values for one parameter. AutoGenerate takes precedence; otherwise
        /// the first non-empty source among ValueList, SQLStatement and TestVal is used. NullValues
        /// adds a leading null in every case. The result can be empty, for example when no source
        /// is set and NullValues is false.
        /// </summary>
        static string[] getParamValues(ProzedurAdaperTestParameter par, DataAccessProzedurAdapter ad)
        {
            List<string> ret = new List<string>();
            if (par.NullValues) ret.Add(null);
            if (par.AutoGenerate)
            {
                // AutoGenerate always adds a null, so with NullValues also set the list starts
                // with two nulls. Types other than Bit, UniqueIdentifier, VarChar and NVarChar get
                // only these nulls.
                ret.Add(null);
                if(par.DBType == SqlDbType.Bit)
                {
                    ret.Add("1");
                    ret.Add("0");
                }
                else if (par.DBType == SqlDbType.UniqueIdentifier)
                {
                    ret.Add(Guid.Empty.ToString());
                    // A new random GUID is generated on each call, so this value differs between
                    // test runs.
                    ret.Add(Guid.NewGuid().ToString());
                }
                else if (par.DBType == SqlDbType.VarChar || par.DBType == SqlDbType.NVarChar)
                {
                    // The empty string is tried only when NullValues is set; the two fixed strings
                    // follow in either case.
                    if (par.NullValues) ret.Add(string.Empty);
                    ret.Add("yasda12?");
                    ret.Add("test");
                }
            }
            else if (!string.IsNullOrWhiteSpace(par.ValueList))
            {
                // Values are separated by '|' with empty entries dropped, e.g. 'a||b|' yields 'a'
                // and 'b'.
                ret.AddRange(par.ValueList.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            }
            else if (!string.IsNullOrWhiteSpace(par.SQLStatement))
            {
                // Takes the first column of every row the statement returns, skipping null or
                // empty values and duplicates. DBNull converts to an empty string and is therefore
                // skipped.
                foreach (SqlDataReader item in ad.executeReader(par.SQLStatement))
                {
                    object obj = item.GetValue(0);
                    string s = obj == null ? null : obj.ToString();
                    if (!String.IsNullOrEmpty(s) && !ret.Contains(s))
                    {
                        ret.Add(s);
                    }
                }
            }
            else if (!string.IsNullOrEmpty(par.TestVal))
            {
                ret.Add(par.TestVal);
            }
            return ret.ToArray();
        }
        /// <summary>
        /// Lazily runs RunTest over every adapter the builder lists and concatenates their results
        /// in adapter order. Each cast throws if an adapter is not a DataAccessProzedurAdapter.
        /// </summary>
        public static IEnumerable<ProzedurAdapterTestResult> RunnAllTests()
        {
            Midetec.ProzedurAdapter.IDataAccessProzedurAdapter[] ad = new Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder(BusinessBaseObject.ProzedurAdapterSupport.Cache, BusinessBaseObject.ProzedurAdapterSupport.Loader, BusinessBaseObject.ProzedurAdapterSupport.Factory, BusinessBaseObject.ProzedurAdapterSupport.Settings).GetAllAdapters();
            for (int i = 0; i < ad.Length; i++)
            {
                foreach (ProzedurAdapterTestResult item in RunTest((DataAccessProzedurAdapter)ad[i]))
                {
                    yield return item;
                }
            }
        }
        /// <summary>
        /// Same as RunnAllTests, but over the adapters returned by GetAllAdaptersOhneModul.
        /// </summary>
        public static IEnumerable<ProzedurAdapterTestResult> RunnAllTestsOhneModul()
        {
            Midetec.ProzedurAdapter.IDataAccessProzedurAdapter[] ad = new Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder(BusinessBaseObject.ProzedurAdapterSupport.Cache, BusinessBaseObject.ProzedurAdapterSupport.Loader, BusinessBaseObject.ProzedurAdapterSupport.Factory, BusinessBaseObject.ProzedurAdapterSupport.Settings).GetAllAdaptersOhneModul();
            for (int i = 0; i < ad.Length; i++)
            {
                foreach (ProzedurAdapterTestResult item in RunTest((DataAccessProzedurAdapter)ad[i]))
                {
                    yield return item;
                }
            }
        }
        #endregion
    }
}
