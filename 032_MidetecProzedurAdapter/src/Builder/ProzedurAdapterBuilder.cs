/*
 * Turns a configured main stored procedure into condition-specific copies and runs them. GetDaten
 * first fills a parameter dictionary from named or positional arguments plus an OData filter and
 * sort (FillParameters). It then evaluates the adapter's conditions against those values, system
 * settings, modules and rights, and builds a target procedure name from the matched condition
 * codes (CheckBedingungMatch). Next it makes sure that procedure exists (CheckCreated) before
 * loading data from it. A missing procedure is generated from the main procedure's text: brace
 * tags hidden in its SQL comments become XML, adapter snippets are spliced in, all, any and
 * condition blocks are kept or dropped, filter, sort and summary text is substituted, and the
 * procedure is renamed. Adapters are loaded from database tables into module, category and
 * Auspraegung dictionaries that live in the injected cache until ClearAdapter empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Data.SqlClient;
using System.Data;
using Midetec.Core.Data.SqlClient;
using Midetec.ProzedurAdapter.Settings;
using Midetec.ProzedurAdapter.DataLoader;
using System.Text.RegularExpressions;
using Midetec.ProzedurAdapter.Cache;
using Midetec.ProzedurAdapter.Config;
using System.Text;

namespace Midetec.ProzedurAdapter.Builder
{
    /// <summary>
    /// Builder and runtime entry point for procedure adapters. Per-call data travels in a
    /// ProzedurAdapterValues object. Data reused across calls sits in the cache or in each
    /// adapter's Config, which holds the cached XML texts and the TargetProcedures dictionary. The
    /// only other instance state is the three tag flags near the end of the class and the app and
    /// language settings copied onto returned adapters.
    /// </summary>
    public class ProzedurAdapterBuilder : IProzedurAdapterBuilder
    {
        /// <summary>
        /// Holds the loaded adapter dictionaries and the ad hoc adapters; CheckLoadedMitModul,
        /// CheckLoadedOhneModul and GetAdhocAdapter fill it lazily, and ClearAdapter empties it so
        /// the next lookup reloads from the loader.
        /// </summary>
        IProzedurAdapterCache cache;
        private IProzedurAdapterDataLoader loader;
        private IProzedurAdapterFactory factory;
        private IProzedurAdapterSettingsProvider settings;
        public static readonly string PreFix = "CDA_"; 

        /// <summary>
        /// Tag name prefixes. The tree walks compare them with StartsWith on lowercased names, so a
        /// tag such as all_pk is handled as an all block, and any tag beginning with ad is taken as
        /// a snippet slot.
        /// </summary>
        private readonly string ADELEMENT = "ad";
        private readonly string ALLELEMENT = "all";
        private readonly string ANYELEMENT = "any";
        private readonly string CONDITIONELEMENT = "condition";
        /// <summary>
        /// Attribute of a condition element that holds its boolean expression; it is also the
        /// attribute whose per-term results the debug comments print.
        /// </summary>
        private readonly string OPERATIONATTRIBUTE = "operation";

        /// <summary>
        /// Only stores the collaborators; nothing is loaded until the first lookup.
        /// </summary>
        public ProzedurAdapterBuilder(IProzedurAdapterCache cache, IProzedurAdapterDataLoader loader, IProzedurAdapterFactory factory, IProzedurAdapterSettingsProvider settings)
        {
            this.cache = cache;
            this.factory = factory;
            this.settings = settings;
            this.loader = loader;
        }

        /// <summary>
        /// Copied onto the shared adapter object each time GetProzedurAdapter returns it;
        /// GetProzedurAdapterOhneModul copies only Sprache.
        /// </summary>
        public bool IsWebApp { get; set; }
        public bool IsClientApp { get; set; }
        public bool IsServiceApp { get; set; }
        /// <summary>
        /// Copied onto returned adapters only when non-empty, so an unset language leaves whatever
        /// the adapter already holds.
        /// </summary>
        public string Sprache { get; set; }

        public IProzedurAdapterDataLoader Loader
        {
            get { return this.loader; }
        }

        public IProzedurAdapterSettingsProvider Settings
        {
            get { return this.settings; }
        }

        /// <summary>
        /// Empties the whole cache, so both adapter dictionaries and every ad hoc adapter are
        /// rebuilt on next use.
        /// </summary>
        public void ClearAdapter()
        {
            this.cache.Clear();
        }

        /// <summary>
        /// Runs a data load with named arguments. The order is fixed: FillParameters builds the
        /// values, CheckBedingungMatch reads them to pick the target procedure name, CheckCreated
        /// makes sure that procedure exists, and only then is it executed.
        /// </summary>
        public DataTable GetDaten(IDataAccessProzedurAdapter adapter, Dictionary<string, object> param, string tableName, string oDataFilter, string oDataSort)
        {
            // A null dictionary becomes empty, so every ordinary parameter is then sent as DBNull
            // unless it is special or a filter parameter.
            if (param == null)
                param = new Dictionary<string, object>();

            var v = FillParameters(adapter, param, oDataFilter, oDataSort);

            // Must follow FillParameters: conditions are evaluated on the filled ValueParam, and
            // the name depends on FullFilter and Sort, which setOData stored.
            v = CheckBedingungMatch(adapter, v);

            //---{plain}
            CheckCreated(adapter, v, false);
            //---{/plain}
            try { 
                // The first CheckCreated trusts the TargetProcedures cache, so a procedure dropped
                // from the database after being cached only shows up as a failure here.
                return adapter.ExecDataLoad(tableName, v.ValueParam, v.TargetProcName);
            }
            catch
            {
                // Any exception lands here. If the target procedure still exists the failure has
                // another cause and is rethrown unchanged; if it is gone, it is generated again
                // with forceCreate.
                if (!ProcedureExistsInDb(v.TargetProcName))
                {
                    // Dropping the cache forces adapter lists to reload on later calls; the
                    // adapter object passed in is still used for this retry.
                    this.ClearAdapter();

                    //---{debug}
                    adapter.Config.MainProcedureXml = null;
                    // Clearing the cached XML texts makes CreateProcedureSQL and
                    // GetProzedurAdapterSnippets read the main and adapter procedures from the
                    // database again instead of reusing old text.
                    adapter.Config.AdapterProzedurXml = null;
                    adapter.Config.AdapterProzedurCustomXml = null;
                    //---{/debug}
                    
                    CheckCreated(adapter, v, true);
                    
                    // A second failure is not caught, so it reaches the caller.
                    return adapter.ExecDataLoad(tableName, v.ValueParam, v.TargetProcName);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Positional variant: same flow and retry as the named GetDaten, but arguments are matched
        /// to procedure parameters by order.
        /// </summary>
        public DataTable GetDaten(IDataAccessProzedurAdapter adapter, string[] param, string tableName, string oDataFilter, string oDataSort)
        {
            // A null array becomes empty, so every ordinary parameter gets SafeConvertValue(null).
            if (param == null)
                param = new string[0];

            var v = FillParameters(adapter, param, oDataFilter, oDataSort);

            v = CheckBedingungMatch(adapter, v);

            //---{plain}
            CheckCreated(adapter, v, false);
            //---{/plain}
            try
            {
                // Same execution as the named variant, against the name CheckBedingungMatch
                // produced.
                return adapter.ExecDataLoad(tableName, v.ValueParam, v.TargetProcName);
            } catch
            {
                // Same recovery as the named variant: rethrow if the procedure exists, otherwise
                // clear caches, rebuild with forceCreate and try once more.
                if (!ProcedureExistsInDb(v.TargetProcName)) {
                    this.ClearAdapter();

                    //---{debug}
                    adapter.Config.MainProcedureXml = null;
                    adapter.Config.AdapterProzedurXml = null;
                    adapter.Config.AdapterProzedurCustomXml = null;
                    //---{/debug}
                    
                    CheckCreated(adapter, v, true);
                
                    return adapter.ExecDataLoad(tableName, v.ValueParam, v.TargetProcName);
                } else
                    throw;
            }

        }


        /// <summary>
        /// Because of the Conditional attribute, the compiler removes every call in builds without
        /// the DEBUG symbol, including evaluation of its arguments, so the extra GetProcedureParam
        /// call in FillParameters is not made there.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void CheckIfUnusedNamedParametersPassed(Dictionary<string, object> namedParam, IEnumerable<SqlParameter> sqlParameters)
        {
            //---{plain}
            var sqlParameterArray = sqlParameters as SqlParameter[] ?? sqlParameters.ToArray();
            // Each passed key must name a procedure parameter, compared lowercased and without the
            // leading @. For example, key "Name" matches "@name", while a key "@Name" does not
            // match and asserts.
            foreach (var passedParamName in namedParam.Keys)
            {
                System.Diagnostics.Debug.Assert(sqlParameterArray.Any(parameter => parameter.ParameterName.ToLowerInvariant().TrimStart('@') == passedParamName.ToLowerInvariant()), "Passed named Procedureparameter not used by procedure.", passedParamName);
            } //---{plain}
        }

        /// <summary>
        /// Builds the value dictionary for the adapter's main procedure from named arguments, keyed
        /// by parameter name lowercased without @. Each parameter is resolved in this order: return
        /// values are skipped, special values from the adapter win, fv_ parameters take their value
        /// from the OData filter, and the rest are looked up in param or set to DBNull.
        /// </summary>
        public ProzedurAdapterValues FillParameters(IDataAccessProzedurAdapter adapter, Dictionary<string, object> param, string oDataFilter, string oDataSort)
        {
            var procedureName = adapter.GetMainProcName();
            var valueParam = new Dictionary<string, object>();
            
            var v = new ProzedurAdapterValues(procedureName, valueParam);
            
            // FilterInfos is read inside the loop below, so the OData filter and sort must be
            // handed to v before it.
            v.setOData(oDataFilter, oDataSort);

            //find parameter for the filter by name fv_xxx
            CheckIfUnusedNamedParametersPassed(param, loader.GetProcedureParam(procedureName));
            // Dictionary.Add throws ArgumentException if two procedure parameters normalise to the
            // same key, e.g. @Name and @NAME.
            foreach (var parameter in loader.GetProcedureParam(procedureName))
            {
                object val;
                // Example: @FV_Status becomes fv_status, which is the key used in valueParam and
                // in param lookups.
                var parameterName = parameter.ParameterName.ToLowerInvariant().TrimStart('@');

                if (parameter.Direction == ParameterDirection.ReturnValue)
                    continue;

                // Special values come first and end the iteration with continue, so a caller
                // cannot override them through param or the filter.
                if (adapter.GetSpecialParamValue(false, parameter, out val))
                {
                    valueParam.Add(parameterName, val);//Is Overwritten with same value in GetSpecialParamValue, because it can't keep it's own state.
                    continue;
                }

                // Filter parameters: fv_status is fed from the filter entry status, never from
                // param, so a caller's value under that name is ignored.
                if (parameterName.StartsWith("fv_", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Remove(0, 3) drops the fv_ prefix: fv_status gives status.
                    var filterKeyName = parameterName.Remove(0, 3).ToLowerInvariant();

                    if (v.FilterInfos.ContainsKey(filterKeyName))
                    {
                        var info = v.FilterInfos[filterKeyName];
                        // Only the first filter entry for a name supplies the value. If the list
                        // is null or empty, no entry is added for this parameter at all, yet
                        // addFilterParam still records it.
                        if (info != null && info.Count > 0)
                        {
                            // Remembers which SQL parameter carries this filter value.
                            info[0].ParameterKey = parameterName;
                            valueParam.Add(parameterName, parameter.SafeConvertValue(info[0].Value));
                        }

                        v.addFilterParam(filterKeyName, parameter.ParameterName);
                        continue;
                    }
                    else
                    {
                        // A fv_ parameter with no matching filter entry is sent as DBNull.
                        valueParam.Add(parameterName, DBNull.Value);
                        continue;
                    }
                }
                
                // ContainsKey uses the caller dictionary's own comparer; with the default one, a
                // key is found only when written lowercase and without @, e.g. "status" for
                // @Status.
                if (param.ContainsKey(parameterName))
                    valueParam.Add(parameterName, parameter.SafeConvertValue(param[parameterName]));
                else 
                    valueParam.Add(parameterName, DBNull.Value);
            }

            //---{plain}
            return v;//---{/plain}
        }

        public ProzedurAdapterValues FillParameters(IDataAccessProzedurAdapter adapter, string[] param, string oDataFilter, string oDataSort)
        {
            var procedureName = adapter.GetMainProcName();
            // Index into param; advanced only when an ordinary parameter takes a value.
            var paramIndex = 0;
            var valueParam = new Dictionary<string, object>();
            
            var v = new ProzedurAdapterValues(procedureName, valueParam);

            v.setOData(oDataFilter, oDataSort);

            //find parameter for the filter by name fv_xxx
            foreach (var parameter in loader.GetProcedureParam(procedureName))
            {
                object val;
                var parameterName = parameter.ParameterName.ToLowerInvariant().TrimStart('@');

                if (parameter.Direction == ParameterDirection.ReturnValue)
                    continue;

                if (adapter.GetSpecialParamValue(false, parameter, out val))
                {
                    valueParam.Add(parameterName, val);//Is Overwritten with same value in GetSpecialParamValue, because it can't keep it's own state.
                    continue;
                }


                // fv_ parameters never consume a positional argument, whether or not the filter
                // has an entry for them.
                if (parameterName.StartsWith("fv_", StringComparison.InvariantCultureIgnoreCase))
                {
                    var filterKeyName = parameterName.Remove(0, 3).ToLowerInvariant();

                    if (v.FilterInfos.ContainsKey(filterKeyName))
                    {
                        var info = v.FilterInfos[filterKeyName];
                        if (info != null && info.Count > 0)
                        {
                            info[0].ParameterKey = parameterName;
                            valueParam.Add(parameterName, parameter.SafeConvertValue(info[0].Value));
                        }

                        v.addFilterParam(filterKeyName, parameter.ParameterName);
                        continue;
                    }
                    else
                    {
                        valueParam.Add(parameterName, DBNull.Value);
                    }
                }
                else
                {
                    // Surplus array elements are ignored; parameters beyond the array length are
                    // converted from null rather than set to DBNull directly.
                    if (paramIndex < param.Length)
                    {
                        val = param[paramIndex];
                        valueParam.Add(parameterName, parameter.SafeConvertValue(val));
                        paramIndex++;
                    }
                    else
                    {
                        val = null;
                        valueParam.Add(parameterName, parameter.SafeConvertValue(val));
                    }
                }
            }
            //---{plain}
            return v;//---{/plain}
        }

        /// <summary>
        /// Returns an ad hoc adapter described by a config element inside a stored procedure
        /// instead of by database rows. The config element gives the code and adapter procedure,
        /// and its cond children become the condition rows handed to the factory. The result is
        /// cached under name, so the procedure is read only on the first request.
        /// </summary>
        public IDataAccessProzedurAdapter GetAdhocAdapter(string name)
        {
            var prozAdapter = this.cache.GetAdhocAdapter(name);
            if (prozAdapter == null)
            {
                // BuildSpName joins a fixed prefix, name and "Sel" as prefix_name@Sel.
                var key = BuildSpName("eCert", name, "Sel");
                var procText = this.GetProcedureTextXmlEscaped(key);
                var xmlDoc = new XmlDocument();
                // LoadXml throws XmlException when the text is not well formed, which includes the
                // empty string returned when the procedure text has no rows.
                xmlDoc.LoadXml(procText);
                // //config finds a config element at any depth; a missing one is reported with a
                // plain Exception.
                var cfg = (XmlElement)xmlDoc.SelectSingleNode("//config");
                if (cfg == null)
                    throw new Exception("Config node not found");

                // GetAttribute returns an empty string for a missing attribute, so code and
                // adapter are empty rather than null in that case.
                var code = cfg.GetAttribute("code");
                var adapter = cfg.GetAttribute("adapter");

                var adapterRow = this.CreateAdhocAdapterRow(code, name, adapter);
                var bedingungRows = this.CreateBedingungRows(cfg);
                // The ad hoc adapter's row has module, category and Auspraegung 0, and the name
                // doubles as the main procedure name.
                prozAdapter = this.factory.Create(this, adapterRow, bedingungRows, "eCert", name);
                this.cache.SetAdhocAdapter(name, prozAdapter);
            }
            return prozAdapter;
        }

        /// <summary>
        /// Looks up an adapter by module, category and Auspraegung in the dictionary loaded with
        /// module assignment. When the category exists but the requested Auspraegung does not, the
        /// first one flagged StandardAuspraegung is taken, else the last one enumerated. For
        /// example, Auspraegungen 1 (not standard) and 2 (standard) with a request for 5 give 2.
        /// Null comes back when module or category is unknown.
        /// </summary>
        public IDataAccessProzedurAdapter GetProzedurAdapter(int modul, int kategorie, int auspraegung = 3082892)
        {
            IDataAccessProzedurAdapter result = null;
            var loadedAdapters = CheckLoadedMitModul();
            // Locks the cached dictionary instance itself, so lookups and GetAllAdapters serialize
            // with each other as long as the cache hands out the same instance.
            lock (loadedAdapters)
            {
                if (loadedAdapters.ContainsKey(modul))
                {
                    var kat = loadedAdapters[modul];
                    if (kat.ContainsKey(kategorie))
                    {
                        var aus = kat[kategorie];

                        //Empiric: if no aususpraegung found, use a standard Auspraegung
                        if (aus.ContainsKey(auspraegung))
                        {
                            result = aus[auspraegung];
                        }
                        else
                        {
                            //look for standard Auspraegung 
                            foreach (var item in aus.Values)
                            {
                                // result is overwritten on each pass, so without a standard entry
                                // the loop ends holding the last value the dictionary enumerates;
                                // an empty category leaves result null.
                                result = item;
                                if (item.Config.StandardAuspraegung)
                                {
                                    result = item;
                                    break;
                                }
                            }
                        }
                    }
                }
                // The adapter object is shared through the cache, so these settings overwrite what
                // an earlier caller set on the same instance.
                if (result != null)
                {
                    result.IsWebApp = this.IsWebApp;
                    result.IsClientApp = this.IsClientApp;
                    result.IsServiceApp = this.IsServiceApp;
                    if (!string.IsNullOrEmpty(this.Sprache))
                        result.Sprache = this.Sprache;
                }
            }
            return result;
        }

        /// <summary>
        /// Flattens the module-assigned dictionary into one array, loading it first if the cache is
        /// empty; order follows dictionary enumeration.
        /// </summary>
        public IDataAccessProzedurAdapter[] GetAllAdapters()
        {
            var result = new List<IDataAccessProzedurAdapter>();
            var loaded = CheckLoadedMitModul();
            lock (loaded)
            {
                foreach (var mod in loaded.Values)
                {
                    foreach (var auspraegungen in mod.Values)
                    {
                        foreach (var adapter in auspraegungen.Values)
                        {
                            result.Add(adapter);
                        }
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Same lookup and standard-Auspraegung fallback as GetProzedurAdapter, but on the
        /// dictionary loaded without module assignment, and only Sprache is copied onto the result.
        /// </summary>
        public IDataAccessProzedurAdapter GetProzedurAdapterOhneModul(int modul, int kategorie, int auspraegung = 3082892)
        {
            IDataAccessProzedurAdapter result = null;
            var loadedAdapters = CheckLoadedOhneModul();
            lock (loadedAdapters)
            {
                if (loadedAdapters.ContainsKey(modul))
                {
                    var kat = loadedAdapters[modul];
                    if (kat.ContainsKey(kategorie))
                    {
                        var aus = kat[kategorie];

                        //Empiric: if no aususpraegung found, use a standard Auspraegung
                        if (aus.ContainsKey(auspraegung))
                        {
                            result = aus[auspraegung];
                        }
                        else
                        {
                            //look for standard Auspraegung 
                            foreach (var item in aus.Values)
                            {
                                result = item;
                                if (item.Config.StandardAuspraegung)
                                {
                                    result = item;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (result != null)
                {
                    if (!string.IsNullOrEmpty(this.Sprache))
                        result.Sprache = this.Sprache;
                }
            }
            return result;
        }

        /// <summary>
        /// Flattens the dictionary loaded without module assignment, loading it first if needed.
        /// </summary>
        public IDataAccessProzedurAdapter[] GetAllAdaptersOhneModul()
        {
            var result = new List<IDataAccessProzedurAdapter>();
            var loaded = CheckLoadedOhneModul();
            lock (loaded)
            {
                foreach (var mod in loaded.Values)
                {
                    foreach (var auspraegungen in mod.Values)
                    {
                        foreach (var adapter in auspraegungen.Values)
                        {
                            result.Add(adapter);
                        }
                    }
                }
            }
            return result.ToArray();
        }


        /// <summary>
        /// Rebuilds adapters in place from an adapter table and a condition table. Each adapter row
        /// gets its condition rows, and the factory's result is filed under Config.FK_DatenModul,
        /// FK_HaupKategorie and FK_Auspraegung, creating the inner dictionaries on first use.
        /// </summary>
        private void FillAdapterDict(DataTable dtpa, DataTable dtpab, Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> adapters)
        {
            // Clearing first means a reused dictionary holds only what these tables contain.
            adapters.Clear();

            var adpRows = dtpa.Select();

            for (var index = 0; index < adpRows.Length; index++)
            {
                var adapter = adpRows[index];
                // DataTable filter expression comparing the foreign key with this row's primary
                // key written in quotes, e.g. FK_ProzedurAdapter = '<key value>'.
                var filter = string.Format("FK_ProzedurAdapter = '{0}'", adapter["PK_ProzedurAdapter"]);
                // Condition rows for this adapter reach the factory sorted by Code.
                var fdpbRows = dtpab.Select(filter, "Code");

                // The fixed prefix and the HauptProzedur text are passed to the factory along with
                // the rows.
                var prozAdapter = this.factory.Create(this, adapter, fdpbRows, "eCert", adapter["HauptProzedur"].ToString());
                
                //---{plain}
                Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>> adp;
                if (adapters.ContainsKey(prozAdapter.Config.FK_DatenModul))
                {
                    adp = adapters[prozAdapter.Config.FK_DatenModul];
                }
                else
                {
                    adapters[prozAdapter.Config.FK_DatenModul] = adp = new Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>();
                }

                Dictionary<int, IDataAccessProzedurAdapter> kat;
                if (adp.ContainsKey(prozAdapter.Config.FK_HaupKategorie))
                {
                    kat = adp[prozAdapter.Config.FK_HaupKategorie];
                }
                else
                {
                    adp[prozAdapter.Config.FK_HaupKategorie] = kat = new Dictionary<int, IDataAccessProzedurAdapter>();
                }

                // A later row with the same module, category and Auspraegung replaces the earlier
                // adapter.
                kat[prozAdapter.Config.FK_Auspraegung] = prozAdapter;
                //---{/plain}
            }
            
        }

        /// <summary>
        /// Returns the cached dictionary of adapters without module assignment, or loads it from
        /// the two all-rows queries and stores it. The dictionary is filled completely before it is
        /// put into the cache, and both DataTables are disposed after filling.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> CheckLoadedOhneModul()
        {
            var result = cache.GetAdapterOhneModul();
            if (result == null)
            {
                result = new Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>>();
                using (var dtpa = this.loader.GetProzedurAdapterAll())
                {
                    using (var dtpab = this.loader.GetProzedurAdapterBedingungAll())
                    {
                        this.FillAdapterDict(dtpa, dtpab, result);
                    }
                }
                cache.SetAdapterOhneModul(result);
            }
            return result;
        }

        /// <summary>
        /// Same lazy load as CheckLoadedOhneModul, using the module-assigned adapter and condition
        /// queries and the cache's separate slot.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>> CheckLoadedMitModul()
        {
            var result = cache.GetAdapterMitModul();
            if (result == null)
            {
                result = new Dictionary<int, Dictionary<int, Dictionary<int, IDataAccessProzedurAdapter>>>();
                using (var dtpa = this.loader.GetProzedurAdapterZuModulAll())
                {
                    using (var dtpab = this.loader.GetProzedurAdapterBedingungZuModulAll())
                    {
                        this.FillAdapterDict(dtpa, dtpab, result);
                    }
                }
                cache.SetAdapterMitModul(result);
            }
            return result;
        }

        /// <summary>
        /// Creates a procedure through the Admin_ExecuteProcedure stored procedure, passing the SQL
        /// text, the name, and 1 or 0 for whether an existing procedure is removed first.
        /// </summary>
        public void CreateProcedureInDB(string procText, string procName, bool delete)
        {
            var param = new Dictionary<string, object>();
            param.Add("@ProcSQL", procText);
            param.Add("@ProcName", procName);
            param.Add("@DelExisting", delete?1:0);
            this.loader.ExecuteCommandNonQuery("Admin_ExecuteProcedure", CommandType.StoredProcedure, param);
        }

        /// <summary>
        /// Generates the SQL text of a target procedure. The main procedure's escaped text is read
        /// once and kept in Config.MainProcedureXml, and adapter and custom adapter snippets are
        /// collected by part name. CheckBedingungen then rewrites the XML tree for v's matches. The
        /// tree's plain text, with the main procedure name replaced by the target name, follows a
        /// block of header comments.
        /// </summary>
        public string CreateProcedureSQL(IDataAccessProzedurAdapter adapter, ProzedurAdapterValues v)
        {
            // Locking the name string serializes the lazy read for callers holding the same string
            // instance.
            lock (v.MainProcName)
            {
                // Read only while the cached text is empty; the retry in GetDaten nulls it to
                // force a fresh read.
                if (string.IsNullOrEmpty(adapter.Config.MainProcedureXml))
                {
                    adapter.Config.MainProcedureXml = GetProcedureTextXmlEscaped(v.MainProcName);
                }
            }

            // The cached text is parsed afresh on each call because CheckBedingungen mutates the
            // tree it is given.
            var mainProc = new XmlDocument();
            mainProc.LoadXml(adapter.Config.MainProcedureXml);

            // FirstChild is taken as the root element, so the escaped text must begin with its
            // enclosing tag; an XML declaration or comment before it would become FirstChild
            // instead.
            var root = mainProc.FirstChild;
            var adapterSnippets = new Dictionary<string, XmlNode>();

            if (!string.IsNullOrWhiteSpace(adapter.Config.AdapterProzedur))
            {
                lock (adapter.Config.AdapterProzedur)
                {
                    // GetProzedurAdapterSnippets returns the text it parsed, which is stored back
                    // so later builds skip the database read; the snippet dictionary itself is
                    // rebuilt on every call.
                    adapter.Config.AdapterProzedurXml = GetProzedurAdapterSnippets(adapter.Config.AdapterProzedur, adapterSnippets, adapter.Config.AdapterProzedurXml);
                }
            }
            // Custom snippets are kept apart because adapter snippets take precedence for the same
            // part name.
            var adapterSnippetsCustom = new Dictionary<string, XmlNode>();

            if (!string.IsNullOrWhiteSpace(adapter.Config.AdapterProzedurCustom))
            {
                lock (adapter.Config.AdapterProzedurCustom)
                {
                    adapter.Config.AdapterProzedurCustomXml = GetProzedurAdapterSnippets(adapter.Config.AdapterProzedurCustom, adapterSnippetsCustom, adapter.Config.AdapterProzedurCustomXml);
                }
            }

            // After this call the tree holds only kept blocks, substituted snippets and comment
            // text, and DebugActive and DescriptionActive reflect the tags met during the walk.
            CheckBedingungen(adapter, root, v, adapterSnippets, adapterSnippetsCustom, adapter.Config.AdapterProzedur, adapter.Config.AdapterProzedurCustom);

            // InnerText joins all text of the rewritten tree, so the tags themselves disappear.
            // MainProcName is used as a regular expression pattern, case-insensitively, and every
            // occurrence is replaced; for example, a main name Kunde@Sel turns into CDA_K1_001@Sel
            // wherever it appears in the text.
            var mainProcNewName = Regex.Replace(root.InnerText, v.MainProcName, v.TargetProcName, RegexOptions.IgnoreCase);

            var sb = new StringBuilder();
            sb.AppendLine("-- Main procedure: " + v.MainProcName);
            // DateTime.Now makes each generated text different, even for the same conditions.
            sb.AppendLine("-- Created: " + DateTime.Now.ToString());

            //---{debug}
            if (!string.IsNullOrEmpty(adapter.Config.AdapterProzedur))
                sb.AppendLine("-- Adapter procedure used to Create: eCert_" + adapter.Config.AdapterProzedur + "@Sel");

            if (!string.IsNullOrEmpty(adapter.Config.AdapterProzedurCustom))
                sb.AppendLine("-- Adapter custom procedure used to Create: eCert_" + adapter.Config.AdapterProzedurCustom + "@Sel");

            // These hint lines name the tags a main procedure can contain to switch the generated
            // comments.
            sb.AppendLine("-- Add ---{debug /} for debugging in " + v.MainProcName);
            sb.AppendLine("-- Add ---{plain /} for no comments in " + v.MainProcName);
            sb.AppendLine("-- Add ---{description /} for description of the commands in " + v.MainProcName);
            
            // DebugActive was set during the walk above or is left over from an earlier build on
            // this instance; only a plain tag turns it off again.
            if (DebugActive)
            {
                sb.AppendLine("--Procedure Adapter Values:");
                sb.Append("--");
                foreach (var value in v.ValueParam)
                {
                    // Both null and DBNull print as null.
                    var st = value.Value != null && value.Value != DBNull.Value ? value.Value.ToString() : "null";
                    sb.Append(value.Key + ": " + st + " " );
                }
                sb.AppendLine();
                sb.AppendLine("--Matching:");
                // Matching and MatchingCodeValue are both filled in CheckBedingungMatch; the count
                // of one guards printing the other.
                if (v.Matching.Count > 0)
                {
                    sb.Append("--");
                    string matchString = "";
                    // Despite its name, firstRun ends true when at least one item was printed, and
                    // then the trailing ", " is cut: items A and B give "A, B".
                    bool firstRun = false;
                    foreach (var item in v.MatchingCodeValue)
                    {
                        matchString += item.Item1 + ", ";
                        firstRun = true;
                    }
                    if (firstRun)
                        matchString = matchString.Substring(0, matchString.Length - 2);
                    sb.AppendLine(matchString);
                }
                sb.AppendLine("--not Matching:");
                if (v.NotMatching.Count > 0)
                {
                    sb.Append("--");
                    string notMatchString = "";
                    bool firstRun = false;
                    foreach (var item in v.NotMatchingCodeValue)
                    {
                        notMatchString += item.Item1 + ", ";
                        firstRun = true;
                    }
                    if (firstRun)
                        notMatchString = notMatchString.Substring(0, notMatchString.Length - 2);
                    sb.AppendLine(notMatchString);
                }
            }
            // DescriptionActive is set by a description tag and is not turned off by this class,
            // so once set it stays on for later builds on this instance.
            if (DescriptionActive)
            {
                sb.AppendLine("--Description:");
                sb.AppendLine("--Characters '{' and '}' are replaced by '<' and '>'");

                sb.AppendLine("--Adapterprozeduren:");
                sb.AppendLine("--Hauptprozeduren can be extended or changed in an Adapterprozedure. That works like code snipptes.");
                sb.AppendLine("--Tags need to be in the Hauptprozedur and in the Adapterprozedure. Tags are taken from the Adapterprozedure and are replaced in the Hauptprozedure.");

                sb.AppendLine("--all: all conditions must be conform to an expression:");
                sb.AppendLine("--{all BedingungKey = \"true\" BedingungKey2 = \"false\" BedingungKeyXX = \"true\"}");
                sb.AppendLine("--{/ all}");

                sb.AppendLine("--any: at least on condition must be conform to an expression");
                sb.AppendLine("--{any BedingungKey = \"true\" BedingungKey2 = \"false\" BedingungKeyXX = \"true\"}");
                sb.AppendLine("--{/ any}");

                sb.AppendLine("--condition: you can define an condition with (or,and) that must be satisfied");
                sb.AppendLine("--{condition operation = \"(BedingungKey=false or BedingungKey2=true) and BedingungKey3=true\"}");
                sb.AppendLine("--{/ condition}");

                sb.AppendLine("--Tags can be extended all_pk, all_person, will be interpreted as an all node");
            }//---{/plain}
            // The procedure body comes after all header comments.
            sb.AppendLine(mainProcNewName);

            return sb.ToString();
        }

        /// <summary>
        /// Asks SQL Server whether a procedure of that name exists in sys.objects; the name is
        /// compared without a schema, so a match in any schema counts.
        /// </summary>
        private bool ProcedureExistsInDb(string targetProcName)
        {
            var sql = "select cast(case when exists(SELECT * FROM sys.objects WHERE type = 'P' AND name = @name) then 1 else 0 end as bit) DoesExist";
            var param = new Dictionary<string, object>();
            param.Add("@name", targetProcName);
            using (var rdr = loader.ExecuteReader(sql, CommandType.Text, param))
            {
                // The SELECT has no FROM and so returns exactly one row, which is why Read's
                // result is not checked.
                rdr.Read();
                if (rdr.GetBoolean(0))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads a procedure's text, one row per chunk, through the Base_GetProcTextXMLEscaped
        /// procedure and turns it into XML. Braces become angle brackets and every "---" is
        /// removed, so a SQL comment line such as ---{all Foo="true"} becomes the element start
        /// &lt;all Foo="true"&gt;. No rows give an empty string.
        /// </summary>
        private string GetProcedureTextXmlEscaped(string procName)
        {
            var linesOfCode = new StringBuilder();
            var param = new Dictionary<string, object>();
            param.Add("@procedure_name", procName);

            using (var rdr = loader.ExecuteReader("Base_GetProcTextXMLEscaped", CommandType.StoredProcedure, param))
            {
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        linesOfCode.Append(rdr.GetString(0));
                    }    
                    // Replacement runs on the whole text, so any brace in the SQL, not only in tag
                    // comments, becomes an angle bracket, and every occurrence of three dashes is
                    // dropped.
                    linesOfCode = linesOfCode.Replace('{', '<').Replace('}', '>').Replace("---", "");
                }
            }
            
            return linesOfCode.ToString();
            
        }

        /// <summary>
        /// Collects snippet elements from an adapter procedure into adapterParts, keyed by their
        /// lowercased part attribute. A plain name such as Kunde is first expanded by BuildSpName,
        /// while a name containing @ is used as given. The text is fetched only when procText is
        /// empty, and it is returned so the caller can cache it.
        /// </summary>
        private string GetProzedurAdapterSnippets(string adapterProcName, Dictionary<string, XmlNode> adapterParts, string procText)
        {
            if (!string.IsNullOrWhiteSpace(adapterProcName) && !adapterProcName.Contains('@'))
                adapterProcName = BuildSpName("eCert", adapterProcName, "Sel");

            if (!string.IsNullOrWhiteSpace(adapterProcName))
            {
                if (string.IsNullOrEmpty(procText))
                {
                    procText = GetProcedureTextXmlEscaped(adapterProcName);
                }
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(procText);
                
                var root = xmlDoc.FirstChild;
                // Only direct children of the root are read; a later element with the same part
                // replaces an earlier one.
                foreach (var child in root.ChildNodes)
                {
                    var node = child as XmlNode;
                    if (node != null && node.NodeType == XmlNodeType.Element && node.Name.ToLowerInvariant().StartsWith(ADELEMENT))
                    {
                        var elem = (XmlElement)node;
                        if (elem.HasAttribute("part"))
                        {
                            adapterParts[elem.GetAttribute("part").ToLowerInvariant()] = elem;
                        }
                    }
                }
            }
            // Returns the text that was parsed, or the unchanged argument when there was no
            // adapter name.
            return procText;
        }

        /// <summary>
        /// Evaluates every condition of the adapter against v and builds v.TargetProcName. Matched
        /// conditions add their Bezeichnung to Matching and their Code to the name; others go to
        /// NotMatching. Example: adapter code K1 with conditions 001, 002 and 003, of which 001 and
        /// 003 match, and no filter or sort, gives CDA_K1_001003@Sel, so each combination of
        /// matches gets its own procedure.
        /// </summary>
        public ProzedurAdapterValues CheckBedingungMatch(IDataAccessProzedurAdapter adapter, ProzedurAdapterValues v)
        {
            // Clearing makes repeated calls on the same values start fresh for Matching and
            // NotMatching.
            v.Matching.Clear();
            v.NotMatching.Clear();

            // The name starts as CDA_, the adapter code and an underscore.
            var allVal = new StringBuilder(PreFix);
            allVal.Append(adapter.Config.Code);
            allVal.Append('_');

            // Conditions are evaluated in array order, which is also the order in which matched
            // codes are appended to the name.
            for (int i = 0; i < adapter.Config.Bedingungen.Length; i++)
            {
                var result = false;
                var bedingung = adapter.Config.Bedingungen[i];

                // Parameter conditions compare the filled value found under GetKey with the
                // condition's own rule in IsMatching.
                if (bedingung.IsParameter)
                {
                    // get Key (f_KeyName)
                    var key = bedingung.GetKey();

                    if (v.ValueParam.ContainsKey(key))
                    {
                        result = bedingung.IsMatching(v.ValueParam[key]);
                    }
                    else
                    {
                        // Debug.Fail reports only in debug builds; otherwise a missing parameter
                        // simply counts as not matching.
                        System.Diagnostics.Debug.Fail(String.Format("Parameter {0} nicht gefunden", bedingung.BedingungKey));
                    }
                }
                else if (bedingung.IsSystemSetting)
                {
                    // System settings match either by case-insensitive substring or by
                    // case-insensitive equality with MatchValue, and MatchValueIsNot inverts
                    // either result. Example: setting "Alpha,Beta" with MatchValue "beta" and the
                    // contains flag gives true, and false when MatchValueIsNot is also set. A
                    // missing setting stays false without inversion.
                    if (settings.HasSysSetting(bedingung.BedingungKey))
                    {
                        if (bedingung.MatchValueTrueIfContains)
                            result = (settings.GetSysSetting(bedingung.BedingungKey) ?? string.Empty).ToLowerInvariant().Contains(bedingung.MatchValue.ToLowerInvariant());
                        else
                            result = bedingung.MatchValue.Equals(settings.GetSysSetting(bedingung.BedingungKey), StringComparison.CurrentCultureIgnoreCase);
                        if (bedingung.MatchValueIsNot)
                            result = !result;
                    }
                    else
                    {
                        // Missing settings whose key starts with Organisation_ are not asserted;
                        // they still count as not matching.
                        if (!bedingung.BedingungKey.StartsWith("Organisation_"))
                            System.Diagnostics.Debug.Fail(String.Format("Systemeinstellung {0} wurde nicht gefunden", bedingung.BedingungKey));
                    }
                    
                }
                else if (bedingung.IsModul)
                {
                    // A MatchValue of 36 characters, the length of a hyphenated GUID, is parsed as
                    // a module id, and new Guid throws FormatException if it is not one. Any other
                    // value checks the module by BedingungKey. MatchValueIsNot is not applied
                    // here.
                    if (bedingung.MatchValue != null && bedingung.MatchValue.Length == 36)
                        result = settings.GetSysSettingModuleSet(new Guid(bedingung.MatchValue));
                    else
                        result = settings.GetSysSettingModuleSet(bedingung.BedingungKey);
                }
                else if (bedingung.IsRight)
                {
                    // Rights use MatchValue in the form object.attribute: the object is the text
                    // before the first dot and the attribute is everything after it, so
                    // Person.Adresse.Ort gives Person and Adresse.Ort. At least two non-empty
                    // parts are required, and MatchValueIsNot inverts the visibility result.
                    var parts = bedingung.MatchValue.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 1)
                    {
                        string objekt = parts[0];
                        string attribut = bedingung.MatchValue.Substring(bedingung.MatchValue.IndexOf('.') + 1);

                        result = settings.GetAttributeVisible(objekt, attribut);
                        if (bedingung.MatchValueIsNot)
                            result = !result;
                    }
                    else
                        System.Diagnostics.Debug.Fail(String.Format("Falsche Objekt/Attribut Einstellung {0}", bedingung.BedingungKey));
                }
                else if (!string.IsNullOrEmpty(bedingung.MatchValue))
                {
                    // A condition with no type flag but a MatchValue is evaluated like a parameter
                    // condition; one with neither stays false.
                    string parameterKey = bedingung.GetKey();
                    if (v.ValueParam.ContainsKey(parameterKey))
                    {
                        result = bedingung.IsMatching(v.ValueParam[parameterKey]);
                    }
                    else
                    {
                        System.Diagnostics.Debug.Fail(String.Format("Parameter {0} nicht gefunden", bedingung.BedingungKey));
                    }
                }

                // Matching and NotMatching feed the all, any and condition checks in
                // CheckBedingungen; the code joins the name only on a match.
                if (result)
                {
                    //---{plain}
                    v.Matching.Add(bedingung.Bezeichnung);
                    // The type label and expression text serve only the debug header of the
                    // generated procedure; the first flag found in this order decides the label.
                    var TypeString = "";

                    if (bedingung.IsModul)
                        TypeString = "IsModul";
                    else if (bedingung.IsParameter)
                        TypeString = "IsParameter";
                    else if (bedingung.IsRight)
                        TypeString = "IsRight";
                    else if (bedingung.IsSystemSetting)
                        TypeString = "IsSystemSetting";
                    else
                        TypeString = "notdefined";
                    var exp = "";
                    if (bedingung.MatchValueIsNot)
                    {
                        exp = " MatchValueIsNot";
                    }
                    else if (bedingung.MatchValueTrueIfContains)
                    {
                        exp = " MatchValueTrueIfContains";
                    }
                    else if (bedingung.TrueIFValueIsNull)
                    {
                        exp = " TrueIFValueIsNull";
                    }
                    else if (bedingung.TrueIFValueIsNotNull)
                    {
                        exp = " TrueIFValueIsNotNull";
                    }
                    else
                    {
                        var value = "";
                        if (string.IsNullOrEmpty(bedingung.MatchValue))
                        {
                            value = "null";
                        }
                        else
                        {
                            value = bedingung.MatchValue;
                        }
                        exp = " = " + value;
                    }

                    var matchVal = "";
                    var matchKey = bedingung.GetKey();
                    if (v.ValueParam.ContainsKey(matchKey))
                    {
                        var paramValue = v.ValueParam[matchKey];
                        matchVal = paramValue.ToString();
                        if (paramValue == DBNull.Value)
                        {
                            matchVal = "null";
                        }
                    }
                    else matchVal = "null";

                    // Example: a matched parameter condition Status with MatchValue offen and
                    // value offen gives " Type:[Status(IsParameter)  = offen] Evaluation:[Status =
                    // offen => true]".
                    var evaluation = " Type:[" + bedingung.BedingungKey + "(" + TypeString + ") " + exp + "]" + " Evaluation:[" + bedingung.BedingungKey + " = " + matchVal + " => true]";
                    // Item1 is the Bezeichnung that the debug comments look up by attribute name,
                    // and Item2 is the evaluation text.
                    v.MatchingCodeValue.Add(new Tuple<string, string, string, string>(bedingung.Bezeichnung, evaluation, bedingung.Code, bedingung.MatchValue));
                    allVal.Append(bedingung.Code);
                    //---{/plain}
                }
                else
                {
                    //---{plain}
                    v.NotMatching.Add(bedingung.Bezeichnung);

                    var TypeString = "";

                    if (bedingung.IsModul)
                        TypeString = "IsModul";
                    else if (bedingung.IsParameter)
                        TypeString = "IsParameter";
                    else if (bedingung.IsRight)
                        TypeString = "IsRight";
                    else if (bedingung.IsSystemSetting)
                        TypeString = "IsSystemSetting";
                    else
                        TypeString = "notdefined";
                    var exp = "";
                    if (bedingung.MatchValueIsNot)
                    {
                        exp = " MatchValueIsNot";
                    }
                    else if (bedingung.MatchValueTrueIfContains)
                    {
                        exp = " MatchValueTrueIfContains";
                    }
                    else if (bedingung.TrueIFValueIsNull)
                    {
                        exp = " TrueIFValueIsNull";
                    }
                    else if (bedingung.TrueIFValueIsNotNull)
                    {
                        exp = " TrueIFValueIsNotNull";
                    }
                    else
                    {
                        var value = "";
                        if (string.IsNullOrEmpty(bedingung.MatchValue))
                        {
                            value = "null";
                        }
                        else
                        {
                            value = bedingung.MatchValue;
                        }
                        exp = bedingung.BedingungKey + " = " + value;
                    }

                    var matchVal = "";
                    var matchKey = bedingung.GetKey();
                    if (v.ValueParam.ContainsKey(matchKey))
                    {
                        var paramValue = v.ValueParam[matchKey];
                        matchVal = paramValue.ToString();
                        if (paramValue == DBNull.Value)
                        {
                            matchVal = "null";
                        }
                    }
                    else matchVal = "null";

                    // Same text as for a match, ending in => false; here the expression part also
                    // starts with BedingungKey when no special rule applies.
                    var evaluation = " Type:[" + bedingung.BedingungKey + "(" + TypeString + ") " + exp + "]" + " Evaluation:[" + bedingung.BedingungKey + " = " + matchVal + " => false]";
                    v.NotMatchingCodeValue.Add(new Tuple<string, string, string, string>(bedingung.Bezeichnung, evaluation, bedingung.Code, bedingung.MatchValue));
                    //---{/plain}
                }
            }

            // A non-empty filter adds f plus its string hash, so the filter text becomes part of
            // the name; a negative hash keeps its minus sign, e.g. f-12345.
            if (!string.IsNullOrEmpty(v.FullFilter))
            {
                var tcode = string.Format("f{0}", v.FullFilter.GetHashCode());
                allVal.Append(tcode);
            }

            // The sort adds s plus its hash in the same way, after the filter part.
            if (!string.IsNullOrEmpty(v.Sort))
            {
                var tcode = string.Format("s{0}", v.Sort.GetHashCode());
                allVal.Append(tcode);
            }

            // Every target name ends in @Sel.
            allVal.Append("@Sel");
            v.TargetProcName = allVal.ToString();
            return v;
        }

        

        /// <summary>
        /// Tag flags set while CheckBedingungen walks a tree and read when CreateProcedureSQL
        /// writes its header. They live on the instance, so they carry over between builds, and
        /// concurrent builds share them.
        /// </summary>
        private bool DebugActive { get; set; }
        private bool PlainActive { get; set; }
        private bool DescriptionActive { get; set; }

        /// <summary>
        /// Recursively rewrites one level of the procedure tree for the matches in v. ad tags
        /// receive snippet content, all, any and condition blocks are marked for removal or kept,
        /// filter and sort tags are replaced by text, and a summary tag receives the match lists.
        /// Removals and debug comments are applied only after the whole level is walked. Each
        /// element's children are walked right after its own handling, so freshly inserted snippet
        /// content is processed too.
        /// </summary>
        private void CheckBedingungen(IDataAccessProzedurAdapter adapter, XmlNode root, ProzedurAdapterValues v, Dictionary<string, XmlNode> adapterSnippets, Dictionary<string, XmlNode> adapterSnippetsCustom, string adapterProzedurName, string adapterProzedurCustomName)
        {
            // Kept all, any and condition blocks, gathered only while DebugActive, to be wrapped
            // in begin and end comments.
            var aOrOChildren = new List<XmlNode>();
            var removeChildren = new List<XmlNode>();
            // Only one summary element per level is tracked; with several, the last one is
            // replaced.
            var summaryChild = (XmlNode)null;
            
            // The next sibling is taken first: a filter or sort tag replaced by its text has none left.
            XmlNode next;
            for (var child = root.FirstChild; child != null; child = next)
            {
                next = child.NextSibling;
                if (child.NodeType == XmlNodeType.Element)
                {
                    var tagName = child.Name.ToLowerInvariant();
                    var toRemove = false;
                    var toAllOrAny = false;

                    //---{plain}
                    if (tagName.StartsWith("debug"))
                    {
                        // A debug tag switches debug comments on for elements met after it and for
                        // the header, and a plain tag does the reverse.
                        DebugActive = true;
                        PlainActive = false;
                    }
                    
                    if (tagName.StartsWith("plain"))
                    {
                        PlainActive = true;
                        DebugActive = false;
                    }

                    if (tagName.StartsWith("description"))
                    {
                        // description only switches on; no tag turns it off.
                        DescriptionActive = true;
                    } //---{/plain}
                    
                    // An ad tag with a part attribute gets the snippet of that part, from the
                    // adapter procedure first and otherwise from the custom one. An unknown part
                    // leaves the tag and its own content unchanged, so that content stays as the
                    // default text.
                    if (tagName.StartsWith(ADELEMENT))
                    {
                        var elem = (XmlElement)child;
                        if (elem.HasAttribute("part"))
                        {
                            var part = elem.GetAttribute("part").ToLowerInvariant();
                            if (!string.IsNullOrEmpty(part))
                            {
                                
                                if (adapterSnippets.ContainsKey(part))
                                {
                                    //---{debug}
                                    if (DebugActive)
                                    {
                                        // In debug mode the snippet is framed by --begin and --end
                                        // SQL comment lines naming the adapter procedure.
                                        child.InnerXml = Environment.NewLine + "--begin ad part=\"" + part + "\" from " + adapterProzedurName + Environment.NewLine + 
                                            adapterSnippets[part].InnerXml +
                                            Environment.NewLine + "--end ad part=\"" + part + "\" from " + adapterProzedurName + Environment.NewLine;
                                    } else //---{/debug}
                                        child.InnerXml = adapterSnippets[part].InnerXml;
                                }
                                else if (adapterSnippetsCustom.ContainsKey(part))
                                {
                                    //---{debug}
                                    if (DebugActive)
                                    {
                                        child.InnerXml = "--begin ad part=\"" + part + "\" from " + adapterProzedurCustomName + Environment.NewLine +
                                            adapterSnippetsCustom[part].InnerXml +
                                            "--end ad part=\"" + part + "\" from " + adapterProzedurCustomName + Environment.NewLine;
                                    } else
                                    //---{/debug}
                                        child.InnerXml = adapterSnippetsCustom[part].InnerXml;
                                }
                            }
                        }
                    }
                    else if (tagName.StartsWith(ALLELEMENT))
                    {
                        // An all block stays only when every attribute check is true; with no
                        // attributes the loop never runs and the block stays. The break stops the
                        // lazy CheckAttributes, so later attributes are not checked at all.
                        var allOK = true;
                        foreach (var ok in this.CheckAttributes(v, child))
                        {
                            allOK &= ok;
                            if (!allOK)
                            {
                                break;
                            }
                        }
                        if (!allOK)
                            toRemove = true;
                        else
                        {
                            
                            toAllOrAny = true;
                        }

                    }
                    else if (tagName.StartsWith(ANYELEMENT))
                    {
                        // An any block stays when at least one attribute check is true; with no
                        // attributes it is removed. The break ends evaluation at the first true.
                        var anyOK = false;

                        foreach (var ok in this.CheckAttributes(v, child))
                        {
                            anyOK |= ok;
                            if (anyOK)
                            {
                                break;
                            }
                        }
                        if (!anyOK)
                            toRemove = true;
                        else
                        {
                            
                            toAllOrAny = true;
                        }
                    }
                    else if (tagName.StartsWith(CONDITIONELEMENT))
                    {
                        // The condition element's operation expression decides; toRemove and
                        // toAllOrAny are set through ref.
                        CalculateCondition(v, child, ref toRemove, ref toAllOrAny);
                    }
                    else if (tagName.StartsWith("summary"))
                    {
                        // Replaced after the loop by the Matching and NotMatching lists.
                        summaryChild = child;
                    }
                    else if (tagName.StartsWith("filter"))
                    {
                        // When CheckFilter yields text it replaces the tag; an empty result leaves
                        // the tag, so its own inner text stays as the fallback.
                        var emptyFilter = this.CheckFilter(v, child);
                        if (!string.IsNullOrEmpty(emptyFilter))
                        {
                            root.ReplaceChild(root.OwnerDocument.CreateTextNode(emptyFilter), child);
                        }
                    }
                    else if (tagName.StartsWith("sort"))
                    {
                        // Same for sort: a non-empty v.Sort replaces the tag, otherwise its inner
                        // text remains.
                        if (!string.IsNullOrEmpty(v.Sort))
                        {
                            root.ReplaceChild(root.OwnerDocument.CreateTextNode(v.Sort), child);
                        }
                    }//---{plain}
                    else if (tagName.StartsWith("config") || tagName.StartsWith("cond") || tagName.ToLower().StartsWith("debug") || tagName.ToLower().StartsWith("plain") || tagName.ToLower().StartsWith("description")) //---{/plain}
                    {
                        //ignore ok
                    }
                    else
                    {
                        //---{plain}
                        System.Diagnostics.Debug.Fail(string.Format("nicht supporteter XML tag {0}", tagName));
                        //---{/plain}
                    }

                    // Removal is deferred to after the loop; the element stays in place while its
                    // children are still walked below.
                    if (toRemove)
                        removeChildren.Add(child);
                    
                    if (toAllOrAny)
                    {
                        //---{plain}
                        if (DebugActive)
                        {
                            aOrOChildren.Add(child);
                        }
                        //---{/plain}
                    }
                    
                    // Recursion covers every element with children, including blocks about to be
                    // removed and tags that were just replaced by text and are no longer in the
                    // tree.
                    if (child.HasChildNodes)
                        CheckBedingungen(adapter, child, v, adapterSnippets, adapterSnippetsCustom, adapterProzedurName, adapterProzedurCustomName);
                }

            }

            // The summary text names the main and adapter procedure and lists matching and
            // non-matching Bezeichnungen as SQL comments.
            if (summaryChild != null)
            {
                var summary = new StringBuilder();
                
                summary.AppendFormat("--{0} {1}", adapter.Config.HauptProzedur, adapter.Config.AdapterProzedur);
                summary.AppendLine();
                summary.AppendLine("--Matching:");
                summary.Append("--");
                summary.AppendLine(string.Join(", ", v.Matching));
                summary.AppendLine("--not Matching:");
                summary.Append("--");
                summary.AppendLine(string.Join(", ", v.NotMatching));

                root.ReplaceChild(root.OwnerDocument.CreateTextNode(summary.ToString()), summaryChild);
            }

            // Each removed block is replaced by a comment line naming the tag and its attributes;
            // for example, <all Foo="true"> becomes --all  Foo=true . In plain mode the text is
            // emptied, so the block vanishes without a trace.
            for (var index = 0; index < removeChildren.Count; index++)
            {
                StringBuilder comment  = new StringBuilder();
                comment.Append(Environment.NewLine);
                comment.Append("--");
                comment.Append(removeChildren[index].Name);
                comment.Append(" ");
                for (int i = 0; i < removeChildren[index].Attributes.Count; i++)
                {
                    var attr = removeChildren[index].Attributes[i];
                    comment.AppendFormat(" {0}={1} ", attr.Name, attr.Value);
                    
                    //---{debug}
                    if (DebugActive)
                    {
                        // For an operation attribute, the debug text lists each term result
                        // recorded by CalculateCondition. Both sides use the lowercased expression
                        // as key, because ParseAttributes lowercased the value before it was
                        // stored.
                        if (attr.Name.ToLower() == OPERATIONATTRIBUTE)
                        {
                            List<string> matchingValues = null;
                            List<string> notMatchingValues = null;
                            if (v.MatchingCodeOperationValue.ContainsKey(attr.Value.ToLower().ToString()))
                            {
                                matchingValues = v.MatchingCodeOperationValue[attr.Value.ToLower().ToString()];
                            }
                            if (v.NotMatchingCodeOperationValue.ContainsKey(attr.Value.ToLower().ToString()))
                            {
                                notMatchingValues = v.NotMatchingCodeOperationValue[attr.Value.ToLower().ToString()];
                            }
                            if (matchingValues != null)
                            {
                                foreach (var matchingValue in matchingValues)
                                {
                                    comment.Append("[[" + matchingValue + "]=true] ");
                                }
                            }
                            if (notMatchingValues != null)
                            {
                                foreach (var notMatchingValue in notMatchingValues)
                                {
                                    comment.Append("[[" + notMatchingValue + "]=false] ");
                                }
                            }
                            comment.Append(" matching values:[[" + attr.Value + "]=false]]");
                        }
                        else
                        {
                            //check if matching
                            var isCurrentlyMatching = true;
                            // Other attributes are looked up by Bezeichnung, first among the
                            // matched and then among the unmatched evaluations, and the evaluation
                            // text found is appended.
                            var matMatch = v.MatchingCodeValue.Find(m => m.Item1.ToLower() == attr.Name.ToLower());
                            if (matMatch == null)
                            {
                                matMatch = v.NotMatchingCodeValue.Find(m => m.Item1.ToLower() == attr.Name.ToLower());
                                isCurrentlyMatching = false;
                            }
                            if (matMatch !=null)
                                comment.Append(matMatch.Item2 + " matching values:[" + attr.Value + "=" + isCurrentlyMatching.ToString().ToLower() + "]");
                        }
                    }
                    
                }
                //---{debug}
                if (DebugActive)
                {
                    var childName = removeChildren[index].Name;
                    comment.AppendFormat(" matching:[(" + childName + ") not matched - removed]");
                }

                comment.Append(Environment.NewLine);

                // Plain mode keeps the replacement node but empties its text.
                if (PlainActive) {
                    comment.Clear();
                }
                root.ReplaceChild(root.OwnerDocument.CreateTextNode(comment.ToString()), removeChildren[index]);
            }

            // Kept blocks get a start comment with the same attribute details and an end comment.
            if (DebugActive)
            {
                for (var index = 0; index < aOrOChildren.Count; index++)
                {
                    StringBuilder comment = new StringBuilder();
                    comment.Append(Environment.NewLine);
                    comment.Append("--");
                    comment.Append(aOrOChildren[index].Name);
                    comment.Append(" ");
                    for (int attrIdx = 0; attrIdx < aOrOChildren[index].Attributes.Count; attrIdx++)
                    {
                        var attr = aOrOChildren[index].Attributes[attrIdx];
                        comment.AppendFormat(" {0}={1} ", attr.Name, attr.Value);

                        //---{debug}
                        if (DebugActive)
                        {
                            if (attr.Name.ToLower() == OPERATIONATTRIBUTE)
                            {
                                List<string> matchingValues = null;
                                List<string> notMatchingValues = null;
                                if (v.MatchingCodeOperationValue.ContainsKey(attr.Value.ToLower().ToString()))
                                {
                                    matchingValues = v.MatchingCodeOperationValue[attr.Value.ToLower().ToString()];
                                }
                                if (v.NotMatchingCodeOperationValue.ContainsKey(attr.Value.ToLower().ToString()))
                                {
                                    notMatchingValues = v.NotMatchingCodeOperationValue[attr.Value.ToLower().ToString()];
                                }
                                if (matchingValues != null)
                                {
                                    foreach (var matchingValue in matchingValues)
                                    {
                                        comment.Append("[[" + matchingValue + "]=true] ");
                                    }
                                }
                                if (notMatchingValues != null)
                                {
                                    foreach (var notMatchingValue in notMatchingValues)
                                    {
                                        comment.Append("[[" + notMatchingValue + "]=false] ");
                                    }
                                }
                                comment.Append(" matching values:[[" + attr.Value + "]=true]]");
                            }
                            else
                            {
                                //check if matching
                                var isCurrentlyMatching = true;
                                var matMatch = v.MatchingCodeValue.Find(m => m.Item1.ToLower() == attr.Name.ToLower());
                                if (matMatch == null)
                                {
                                    matMatch = v.NotMatchingCodeValue.Find(m => m.Item1.ToLower() == attr.Name.ToLower());
                                    isCurrentlyMatching = false;
                                }
                                if (matMatch != null)
                                    comment.Append(matMatch.Item2 + " matching values:[" + attr.Value + "=" + isCurrentlyMatching.ToString().ToLower() + "]");
                            }
                            
                        }
                    }
                    var childName = aOrOChildren[index].Name;
                    //---{debug}
                    if (DebugActive)
                    {
                        comment.AppendFormat(" matching:[(" + childName + ") matched - added]");
                    }
                    comment.Append(Environment.NewLine);

                    if (PlainActive)
                    {
                        comment.Clear();
                    }

                    var commentStart = root.OwnerDocument.CreateTextNode(comment.ToString());
                    // The end comment names the block tag, e.g. --end all.
                    var commentEnd = root.OwnerDocument.CreateTextNode(Environment.NewLine + "--end " + childName + " " + Environment.NewLine);
                    
                    // AppendChild followed by InsertBefore moves the same node, because inserting
                    // a node already in the tree first removes it; the start comment ends up first
                    // and the end comment last.
                    aOrOChildren[index].AppendChild(commentStart);
                    aOrOChildren[index].InsertBefore(commentStart, aOrOChildren[index].FirstChild);
                    aOrOChildren[index].InsertAfter(commentEnd, aOrOChildren[index].LastChild);
                }
            }
        }

        /// <summary>
        /// Decides a condition block from its operation attribute, e.g. "(a=false or b=true) and
        /// c=true". The expression is split into tokens, and each name=bool pair becomes True or
        /// False via CheckAttributesWithCondition. Operators are reordered into postfix with a
        /// stack, with and binding tighter than or and brackets respected, and the postfix list is
        /// evaluated. False sets toRemove and True sets toAllorAny.
        /// </summary>
        private void CalculateCondition(ProzedurAdapterValues v, XmlNode child, ref bool toRemove, ref bool toAllorAny)
        {
            var tokens = new List<Token>();

            var attributes = ParseAttributes(child);

            // The dictionary indexer throws KeyNotFoundException when the element has no operation
            // attribute, so every condition element needs one.
            var opString = attributes[OPERATIONATTRIBUTE];
            if (opString != null)
            {
                // The value was lowercased by ParseAttributes, so AND and OR arrive as and and or,
                // which Terminal still recognises, and the bool words pass IsBool's lowercase
                // check.
                var input = opString.Item2;
                // One character of lookahead is all this lexer uses.
                var lexer = new ExpressionEvaluatorLexer(input, 1);
                var token = new Token(TokenType.Ident, string.Empty);

                // Collects every token up to EOF; a character the lexer does not accept, such as a
                // leading digit, throws.
                while (token.Type_ != TokenType.EOF)
                {
                    token = lexer.NextToken();

                    if (token.Type_ != TokenType.EOF)
                        tokens.Add(token);
                }

                var stack = new Stack<TokenType>();
                var identifier = string.Empty;
                var boolString = string.Empty;
                var output = new List<TokenType>();

                // Trace for (a=false or b=true) and c=true with a and b unmatched and c matched: (
                // is pushed, a=false gives True, or is pushed above the bracket, b=true gives
                // False, ) moves or to output, and is pushed, c=true gives True, and the final pop
                // adds and. The output True False or True and evaluates to True, so the block
                // stays.
                foreach (var item in tokens)
                {
                    if (item.Type_ == TokenType.OpenBracket)
                    {
                        stack.Push(TokenType.OpenBracket);
                    }
                    else if (item.Type_ == TokenType.ClosedBracket)
                    {
                        // A closing bracket pops operators to output until its opening bracket;
                        // without one, Stack.Pop throws InvalidOperationException on the empty
                        // stack.
                        var local = stack.Pop();

                        while (local != TokenType.OpenBracket)
                        {
                            if (local != TokenType.OpenBracket)
                                output.Add(local);

                            local = stack.Pop();
                        }
                    }
                    else if (item.Type_ == TokenType.And)
                    {
                        // and binds tighter than or: only waiting and operators go out first.
                        while (stack.Count > 0 && stack.Peek() == TokenType.And)
                            output.Add(stack.Pop());
                        stack.Push(item.Type_);
                    }
                    else if (item.Type_ == TokenType.Or)
                    {
                        // Stops at an open bracket, which stays on the stack for its closing one.
                        while (stack.Count > 0 && (stack.Peek() == TokenType.And || stack.Peek() == TokenType.Or))
                            output.Add(stack.Pop());
                        stack.Push(item.Type_);
                    }
                    else if (item.Type_ == TokenType.Ident)
                    {
                        // Equal and String tokens are passed over; a name is held until the bool
                        // that follows it.
                        identifier = item.Text;
                    }
                    else if (item.Type_ == TokenType.Bool)
                    {
                        boolString = item.Text;

                        var matching = CheckAttributesWithCondition(v, identifier, boolString);

                        if (matching)
                        {
                            // Each term's text is recorded under the whole lowercased expression
                            // for the debug comments; two condition elements with the same
                            // expression add to the same list.
                            if (!v.MatchingCodeOperationValue.ContainsKey(input))
                            {
                                List<string> sl = new List<string>() { identifier + "=" + boolString };
                                v.MatchingCodeOperationValue.Add(input, sl);
                            }
                            else
                            {
                                var existing = v.MatchingCodeOperationValue[input];
                                existing.Add(identifier + "=" + boolString);
                            }

                            // Terms enter the postfix list already evaluated, so the second stage
                            // only combines True and False.
                            output.Add(TokenType.True);
                        }
                        else
                        {
                            if (!v.NotMatchingCodeOperationValue.ContainsKey(input))
                            {
                                List<string> sl = new List<string>() { identifier + "=" + boolString };
                                v.NotMatchingCodeOperationValue.Add(input, sl);
                            }
                            else
                            {
                                var existing = v.NotMatchingCodeOperationValue[input];
                                existing.Add(identifier + "=" + boolString);
                            }
                            output.Add(TokenType.False);
                        }
                    }
                }

                // Remaining operators go to output; an unclosed opening bracket is dropped.
                while (stack.Count > 0)
                {
                    var local = stack.Pop();
                    if (local == TokenType.And || local == TokenType.Or)
                    {
                        output.Add(local);
                    }
                }

                var evaluationStack = new Stack<TokenType>();

                foreach (TokenType token2 in output)
                {
                    if (token2 == TokenType.True || token2 == TokenType.False)
                    {
                        evaluationStack.Push(token2);
                    }
                    else
                    {
                        if (token2 == TokenType.And)
                        {
                            // An operator without two operands, as in "a=true and", makes Pop
                            // throw InvalidOperationException.
                            var rightOp = evaluationStack.Pop();
                            var leftOp = evaluationStack.Pop();
                            if (rightOp == TokenType.True && leftOp == TokenType.True)
                            {
                                evaluationStack.Push(TokenType.True);
                            }
                            else
                            {
                                evaluationStack.Push(TokenType.False);
                            }
                        }
                        else if (token2 == TokenType.Or)
                        {
                            var rightOp = evaluationStack.Pop();
                            var leftOp = evaluationStack.Pop();
                            if (rightOp == TokenType.True || leftOp == TokenType.True)
                            {
                                evaluationStack.Push(TokenType.True);
                            }
                            else
                            {
                                evaluationStack.Push(TokenType.False);
                            }
                        }
                    }
                }
                // Only the top value decides; an expression with no terms leaves the stack empty,
                // and the block is kept without a debug comment.
                if (evaluationStack.Count > 0)
                {
                    var result = evaluationStack.Pop();
                    if (result == TokenType.False)
                        toRemove = true;
                    else
                        toAllorAny = true;
                }
            }
        }

        /// <summary>
        /// Ensures the target procedure for v exists, under a lock on the adapter's
        /// TargetProcedures dictionary. Without forceCreate, a cached name is trusted, an existing
        /// database procedure is only recorded, and otherwise the SQL is generated and created.
        /// With forceCreate both checks are skipped, and the creation call is told to remove an
        /// existing procedure first.
        /// </summary>
        private void CheckCreated(IDataAccessProzedurAdapter adapter, ProzedurAdapterValues v, bool forceCreate)
        {
            lock (adapter.Config.TargetProcedures)
            {
                if (forceCreate || !adapter.Config.TargetProcedures.ContainsKey(v.TargetProcName))
                {
                    // When the procedure is found in the database, the stored value is the name,
                    // not the SQL text; only generated procedures store their text.
                    if (!forceCreate && ProcedureExistsInDb(v.TargetProcName))
                        adapter.Config.TargetProcedures[v.TargetProcName] = v.TargetProcName;
                    else
                    {
                        var procText = CreateProcedureSQL(adapter, v);
                        CreateProcedureInDB(procText, v.TargetProcName, forceCreate);
                        adapter.Config.TargetProcedures[v.TargetProcName] = procText;
                    }
                }
            }
        }

        /// <summary>
        /// Produces the filter text for a filter tag. A tag without attributes takes the whole
        /// FullFilter. Otherwise each attribute whose lowercased name has filter entries
        /// contributes, for every entry, " and " plus that entry's Build of the attribute value
        /// split at '|'; for example, status="a|b" passes {"a","b"}. Attributes with no entries or
        /// an empty value add nothing.
        /// </summary>
        private string CheckFilter(ProzedurAdapterValues v, XmlNode child)
        {
            if (child.Attributes.Count == 0)
            {
                return v.FullFilter;
            }
            else
            {
                var result = new StringBuilder();
                for (int i = 0; i < child.Attributes.Count; i++)
                {
                    var attr = child.Attributes[i];
                    var name = attr.LocalName;
                    var val = attr.Value;

                    var checkList = new string[0];
                    if (val != null)
                    {
                        checkList = val.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    }

                    if (checkList.Length > 0 && v.FilterInfos.ContainsKey(name.ToLowerInvariant()))
                    {
                        var list = v.FilterInfos[name.ToLowerInvariant()];
                        for (var index = 0; index < list.Count; index++)
                        {
                            result.Append(" and ");
                            result.AppendLine(list[index].Build(checkList));
                        }
                    }
                }
                return result.ToString();
            }

        }

        /// <summary>
        /// Lazily yields one result per attribute of an all or any tag. "true" holds when the
        /// attribute name is in Matching and "false" when it is in NotMatching, compared
        /// case-insensitively. A name in neither list fails both ways, and any other value fails
        /// with a debug assertion.
        /// </summary>
        private IEnumerable<bool> CheckAttributes(ProzedurAdapterValues v, XmlNode child)
        {
            for (int i = 0; i < child.Attributes.Count; i++)
            {
                var attr = child.Attributes[i];
                var name = attr.LocalName;
                var val = attr.Value;

                if (val != null)
                    val = val.ToLowerInvariant();

                var ok = false;
                switch (val)
                {
                    case "true":
                        if (v.Matching.Contains(name, StringComparer.CurrentCultureIgnoreCase))
                            ok = true;
                        break;

                    case "false":
                        if (v.NotMatching.Contains(name, StringComparer.CurrentCultureIgnoreCase))
                            ok = true;
                        break;

                    default: 
                        System.Diagnostics.Debug.Fail("nicht unterstützter Wert", val);
                        break;
                }
                yield return ok;
            }
        }

        /// <summary>
        /// Maps each attribute's local name to its name and lowercased value, for
        /// CalculateCondition to read the operation expression.
        /// </summary>
        private Dictionary<string, Tuple<string, string>> ParseAttributes(XmlNode child)
        {
            var resultList = new Dictionary<string, Tuple<string, string>>();
            for (int i = 0; i < child.Attributes.Count; i++)
            {
                var attr = child.Attributes[i];
                var name = attr.LocalName;
                var val = attr.Value;

                if (val != null)
                    val = val.ToLowerInvariant();

                resultList.Add(name, new Tuple<string, string>(name, val));
            }
            return resultList;
        }

        /// <summary>
        /// Single-term form of CheckAttributes used by CalculateCondition: name=true holds when
        /// name is in Matching, and name=false when it is in NotMatching.
        /// </summary>
        private bool CheckAttributesWithCondition(ProzedurAdapterValues v, string name, string val)
        {
            if (val != null)
                val = val.ToLowerInvariant();
            var matching = false;
            switch (val)
            {
                case "true":
                    if (v.Matching.Contains(name, StringComparer.CurrentCultureIgnoreCase))
                        matching = true;
                    break;

                case "false":
                    if (v.NotMatching.Contains(name, StringComparer.CurrentCultureIgnoreCase))
                        matching = true;
                    break;

                default:
                    System.Diagnostics.Debug.Fail("nicht unterstützter Wert", val);
                    break;
            }

            return matching;
        }

        /// <summary>
        /// Lists the conditions that a main procedure's all and any blocks refer to. The main
        /// procedure's parameters, except fk_user, timestamp and sprache, are the candidates for
        /// parameter conditions. The text is read from the database on every call rather than from
        /// Config, and ad slots are filled with snippets during the walk. The returned sequence is
        /// lazy: the walk runs, and mutates the parsed tree, only as it is enumerated.
        /// </summary>
        public IEnumerable<ProzedurAdapterBedingung> ReadBedingungen(IDataAccessProzedurAdapter adapter)
        {
            var xmlDoc = new XmlDocument();
            var parameter = new List<string>();
            foreach (var par in loader.GetProcedureParam(adapter.GetMainProcName()))
            {
                var parName = par.ParameterName.TrimStart('@');

                switch (parName.ToLowerInvariant())
                {
                    
                    case "fk_user":
                    case "timestamp":
                    case "sprache":
                        break;
                    default:
                        // The original case of the name is kept; only the comparison above is
                        // lowercased.
                        parameter.Add(par.ParameterName.TrimStart('@'));
                        break;
                }
            }

            xmlDoc.LoadXml(this.GetProcedureTextXmlEscaped(adapter.GetMainProcName()));
            var root = xmlDoc.FirstChild;

            var adapterSnippets = new Dictionary<string, XmlNode>();

            if (!string.IsNullOrWhiteSpace(adapter.Config.AdapterProzedur))
            {
                lock (adapter.Config.AdapterProzedur)
                {
                    adapter.Config.AdapterProzedurXml = this.GetProzedurAdapterSnippets(adapter.Config.AdapterProzedur, adapterSnippets, adapter.Config.AdapterProzedurXml);
                }
            }

            var adapterSnippetsCustom = new Dictionary<string, XmlNode>();
            if (!string.IsNullOrWhiteSpace(adapter.Config.AdapterProzedurCustom))
            {
                lock (adapter.Config.AdapterProzedurCustom)
                {
                    adapter.Config.AdapterProzedurCustomXml = this.GetProzedurAdapterSnippets(adapter.Config.AdapterProzedurCustom, adapterSnippetsCustom, adapter.Config.AdapterProzedurCustomXml);
                }
            }

            return this.ReadBedingungen(root, parameter, adapterSnippets, adapterSnippetsCustom);
        }

        /// <summary>
        /// Yields one ProzedurAdapterBedingung per all or any attribute whose value is true or
        /// false, recursing into every element's children. An attribute name starting with a
        /// parameter name, compared case-insensitively, is a parameter condition, and the rest of
        /// the name is its match value. For example, with parameters Status and Typ, StatusOffen
        /// gives Status with Offen, while Status alone gives no match value. The same attribute in
        /// several blocks is yielded each time.
        /// </summary>
        private IEnumerable<ProzedurAdapterBedingung> ReadBedingungen(XmlNode node, List<string> parameter, Dictionary<string, XmlNode> adapterSnippets, Dictionary<string, XmlNode> adapterSnippetsCustom)
        {
            if (node != null && node.HasChildNodes)
            {
                for (var child = node.FirstChild; child != null; child = child.NextSibling)
                {
                    if (child.NodeType == XmlNodeType.Element)
                    {
                        var tagName = child.Name.ToLowerInvariant();
                        
                        if (tagName.StartsWith(ADELEMENT))
                        {
                            var elem = (XmlElement)child;
                            if (elem.HasAttribute("part"))
                            {
                                var part = elem.GetAttribute("part").ToLowerInvariant();
                                if (!string.IsNullOrEmpty(part))
                                {
                                    // Same snippet rule as CheckBedingungen, without debug
                                    // framing; an unknown part only asserts in debug builds.
                                    if (adapterSnippets.ContainsKey(part))
                                        child.InnerXml = adapterSnippets[part].InnerXml;
                                    else if (adapterSnippetsCustom.ContainsKey(part))
                                        child.InnerXml = adapterSnippetsCustom[part].InnerXml;
                                    else
                                        System.Diagnostics.Debug.Fail(String.Format("Prozeduradapter part {0} nicht gefunden", part));

                                }
                            }
                        }
                        else if (tagName.StartsWith(ALLELEMENT) || tagName.StartsWith(ANYELEMENT))
                        {
                            for (int i = 0; i < child.Attributes.Count; i++)
                            {
                                var attr = child.Attributes[i];
                                var name = attr.LocalName;
                                var val = attr.Value;

                                if (val != null)
                                    val = val.ToLowerInvariant();

                                var isParam = false;
                                var paramName = string.Empty;
                                string matchValue = null;

                                for (int paraIndex = 0; paraIndex < parameter.Count; paraIndex++)
                                {
                                    // The first parameter in list order that fits wins, so a
                                    // shorter parameter name listed earlier takes precedence over
                                    // a longer one with the same start.
                                    if (name.StartsWith(parameter[paraIndex], StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        isParam = true;
                                        paramName = parameter[paraIndex];
                                        // An exact name match leaves matchValue null instead of
                                        // taking an empty substring.
                                        if (paramName.Length >= name.Length)
                                            break;
                                        matchValue = name.Substring(paramName.Length);

                                        break;
                                    }
                                }

                                switch (val)
                                {
                                    case "true":
                                    case "false":
                                        // Attributes valued false produce the same kind of entry
                                        // as true ones; the value itself is not passed on.
                                        yield return new ProzedurAdapterBedingung(true, name, isParam, paramName, matchValue);
                                        break;
                                    default:
                                        System.Diagnostics.Debug.Fail("nicht unterstützter Wert", val);
                                        break;
                                }
                                matchValue = null;
                            }

                        }
                        foreach (var value in this.ReadBedingungen(child, parameter, adapterSnippets, adapterSnippetsCustom))
                        {
                            yield return value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds condition rows for an ad hoc adapter from the cond children directly under the
        /// config element, using the same columns as the database condition table. A missing key
        /// falls back to the name, and each flag is true only for the attribute text true in any
        /// letter case. For example, &lt;cond name="Offen" isparam="TRUE"/&gt; gives code 000, key
        /// Offen and IsParameter true.
        /// </summary>
        private DataRow[] CreateBedingungRows(XmlElement configNode)
        {
            var result = new DataTable();
            result.Columns.Add("PK_ProzedurAdapterBedingung", typeof(Guid));
            result.Columns.Add("FK_ProzedurAdapter", typeof(Guid));
            result.Columns.Add("Aktiv", typeof(Boolean));
            result.Columns.Add("Code", typeof(String));
            result.Columns.Add("Bezeichnung", typeof(String));
            result.Columns.Add("IsParameter", typeof(Boolean));
            result.Columns.Add("IsSystemSetting", typeof(Boolean));
            result.Columns.Add("IsModul", typeof(Boolean));
            result.Columns.Add("IsRight", typeof(Boolean));
            
            result.Columns.Add("BedingungKey", typeof(String));
            result.Columns.Add("TrueIFValueIsNull", typeof(Boolean));
            result.Columns.Add("TrueIFValueIsNotNull", typeof(Boolean));
            result.Columns.Add("MatchValue", typeof(String));
            result.Columns.Add("MatchValueIsNot", typeof(Boolean));
            result.Columns.Add("MatchValueTrueIfContains", typeof(Boolean));

            // SelectNodes("cond") matches only child elements named cond, not deeper ones.
            foreach (XmlNode cond in configNode.SelectNodes("cond"))
            {
                var row = result.NewRow();
                var condElem = (XmlElement)cond;

                row["PK_ProzedurAdapterBedingung"] = Guid.Empty;
                row["FK_ProzedurAdapter"] = Guid.Empty;
                row["Aktiv"] = true;
                // Rows.Count is read before this row is added, so codes are the zero-padded index:
                // 000, 001, 002 and so on.
                row["Code"] = result.Rows.Count.ToString().PadLeft(3, '0');
                row["Bezeichnung"] = condElem.GetAttribute("name");
                
                if (!string.IsNullOrEmpty(condElem.GetAttribute("key")))
                    row["BedingungKey"] = condElem.GetAttribute("key");
                else
                    row["BedingungKey"] = condElem.GetAttribute("name");
                
                row["IsParameter"] = String.Compare(condElem.GetAttribute("isparam"), "true", true) == 0;
                row["IsSystemSetting"] = String.Compare(condElem.GetAttribute("issetting"), "true", true) == 0;
                row["IsModul"] = String.Compare(condElem.GetAttribute("ismodule"), "true", true) == 0;
                row["IsRight"] = String.Compare(condElem.GetAttribute("isright"), "true", true) == 0;

                row["TrueIFValueIsNull"] = String.Compare(condElem.GetAttribute("trueifvalueisnull"), "true", true) == 0;
                row["TrueIFValueIsNotNull"] = String.Compare(condElem.GetAttribute("trueifvalueisnotnull"), "true", true) == 0;
                // GetAttribute returns an empty string when matchvalue is absent, so MatchValue is
                // empty, not DBNull.
                row["MatchValue"] = condElem.GetAttribute("matchvalue");
                row["MatchValueIsNot"] = String.Compare(condElem.GetAttribute("matchvalueisnot"), "true", true) == 0;
                row["MatchValueTrueIfContains"] = String.Compare(condElem.GetAttribute("matchvaluetrueifcontains"), "true", true) == 0;
                result.Rows.Add(row);
            }

            // Select() without arguments returns every row in table order.
            return result.Select();
        }

        /// <summary>
        /// Builds one adapter row for an ad hoc adapter: a new random key, module, category and
        /// Auspraegung 0, the config's code, the procedure name as main procedure and the config's
        /// adapter procedure. AdapterProzedurCustom is left unset, so it stays DBNull.
        /// </summary>
        private DataRow CreateAdhocAdapterRow(string code, string name, string adapter)
        {
            var result = new DataTable();
            result.Columns.Add("PK_ProzedurAdapter", typeof (Guid));
            result.Columns.Add("FK_DatenModul", typeof(Int32));
            result.Columns.Add("FK_HaupKategorie", typeof(Int32));
            result.Columns.Add("FK_Auspraegung", typeof(Int32));
            result.Columns.Add("Code", typeof(String));
            result.Columns.Add("HauptProzedur", typeof(String));
            result.Columns.Add("AdapterProzedur", typeof(String));
            result.Columns.Add("AdapterProzedurCustom", typeof(String));
            result.Columns.Add("StandardAuspraegung", typeof(Boolean));
            result.Columns.Add("ParametersSaved", typeof(Boolean));

            var newRow = result.NewRow();
            newRow["PK_ProzedurAdapter"] = Guid.NewGuid();
            newRow["FK_DatenModul"] = 0;
            newRow["FK_HaupKategorie"] = 0;
            newRow["FK_Auspraegung"] = 0;
            newRow["Code"] = code;
            newRow["HauptProzedur"] = name;
            newRow["AdapterProzedur"] = adapter;
            newRow["StandardAuspraegung"] = false;
            newRow["ParametersSaved"] = false;

            return newRow;
        }

        /// <summary>
        /// Joins the parts as prefix_type@postfix; for example, BuildSpName("A", "Kunde", "Sel")
        /// gives A_Kunde@Sel.
        /// </summary>
        protected string BuildSpName(string preFix, string typ, string postFix)
        {
            return string.Format("{0}_{1}@{2}", preFix, typ, postFix);
        }



                

        /// <summary>
        /// Token kinds of the condition lexer. True and False are never produced by the lexer;
        /// CalculateCondition uses them for evaluated terms in the postfix list. Equal and String
        /// are produced but skipped there.
        /// </summary>
        private enum TokenType
        {
            True,
            False,
            OpenBracket,
            ClosedBracket,
            And,
            Or,
            Equal,
            Bool,
            String,
            Ident,
            EOF
        }

        /// <summary>
        /// A token kind with its source text; ToString gives e.g. &lt;'and'&gt;,And.
        /// </summary>
        private class Token
        {
            private TokenType type_;
            private string text;

            public TokenType Type_
            {
                get { return type_; }
                set { type_ = value; }
            }

            public string Text
            {
                get { return text; }
                set { text = value; }
            }

            public Token(TokenType type, string text)
            {
                this.type_ = type;
                this.text = text;
            }

            public override string ToString()
            {
                return String.Format("<'{0}'>,{1}", text, Enum.GetName(typeof(TokenType), type_));
            }
        }

        /// <summary>
        /// Character reader with a circular lookahead buffer of lookaheadCount slots, where
        /// lookahead[lookaheadIndex] is the current character. With the single slot used here,
        /// lookaheadIndex stays 0. The character '\0' marks the end, so an input containing one
        /// ends there.
        /// </summary>
        private abstract class Lexer
        {
            protected char[] lookahead;
            protected int lookaheadCount;
            protected const char EOF = '\0';
            /// <summary>
            /// Index of the last input character read; starting at -1 makes the first ConsumeItem
            /// read input[0].
            /// </summary>
            protected int index = -1;
            /// <summary>
            /// Value that Rewind restores index to, recorded by LookAhead.
            /// </summary>
            protected int savedIndex = -1;
            protected int lookaheadIndex = 0;
            private string input;

            public Lexer(string input, int lookaheadCount)
            {
                this.input = input;
                this.lookaheadCount = lookaheadCount;
                lookahead = new char[lookaheadCount];

                // Fills the buffer, so the first character is current before NextToken is called.
                for (int i = 1; i <= lookaheadCount; i++)
                {
                    ConsumeItem();
                }
            }

            public void ConsumeItem()
            {
                index++;
                // Past the end, EOF is stored instead of reading out of range, so further reads
                // keep returning EOF.
                if (index >= input.Length)
                    lookahead[lookaheadIndex] = EOF;
                else
                    lookahead[lookaheadIndex] = this.input[index];
                // Advances round the ring; with one slot this is always 0.
                lookaheadIndex = (lookaheadIndex + 1) % lookaheadCount;
            }
            /// <summary>
            /// Reloads input[index] into the current slot without advancing. With one slot, that
            /// slot already holds input[index], so the operator cases that call it leave the
            /// character for And and Or to consume.
            /// </summary>
            public void DonotConsumeItem()
            {
                if (index >= input.Length)
                    lookahead[lookaheadIndex] = EOF;
                else
                    lookahead[lookaheadIndex] = this.input[index];
            }
            /// <summary>
            /// Consumes the current character if it equals chr, otherwise throws with both
            /// characters in the message.
            /// </summary>
            public void Match(char chr)
            {
                if (lookahead[lookaheadIndex] == chr)
                {
                    ConsumeItem();
                }
                else
                {
                    throw new Exception("expecting" + chr.ToString() + "; found " + lookahead[lookaheadIndex].ToString());
                }
            }
            /// <summary>
            /// Setting Input does not refill the buffer or reset index.
            /// </summary>
            public string Input
            {
                get { return input; }
                set { input = value; }
            }

            public abstract void Rewind();
            public abstract Token NextToken();
            public abstract Token LookAhead();
        }

        /// <summary>
        /// Lexer for condition expressions: brackets, =, &amp;&amp; or and, || or or, true and
        /// false, and names built from letters, digits and a few symbols.
        /// </summary>
        private class ExpressionEvaluatorLexer : Lexer
        {
            public ExpressionEvaluatorLexer(string input, int lookaheadCount)
                : base(input, lookaheadCount)
            {

            }

            /// <summary>
            /// Saves index for Rewind and otherwise reads a token like NextToken, except that =,
            /// quote and bracket characters are not consumed before their tokens are built.
            /// </summary>
            public override Token LookAhead()
            {
                savedIndex = index;
                while (lookahead[lookaheadIndex] != EOF)
                {
                    switch (lookahead[lookaheadIndex])
                    {
                        case '=':
                            DonotConsumeItem();
                            return Equal();
                        case '"':
                            DonotConsumeItem();
                            return String();
                        case '&':
                            DonotConsumeItem();
                            return And();
                        case '|':
                            DonotConsumeItem();
                            return Or();
                        case '(':
                            DonotConsumeItem();
                            return new Token(TokenType.OpenBracket, "(");
                        case ')':
                            DonotConsumeItem();
                            return new Token(TokenType.ClosedBracket, ")");
                        default:
                            if (IsLetter())
                            {
                                return this.Terminal();
                            }
                            if (IsWhitespace())
                            {
                                ConsumeItem();
                            }
                            else
                                throw new Exception("invalid character." + lookahead[lookaheadIndex].ToString());
                            break;
                    }
                }
                return new Token(TokenType.EOF, "<EOF>");
            }

            /// <summary>
            /// Returns the next token, skipping whitespace. =, quotes and brackets are consumed
            /// here, while &amp; and | are left for And and Or. Anything starting with a letter or
            /// one of ; { } [ ] _ ! % @ goes to Terminal; any other character, e.g. a digit or '.',
            /// throws.
            /// </summary>
            public override Token NextToken()
            {
                while (lookahead[lookaheadIndex] != EOF)
                {
                    switch (lookahead[lookaheadIndex])
                    {
                        case '=':
                            ConsumeItem();
                            return Equal();
                        case '"':
                            ConsumeItem();
                            return String();
                        case '&':
                            DonotConsumeItem();
                            return And();
                        case '|':
                            DonotConsumeItem();
                            return Or();
                        case '(':
                            ConsumeItem();
                            return new Token(TokenType.OpenBracket, "(");
                        case ')':
                            ConsumeItem();
                            return new Token(TokenType.ClosedBracket, ")");
                        default:
                            if (IsLetter())
                            {
                                return this.Terminal();
                            }
                            if (IsWhitespace())
                            {
                                ConsumeItem();
                            }
                            else
                                throw new Exception("invalid character." + lookahead[lookaheadIndex].ToString());
                            break;
                    }
                }
                return new Token(TokenType.EOF, "<EOF>");
            }

            /// <summary>
            /// Collects characters up to the closing quote or the end of input, then consumes one
            /// more character to skip the quote.
            /// </summary>
            private Token String()
            {
                var sb = new StringBuilder();
                while (lookahead[lookaheadIndex] != '"')
                {
                    if (lookahead[lookaheadIndex] == EOF)
                    {
                        break;
                    }
                    sb.Append(lookahead[lookaheadIndex]);
                    this.ConsumeItem();
                }
                this.ConsumeItem();
                return new Token(TokenType.String, sb.ToString());
            }
            /// <summary>
            /// Same as String, for single quotes.
            /// </summary>
            private Token SingleQuoteString()
            {
                var sb = new StringBuilder();
                while (lookahead[lookaheadIndex] != '\'')
                {
                    if (lookahead[lookaheadIndex] == EOF)
                    {
                        break;
                    }
                    sb.Append(lookahead[lookaheadIndex]);
                    this.ConsumeItem();
                }
                this.ConsumeItem();
                return new Token(TokenType.String, sb.ToString());
            }

            class BoolResult
            {
                public bool IsBool { get; set; }
                public bool Value { get; set; }
            }

            /// <summary>
            /// Only exact lowercase true and false count, so True is read as an identifier.
            /// </summary>
            private BoolResult IsBool(string str)
            {
                var result = new BoolResult();
                var sb = new StringBuilder();

                if (str == "true")
                {
                    result.Value = true;
                    result.IsBool = true;
                }
                else if (str == "false")
                {
                    result.Value = false;
                    result.IsBool = true;
                }

                return result;
            }


            private Token Equal()
            {
                return new Token(TokenType.Equal, "=");
            }

            /// <summary>
            /// Consumes one or two | characters; either form yields one Or token, so a|b and a||b
            /// read alike.
            /// </summary>
            private Token Or()
            {
                if (lookahead[lookaheadIndex] == '|')
                {
                    ConsumeItem();
                    // "||" is one operator
                    if (lookahead[lookaheadIndex] == '|')
                        ConsumeItem();
                    return new Token(TokenType.Or, "||");
                }
                else
                {
                    return new Token(TokenType.Or, "||");
                }
            }
            /// <summary>
            /// Consumes one or two &amp; characters; &amp; and &amp;&amp; both give And.
            /// </summary>
            private Token And()
            {
                if (lookahead[lookaheadIndex] == '&')
                {
                    ConsumeItem();
                    // "&&" is one operator
                    if (lookahead[lookaheadIndex] == '&')
                        ConsumeItem();
                    return new Token(TokenType.And, "&&");
                }
                else
                {
                    return new Token(TokenType.And, "&&");
                }
            }

            /// <summary>
            /// Reads the longest run of letters, digits and the symbols IsLetterOrNummer accepts; =
            /// ends it, so a=true splits into a, = and true. The words true and false become Bool,
            /// and and and or in any case become operators, so neither can serve as a condition
            /// name.
            /// </summary>
            private Token Terminal()
            {
                var sb = new StringBuilder();
                do
                {
                    sb.Append(lookahead[lookaheadIndex]);
                    this.ConsumeItem();
                }
                while (IsLetterOrNummer());
                if (IsBool(sb.ToString()).IsBool)
                {
                    return new Token(TokenType.Bool, sb.ToString());
                }
                else
                {
                    switch (sb.ToString().ToUpper())
                    {
                        case "AND":
                            return new Token(TokenType.And, sb.ToString());
                        case "OR":
                            return new Token(TokenType.Or, sb.ToString());
                        default:
                            return new Token(TokenType.Ident, sb.ToString());
                    }
                }
            }

            /// <summary>
            /// Skips a run of whitespace characters; NextToken instead skips them one at a time
            /// through IsWhitespace.
            /// </summary>
            private void Whitespace()
            {
                while (lookahead[lookaheadIndex] == ' ' || lookahead[lookaheadIndex] == '\t' || lookahead[lookaheadIndex] == '\n' || lookahead[lookaheadIndex] == '\r' || lookahead[lookaheadIndex] == '\b' || lookahead[lookaheadIndex] == '\v')
                {
                    this.ConsumeItem();
                }
            }

            private bool IsWhitespace()
            {
                if (lookahead[lookaheadIndex] == ' ' || lookahead[lookaheadIndex] == '\t' || lookahead[lookaheadIndex] == '\n' || lookahead[lookaheadIndex] == '\r' || lookahead[lookaheadIndex] == '\b' || lookahead[lookaheadIndex] == '\v')
                    return true;
                else
                    return false;
            }
            /// <summary>
            /// Digits and the sign characters + and -.
            /// </summary>
            private bool IsNumber()
            {
                if ((lookahead[lookaheadIndex] >= '0' && lookahead[lookaheadIndex] <= '9') || lookahead[lookaheadIndex] == '-' || lookahead[lookaheadIndex] == '+')
                    return true;
                else
                    return false;
            }
            /// <summary>
            /// Characters that may start a name; [ and ] may start one but are not accepted inside
            /// it by IsLetterOrNummer.
            /// </summary>
            private bool IsLetter()
            {
                if ((lookahead[lookaheadIndex] >= 'a' && lookahead[lookaheadIndex] <= 'z') || (lookahead[lookaheadIndex] >= 'A' && lookahead[lookaheadIndex] <= 'Z') || lookahead[lookaheadIndex] == ';' || lookahead[lookaheadIndex] == '{' || lookahead[lookaheadIndex] == '}' || lookahead[lookaheadIndex] == '[' || lookahead[lookaheadIndex] == ']' || lookahead[lookaheadIndex] == '_' || lookahead[lookaheadIndex] == '=' || lookahead[lookaheadIndex] == '!' || lookahead[lookaheadIndex] == '"' || lookahead[lookaheadIndex] == '%' || lookahead[lookaheadIndex] == '@')
                    return true;
                else
                    return false;
            }
            /// <summary>
            /// Characters that may continue a name: letters, digits and the same symbols as
            /// IsLetter minus =, [ and ].
            /// </summary>
            private bool IsLetterOrNummer()
            {
                if ((lookahead[lookaheadIndex] >= 'a' && lookahead[lookaheadIndex] <= 'z') || (lookahead[lookaheadIndex] >= 'A' && lookahead[lookaheadIndex] <= 'Z') || lookahead[lookaheadIndex] == ';' || lookahead[lookaheadIndex] == '{' || lookahead[lookaheadIndex] == '}' || lookahead[lookaheadIndex] == '_' || lookahead[lookaheadIndex] == '!' || lookahead[lookaheadIndex] == '"' || lookahead[lookaheadIndex] == '%' || lookahead[lookaheadIndex] == '@' || (lookahead[lookaheadIndex] >= '0' && lookahead[lookaheadIndex] <= '9'))
                    return true;
                else
                    return false;
            }


            /// <summary>
            /// Restores only index to the value LookAhead saved.
            /// </summary>
            public override void Rewind()
            {
                index = savedIndex;
            }
        }


    }
}
