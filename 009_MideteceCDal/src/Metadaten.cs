/*
 * Reads lookup and metadata tables from the database and runs caller-named stored procedures,
 * returning DataTables, DataSets, scalars, row counts or open readers. Most Get methods repeat one
 * pattern on the inherited shared DataAdapter: clear its select command's parameters, set the
 * procedure name, add parameters, fill a new DataTable through DataAccessBaseObject.FillData, then
 * call CleanUp in a finally block. That select command is instance state, so each call overwrites
 * the parameters, text and sometimes the timeout, connection or transaction left by the previous
 * one. Only the main ExecuteProcedurNonQuery and the two full ExecuteProcedurScalar overloads
 * serialize on the static execProcMonitor lock. ExecuteProcedur, the DataSource scalar overload,
 * ExecuteCommandReader, ExecuteCommandNonQuery and ExecuteSqlTextAndGetResult build their own
 * SqlCommand instead, optionally joining a BusinessTransaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;

namespace Midetec.eCDal
{
    /// <summary>
    /// Descrition: Data Access Layer für die Zugriff auf das Metadaten der Datenbank eCert. 
    /// </summary>
    public class MetaDaten : Dal
    {
        public MetaDaten(bool isWebApp)
        {
            base.IsWebApp = isWebApp;
        }

        /// <summary>
        /// Loads the menu entries for one menu name into a table named after objectName. Apart from
        /// objectName, the values come from the instance's current Sprache, SpracheUI and PK_User
        /// properties, so those must hold the caller's language and user before this runs.
        /// </summary>
        public DataTable GetContextMenu(string objectName)
        {

            // Clearing first is required because the select command is shared: without it the
            // previous Get call's parameters would still be attached and would be sent to this
            // procedure as well.
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "eCert_Menue@Sel";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@MenueBez", objectName);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@SpracheUI", SpracheUI);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", PK_User);

            DataTable daten = new DataTable(objectName);

            try
            {
                
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                // CleanUp sits in finally so it runs whether FillData succeeds or throws; on an
                // exception the error still propagates and no table is returned.
                CleanUp();
            }
            return daten;
        }

        /// <summary>
        /// Does not touch the shared DataAdapter. It asks DAOBaseFactory for a separate data access
        /// object, named by an assembly-qualified type string and built on the global connection
        /// string, sets its language and lets it load the texts for objectName.
        /// </summary>
        public DataTable GetLanguage(string mode, string language, string objectName, string user)
        {
            IDataAccessLayerBase.IDataAccessObject lokalisieung = DataAccessLayerBase.DAOBaseFactory.Instance.CreateInstance(IDataAccessLayerBase.DBConnectionInfo.ConnectionString, "DataAccessLayerBase.Lokalisierung, DataAccessLayerBase");
            lokalisieung.Sprache = language;
            DataTable dt = lokalisieung.GetDaten(objectName);
            // The table is renamed to Language whatever name GetDaten gave it, so callers can find
            // it under a fixed name.
            dt.TableName = "Language";
            // The primary key on Bezeichnung lets callers fetch a text with Rows.Find by its
            // label. If the loaded rows held duplicate Bezeichnung values, setting the key would
            // throw.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["Bezeichnung"] };
            return dt;
        }

        public DataTable GetKonZertStatusAlle(string language, string objectName)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_KonZertStatusAlle";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }
        public DataTable GetKonZertSaisonAlle(string language, string objectName, string webProject)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_KonZertSaisonCmb";
            DataAdapter.SelectCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@WebProject", webProject));
            DataAdapter.SelectCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@isWeb", IsWebApp));

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        /// <summary>
        /// Returns the first column of the first row as text, or an empty string when the procedure
        /// yields no rows. A DBNull cell also ends up as an empty string because DBNull.ToString
        /// returns empty, so the caller cannot tell a missing row from a null value.
        /// </summary>
        public string GetFK_Person(string PK, int FK_Gruppe)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_FK_Person";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", PK);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Gruppe", FK_Gruppe);

            // The using block disposes the table once the string has been copied out; only the
            // string leaves the method.
            using (DataTable daten = new DataTable())
            {
                string FK_Person="";
                try
                {
                    DataAccessBaseObject.FillData(DataAdapter, daten);
                    // The row-count check avoids an IndexOutOfRangeException on an empty result
                    // and keeps the empty-string default.
                    if (daten.Rows.Count > 0)
                    {
                        FK_Person = daten.Rows[0][0].ToString();

                    }
                }
                finally
                {
                    CleanUp();
                }
                return FK_Person;
            }
        }

        /// <summary>
        /// Loads the permissions of one person on one table into a table named Permission. The
        /// language comes from the instance Sprache, not from an argument.
        /// </summary>
        public DataTable GetPermission(string table, string PK_Person)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_TabInfoPermission";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", PK_Person);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@table", table);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

            DataTable daten = new DataTable("Permission");

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
                // Keys the result on its first column, whatever it is called, so callers can use
                // Rows.Find; this runs inside try so CleanUp still follows if the key cannot be
                // set.
                daten.PrimaryKey = new DataColumn[] { daten.Columns[0] };
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        public DataTable GetMeldung(string language, string objectName)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_MeldungCmb";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        public DataTable GetHilfsDatenText(string language, string objectName)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "sel_stText";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@stArt", objectName);

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
                // The MetaArt extended property carries the requested kind inside the table
                // itself, so code that only holds the table can still read which @stArt it came
                // from. The table is new, so Add cannot meet a duplicate key.
                daten.ExtendedProperties.Add("MetaArt", objectName);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }
        /// <summary>
        /// Filters by client id only; the result table is left unnamed.
        /// </summary>
        public DataTable GetMitarbeiter(int FK_Client)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "sel_MitarbeiterTest";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", FK_Client);

            DataTable daten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }
        /// <summary>
        /// Note the argument order, objectName first and language second, which is the reverse of
        /// GetKonZertStatusAlle and GetMeldung.
        /// </summary>
        public DataTable GetKontrollenStatus(string objectName, string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_STKontrollstatus";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }
        /// <summary>
        /// Takes no arguments and sends no parameters. Like most methods here it never sets
        /// CommandType itself, so it runs with whatever command type the shared select command
        /// currently has.
        /// </summary>
        public DataTable GetSprache()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "sel_AlleSprache";

            DataTable sprachenDaten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, sprachenDaten);
            }
            finally
            {
                CleanUp();
            }
            return sprachenDaten;
        }

        /// <summary>
        /// Same as GetSprache but for the template languages; the result table is unnamed.
        /// </summary>
        public DataTable GetTemplateSprachen()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "eCert_TemplateSprachen@Sel";

            DataTable sprachenDaten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, sprachenDaten);
            }
            finally
            {
                CleanUp();
            }
            return sprachenDaten;
        }


        /// <summary>
        /// Same parameterless pattern as GetSprache, against the detailed language list.
        /// </summary>
        public DataTable GetSpracheDetail()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleSprachenDetail";

            DataTable sprachenDaten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, sprachenDaten);
            }
            finally
            {
                CleanUp();
            }
            return sprachenDaten;
        }
      
     
        /// <summary>
        /// Loads the start persons and names the table Person. The name is set after FillData, so
        /// it is applied only when the fill succeeded.
        /// </summary>
        public DataTable GetDemoUser()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_PersonStart";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "Person";
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Uses the instance Sprache rather than an argument; GetLaenderLandname, GetAlleLaender
        /// and GetAlleLaenderZuAdresse do the same with other procedures.
        /// </summary>
        public DataTable GetLaender()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_STLaender";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }
        /// <summary>
        /// Same as GetLaender, against the procedure that returns the country names.
        /// </summary>
        public DataTable GetLaenderLandname()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_STLaenderLandname";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Sends no parameters and returns an unnamed table.
        /// </summary>
        public DataTable GetAlleSprachen()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleSprachen";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Sends no parameters; returns the language and country combinations unnamed.
        /// </summary>
        public DataTable GetAlleSprachenLand()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_SpracheLand";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        public DataTable GetAlleKonZertSaisonen(string webProject)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "eCert_AlleKonZertSaisonen@Sel";
            DataAdapter.SelectCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@WebProject", webProject));
            DataAdapter.SelectCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@isWeb", IsWebApp));

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Another country list driven by the instance Sprache.
        /// </summary>
        public DataTable GetAlleLaender()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleStLaender";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Country list for addresses, again using the instance Sprache.
        /// </summary>
        public DataTable GetAlleLaenderZuAdresse()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Get_AlleLaenderZuAdresse";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Parameterless; the result table is unnamed.
        /// </summary>
        public DataTable GetAlleNummernZuPersonen()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleNummernZuPersonen";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }
        /// <summary>
        /// Same parameters and MetaArt tagging as GetHilfsDatenText, but against the
        /// search-criteria procedure and with an unnamed table.
        /// </summary>
        public DataTable GetSuchkriterium(string language, string objectName)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_Suchkriterium";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@stArt", objectName);

            DataTable daten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
                // The tag lets later code recover the @stArt value from the table alone.
                daten.ExtendedProperties.Add("MetaArt", objectName);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

      

        /// <summary>
        /// Sends the language and the client id; the client id is sent as given, including zero or
        /// negative values.
        /// </summary>
        public DataTable GetAlleNummernArten(string language, int FK_Client)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleNummernArten";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", FK_Client);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Language-only lookup; the result table is unnamed.
        /// </summary>
        public DataTable GetAlleFreieFelderArt(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleFreieFelderArt";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Shortcut that calls the full overload with ConsiderAktiveSyssetting false and FK_Client
        /// -1.
        /// </summary>
        public DataTable GetAlleKonZertDienstleistungen(string language, bool WithMasterService, bool FilterMandant, string FK_User, bool AuchDel)
        {
            return GetAlleKonZertDienstleistungen(language, WithMasterService, FilterMandant, FK_User, AuchDel, false, -1);
        }
        /// <summary>
        /// Shortcut that calls the full overload with FK_Client -1, so no client argument reaches
        /// the procedure.
        /// </summary>
        public DataTable GetAlleKonZertDienstleistungen(string language, bool WithMasterService, bool FilterMandant, string FK_User, bool AuchDel, bool ConsiderAktiveSyssetting)
        {
            return GetAlleKonZertDienstleistungen(language, WithMasterService, FilterMandant, FK_User, AuchDel, ConsiderAktiveSyssetting, -1);
        }

        /// <summary>
        /// Loads the services with five filter flags plus an optional client and keys the result so
        /// callers can look up a service by its id.
        /// </summary>
        public DataTable GetAlleKonZertDienstleistungen(string language, bool WithMasterService, bool FilterMandant, string FK_User, bool AuchDel, bool ConsiderAktiveSyssetting, int FK_Client)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleKonZertDienstleistungen";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@WithMasterService", WithMasterService);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FilterMandant", FilterMandant);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@AuchDel", AuchDel);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@ConsiderAktiveSyssetting", ConsiderAktiveSyssetting);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", FK_User);
            // @FK_Client is added only for a positive id, and then as a string. Example: FK_Client
            // 7 sends '7'; FK_Client 0 or -1 sends no @FK_Client argument at all, leaving the
            // procedure to handle its absence.
            if(FK_Client>0)
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", FK_Client.ToString());
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            

            DataTable daten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
                // The key is set on the column named PK_KonZertDienstleistung, so Rows.Find works
                // with a service id; this runs inside try so CleanUp still follows if it throws.
                daten.PrimaryKey = new DataColumn[] { daten.Columns["PK_KonZertDienstleistung"] };
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        /// <summary>
        /// Language-only lookup of groups; unnamed table.
        /// </summary>
        public DataTable GetAlleGruppen(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleGruppen";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            

            DataTable daten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        /// <summary>
        /// Uses a different procedure from GetAlleSysGruppen although both take only the language.
        /// </summary>
        public DataTable GetAlleSysGruppenOhneModul(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "eCert_AlleSystemGruppen@Sel";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);


            DataTable daten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        /// <summary>
        /// Language-only lookup of system groups through its own procedure.
        /// </summary>
        public DataTable GetAlleSysGruppen(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleSysGruppen";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);


            DataTable daten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }
        /// <summary>
        /// Parameterless; returns every row the procedure yields, unnamed.
        /// </summary>
        public DataTable GetAllePersonen()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AllePersonen";

            DataTable daten = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }
        /// <summary>
        /// Both flags are nullable. A null bool? boxes to a plain null, so AddWithValue stores null
        /// rather than DBNull.Value in that parameter's Value.
        /// </summary>
        public DataTable GetAlleProdukte(string language, bool? Zertifikatsgruppe, bool? Produktkategorie)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleProdukte";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Zertifikatsgruppe", Zertifikatsgruppe);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Produktkategorie", Produktkategorie);
            

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Language-only lookup; unnamed table with no key.
        /// </summary>
        public DataTable GetAlleDuengemittel(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleDuengemittel";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);


            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Language-only lookup; unnamed table with no key.
        /// </summary>
        public DataTable GetAlleFuttermittel(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleFuttermittel";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Loads raw products and keys them on the first column so callers can Rows.Find by id.
        /// GetAlleSTSorten, both ZuKulturstamm and ZuTierstamm lookups and GetAlleAlmen key their
        /// tables the same way.
        /// </summary>
        public DataTable GetAlleRohprodukte(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleRohprodukte";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Same pattern as GetAlleRohprodukte, against the sort procedure.
        /// </summary>
        public DataTable GetAlleSTSorten(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleSTSorte";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Same keyed pattern, raw products for the crop master data.
        /// </summary>
        public DataTable GetAlleRohprodukteZuKulturstamm(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleRohprodukteZuKulturstamm";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Same keyed pattern, husbandry systems for the animal master data.
        /// </summary>
        public DataTable GetAlleHaltungssystemZuTierstamm(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleHaltungssystemZuTierstamm";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Same keyed pattern, raw products for the animal master data.
        /// </summary>
        public DataTable GetAlleRohprodukteZuTierstamm(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleRohprodukteZuTierstamm";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Sends no parameters and keys the table on its first column.
        /// </summary>
        public DataTable GetAlleAlmen(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleAlmen";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Language-only lookup; unnamed table with no key.
        /// </summary>
        public DataTable GetAlleWarengruppe(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleWarengruppe";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Sets CommandType to StoredProcedure explicitly on the shared command; the two ids are
        /// passed as strings.
        /// </summary>
        public DataTable GetAlleLeistungskategorien(string fk_Tierstamm, string fk_Landwirt)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
            DataAdapter.SelectCommand.CommandText = "Get_AlleLeistungskategorien";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Tierstamm", fk_Tierstamm);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", fk_Landwirt);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Parameterless; unnamed table.
        /// </summary>
        public DataTable GetAlleVerantwortlichen()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleVerantwortlichen";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Parameterless; unnamed table.
        /// </summary>
        public DataTable GetAlleKunden()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleKunden";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Language-only lookup; unnamed table.
        /// </summary>
        public DataTable GetAlleDuengemittelstamm(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleDuengemittelstamm";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        public DataTable GetAlleKulturen(string language, bool AktuelleSaison)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleKulturen";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Alle", AktuelleSaison);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Defaults IncludeDel to false.
        /// </summary>
        public DataTable GetAlleTiere(string language)
        {
            return GetAlleTiere(language, false);
        }

        public DataTable GetAlleTiere(string language, bool IncludeDel)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleTiere";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@IncludeDeleted", IncludeDel);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// The parameter is added before the command text here; the order does not matter because
        /// both only edit the command ahead of FillData.
        /// </summary>
        public DataTable GetAlleSorten(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            DataAdapter.SelectCommand.CommandText = "Sel_AlleSorten";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Sends no parameters; unnamed table.
        /// </summary>
        public DataTable GetAlleSaatgutSorten(string language)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleSaatgutSorten";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Parameterless postcode lookup; unnamed table.
        /// </summary>
        public DataTable GetSTPlz()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_STPlz";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        public DataTable GetAlleMandanten(int FK_Client= -1)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleMandanten";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", FK_Client);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Parameterless district lookup; unnamed table.
        /// </summary>
        public DataTable GetBezirk()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_STBezirk";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Loads the federal states and then calls SetPK inside try, so CleanUp still runs if SetPK
        /// throws.
        /// </summary>
        public DataTable GetBundeslaender()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_STBundeslaender";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
                SetPK(dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Sets CommandType to StoredProcedure explicitly and looks up system groups by code and
        /// language.
        /// </summary>
        public DataTable GetSysGruppeByCode(string sprache, string code)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.SelectCommand.CommandText = "Sel_SysGruppeByCode";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Code", code);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", sprache);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;

        }
        public DataTable GetGruppen(string language, string fk_gruppenArt, bool kontrollRelvant, int FK_Client=-1, bool ShowFK_ClientCol=false, bool kontrollEinteilungRelevant = false)//-1 just for backwardcompatibility
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.SelectCommand.CommandText = "Sel_GruppeCmb";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_ST", fk_gruppenArt);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Kontrolle", kontrollRelvant ? "1" : "0");
            DataAdapter.SelectCommand.Parameters.AddWithValue("@InspAssignmentRelevant", kontrollEinteilungRelevant ? "1" : "0");
            DataAdapter.SelectCommand.Parameters.AddWithValue("@ShowFK_ClientColumn", ShowFK_ClientCol ? "1" : "0");
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", FK_Client);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }
            
            return dt;
        }

        public DataTable GetGruppen(string language, string fk_gruppenArt, bool kontrollRelvant, string Gruppe, bool kontrollEinteilungRelevant = false)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.SelectCommand.CommandText = "Sel_GruppeCmb";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_ST", fk_gruppenArt);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Kontrolle", kontrollRelvant ? "1" : "0");
            DataAdapter.SelectCommand.Parameters.AddWithValue("@InspAssignmentRelevant", kontrollEinteilungRelevant ? "1" : "0");
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Gruppe", Gruppe);

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }
       
        /// <summary>
        /// Language-only lookup of salutations; the table takes objectName as its name.
        /// </summary>
        public DataTable GetAnreden(string language, string objectName)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "sel_Anreden";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        public DataTable GetZuordnungsart(string language, string objectName)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_Zuordnungsart";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", language);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@ArtLinksRechts", "0");

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        /// <summary>
        /// Sends no parameters; only the table name comes from the caller.
        /// </summary>
        public DataTable GetControlHilfsDaten(string objectName)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_KontrollCode";

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        public DataTable GetMehrsprachigkeitBezeichnung(string objectName)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_Mehrsprachigkeitbezeichnung";
            DataAdapter.SelectCommand.Parameters.Add("@PK_Mehrsprachigkeit", SqlDbType.Int, 0, "");

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        /// <summary>
        /// Parameterless; unnamed table.
        /// </summary>
        public DataTable GetAlleKategorien()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleKategorien";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// backOfficeRelevant defaults to false and goes out as a bool; CommandType is set to
        /// StoredProcedure explicitly.
        /// </summary>
        public DataTable GetLeitfadenKonZertDienstleistung(string objectName, bool backOfficeRelevant = false)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.SelectCommand.CommandText = "Sel_LeitfadenKonZertDienstleistung";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@BackOfficeRelevant", backOfficeRelevant);
            

            DataTable daten = new DataTable(objectName);

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }

        public DataTable GetAlleKontrollstellen(int FK_Client=-1)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.Parameters.Add(new SqlParameter("@FK_Client", FK_Client));
            DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.SelectCommand.CommandText = "Sel_AlleKontrollstellen";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Report entries for one report kind, returned in a table named ReportCmb.
        /// </summary>
        public DataTable GetReportCmb(string berichtArt)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_BerichtCmb";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@BerichtArt ", berichtArt);

            DataTable dt = new DataTable("ReportCmb");

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Sends the number-range kind, the client id (-1 by default) and the ShowMandant flag; the
        /// table is named AlleNrKreisArt.
        /// </summary>
        public DataTable GetAlleNrKreisArt(int FK_NrKreisArt, int FK_Client=-1,bool ShowMandant=false)
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_AlleNrKreisArt";
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_NrKreisArt ", FK_NrKreisArt);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", FK_Client);
            DataAdapter.SelectCommand.Parameters.AddWithValue("@ShowMandant", ShowMandant);

            DataTable dt = new DataTable("AlleNrKreisArt");

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        public DataTable GetAlleSampleProducts(string FK_Art, string ObjectName,string Language)
        {

            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "eCert_AllSampleProducts@Sel";
            // A non-empty FK_Art must be numeric: Convert.ToInt32 throws FormatException for text
            // such as "x1" before anything is executed. Null or empty gives the parameter a plain
            // null value.
            if (!string.IsNullOrEmpty(FK_Art))
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Art", Convert.ToInt32(FK_Art));
            else
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Art", null);

            DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Language);

            // Falls back to SampleProducts so the table always has a name.
            if (string.IsNullOrEmpty(ObjectName))
                ObjectName = "SampleProducts";

            DataTable dt = new DataTable(ObjectName);
            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        public DataTable GetAlleWaehrungen(string ObjectName)
        {

            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "eCert_GetAlleWaehrungen@Sel";

            // Falls back to AlleWaehrungen when no name is given.
            if (ObjectName == null || ObjectName == string.Empty)
                ObjectName = "AlleWaehrungen";

            DataTable dt = new DataTable(ObjectName);
            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            // This runs after finally, so it is reached only when FillData did not throw; it keys
            // the currencies on their first column.
            dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };

            return dt;
        }

		/// <summary>
		/// Parameterless; returns the procedure's rows in an unnamed table.
		/// </summary>
		public DataTable GetLogEntryDate()
        {
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandText = "Sel_LogEntryDate";

            DataTable dt = new DataTable();

            try
            {
                DataAccessBaseObject.FillData(DataAdapter, dt);
            }
            finally
            {
                CleanUp();
            }

            return dt;
        }

        /// <summary>
        /// Converts the collection to an array and forwards every other argument unchanged to the
        /// array overload.
        /// </summary>
        public DataTable ExecuteProcedur(string Name, string ObjectName, ProzedurParameterCollection param, string Language = null, int commandTimeout = 30, string FK_User = null)
        {
            return this.ExecuteProcedur(Name, ObjectName, param.ToArray(), Language, commandTimeout, FK_User);
        }

        /// <summary>
        /// Runs any stored procedure on its own adapter and command rather than the shared one, so
        /// it never alters the shared select command's state. Parameters are matched by name
        /// against the procedure's real signature, so extra supplied parameters are dropped instead
        /// of causing an error.
        /// </summary>
        public DataTable ExecuteProcedur(string Name, string ObjectName, ProzedurParameter[] param = null, string Language = null,int commandTimeout=30, string FK_User = null)
        {
            DataTable daten;
            using (SqlDataAdapter dataAdapter = new SqlDataAdapter())
            {
                // The command is kept in a local as well as on the adapter so the finally block
                // can dispose it.
                SqlCommand selectCommand = dataAdapter.SelectCommand = new SqlCommand();
                try
                {
                    SqlCommand command = dataAdapter.SelectCommand;
                    command.CommandTimeout = commandTimeout;
                    command.Connection = getSqlConnection();
                    // With an active Trans the command joins that transaction; otherwise it runs
                    // outside any transaction.
                    if (Trans != null)
                    {
                        SqlTransaction transaction = (SqlTransaction)Trans.getTransaction(connection);
                        command.Transaction = transaction;
                       
                    }                    
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = Name;

                    // DeriveParameters queries the server for the procedure's parameters,
                    // including @RETURN_VALUE, and fills command.Parameters with them. This costs
                    // an extra round trip on every call.
                    SqlCommandBuilder.DeriveParameters(command);
                    if (param != null)
                    {
                        foreach (ProzedurParameter p in param)
                        {
                            // Entries with an empty name are skipped.
                            if (p.Name == string.Empty)
                                continue;

                            // Only names the procedure declares are set, and they must match the
                            // derived names, @ prefix included.
                            if (command.Parameters.Contains(p.Name))
                            {
                                SqlParameter sqlParam = command.Parameters[p.Name];

                                // An explicit DBType overrides the derived type before the value
                                // is assigned.
                                if (p.DBType.HasValue)
                                    sqlParam.SqlDbType = p.DBType.Value;

                                // For uniqueidentifier parameters, null or DBNull becomes DBNull,
                                // a Guid is used as is and anything else is parsed from its text.
                                // Example: "not-a-guid" fails to parse and is silently sent as
                                // DBNull.
                                if (sqlParam.SqlDbType == System.Data.SqlDbType.UniqueIdentifier)
                                {
                                    if (p.Value == null || p.Value==System.DBNull.Value)
                                        sqlParam.SqlValue=System.DBNull.Value;
                                    else if (typeof(Guid) == p.Value.GetType())
                                        sqlParam.Value = p.Value;
                                    else
                                    {
                                        try
                                        {
                                            sqlParam.Value = new Guid(p.Value.ToString());
                                        }
                                        catch
                                        {
                                            sqlParam.SqlValue = System.DBNull.Value;
                                        }
                                    }
                                    
                                }
                                else
                                {
                                    sqlParam.Value = p.Value;
                                }
                            }
                            
                        }
                    }
                    // Applied after the loop, so Language wins over any @Sprache from param: param
                    // @Sprache "de" with Language "fr" sends "fr".
                    if (!String.IsNullOrEmpty(Language) && command.Parameters.Contains("@Sprache"))
                        command.Parameters["@Sprache"].Value = Language;

                    // FK_User must be a valid GUID string; new Guid throws FormatException
                    // otherwise.
                    if (!String.IsNullOrEmpty(FK_User) && command.Parameters.Contains("@FK_User"))
                        command.Parameters["@FK_User"].Value = new Guid(FK_User);

                    // A null or empty ObjectName gives an unnamed table.
                    if (ObjectName==null || ObjectName== string.Empty)
                        daten = new DataTable();
                    else 
                        daten = new DataTable(ObjectName);

                    DataAccessBaseObject.FillData(dataAdapter, daten);

                }
                finally
                {
                    // Disposes the command it created.
                    if (selectCommand != null)
                        ((IDisposable)selectCommand).Dispose();

                }
            }
            return daten;
        }

        /// <summary>
        /// Forwards with no transaction.
        /// </summary>
        public DataSet ExecuteProcedurDS(string Name, ProzedurParameter[] param, string Language)
        {
            return ExecuteProcedurDS(Name, param, Language, null);
        }
        /// <summary>
        /// Fills a DataSet on the shared select command, so it suits procedures whose results the
        /// caller wants as DataSet tables rather than as one DataTable.
        /// </summary>
        public DataSet ExecuteProcedurDS(string Name, ProzedurParameter[] param, string Language, BusinessTransaction tran)
        {
            // With a transaction, the shared command is moved onto that transaction's connection
            // and joins it before the parameters are set.
            if (tran != null)
            {
                IDbConnection conn = tran.GetDbConnection(DBConnectionInfo.ConnectionString);
                IDbTransaction trans = tran.getTransaction(conn);
                DataAdapter.SelectCommand.Connection = (SqlConnection)conn;
                DataAdapter.SelectCommand.Transaction = (SqlTransaction)trans;
            }

            DataAdapter.SelectCommand.Parameters.Clear();
            if (param != null)
            {
                foreach (ProzedurParameter p in param)
                {
                    // AddWithValue infers each type from the value; a given DBType then overrides
                    // it. Unlike ExecuteProcedur, every parameter is sent whether or not the
                    // procedure declares it.
                    SqlParameter sqlParam = DataAdapter.SelectCommand.Parameters.AddWithValue(p.Name, p.Value);

                    if (p.DBType.HasValue)
                        sqlParam.SqlDbType = p.DBType.Value;
                }
            }
            DataAdapter.SelectCommand.CommandText = Name;
            // @Sprache is appended after the caller's parameters when Language is non-empty.
            if (Language != null && Language != string.Empty)
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Language);

            DataSet daten;
            try
            {
                daten = new DataSet();
                DataAccessBaseObject.FillData(DataAdapter, daten);
            }
            finally
            {
                CleanUp();
            }
            return daten;
        }
        /// <summary>
        /// The shortcut overloads below all forward to the full overload with a 300-second timeout
        /// unless a timeOut is passed.
        /// </summary>
        public int ExecuteProcedurNonQuery(string Name)
        {
            return this.ExecuteProcedurNonQuery(Name, null, new ProzedurParameter[0], null,300);
        }

        public int ExecuteProcedurNonQuery(string Name, string ObjectName)
        {
            return this.ExecuteProcedurNonQuery(Name, ObjectName, new ProzedurParameter[0], null,300);
        }

        /// <summary>
        /// Besides the full overload, this is the only shortcut that lets the caller set the
        /// timeout.
        /// </summary>
        public int ExecuteProcedurNonQuery(string Name, ProzedurParameter[] param,int timeOut=300)
        {
            return this.ExecuteProcedurNonQuery(Name, null, param, null,timeOut);
        }

        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameter[] param)
        {
            return this.ExecuteProcedurNonQuery(Name, ObjectName, param, null,300);
        }

        public int ExecuteProcedurNonQuery(string Name, ProzedurParameterCollection param)
        {
            return this.ExecuteProcedurNonQuery(Name, null, param.ToArray(), null,300);
        }

        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameterCollection param)
        {
            return this.ExecuteProcedurNonQuery(Name, ObjectName, param.ToArray(), null,300);
        }
        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameterCollection param, string Language)
        {
            return this.ExecuteProcedurNonQuery(Name, ObjectName, param.ToArray(), Language,300);
        }

        /// <summary>
        /// Runs a procedure on the shared select command and returns
        /// DataAccessBaseObject.ExecCommandNonQuery's result.
        /// </summary>
        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameter[] param, string Language,int timeOut = 300)
        {
            int result;

            // execProcMonitor is static, so this lock serializes these calls across all instances,
            // not just this one.
            lock (execProcMonitor)
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                if (param != null)
                {
                    foreach (ProzedurParameter p in param)
                    {
                        DataAdapter.SelectCommand.Parameters.AddWithValue(p.Name, p.Value);
                    }
                }
                // The timeout is written onto the shared select command rather than a fresh one.
                DataAdapter.SelectCommand.CommandTimeout = timeOut;
                DataAdapter.SelectCommand.CommandText = Name;

                //Für UnitTest, muss Transaction gesetzt werden, sonst wird Select und Insert auf verschiedenen Connections durchgeführt.
                if (ApplicationSettings.IsUnderTest && ApplicationSettings.TransactionUnderTest != null)
                {
                    IDbConnection conn = ApplicationSettings.TransactionUnderTest.GetDbConnection(DBConnectionInfo.ConnectionString);
                    IDbTransaction trans = ApplicationSettings.TransactionUnderTest.getTransaction(conn);
                    DataAdapter.SelectCommand.Connection = (SqlConnection)conn;
                    DataAdapter.SelectCommand.Transaction = (SqlTransaction)trans;
                }


                // @Sprache is added only for a non-empty Language.
                if (!string.IsNullOrEmpty(Language))
                   DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Language);

                try
                {
                    result = DataAccessBaseObject.ExecCommandNonQuery(DataAdapter.SelectCommand);
                }
                finally
                {
                    CleanUp();
                }
            }
            return result;
        }
        /// <summary>
        /// By setting fireInfoMessageEventOnUserErrors to true, an InfoMessage event can be fired 
        /// if a user error is raised (Severity = 16).
        /// The standard behave is that a Exception is raised if the Severity is greater as 10.
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="ObjectName"></param>
        /// <param name="param"></param>
        /// <param name="fireInfoMessageEventOnUserErrors"></param>
        /// <returns></returns>
        public int ExecuteProcedurNonQueryWithEvent(string Name, string ObjectName, ProzedurParameterCollection param
            ,bool fireInfoMessageEventOnUserErrors)
        {
            // Sets a 5000-second timeout on the shared command. This path takes no lock and sends
            // no @Sprache.
            DataAdapter.SelectCommand.Parameters.Clear();
            DataAdapter.SelectCommand.CommandTimeout = 5000;
            int result;

            // A null collection just means no parameters.
            if (param != null)
            {
                foreach (ProzedurParameter p in param)
                {
                    DataAdapter.SelectCommand.Parameters.AddWithValue(p.Name, p.Value);
                }
            }

            DataAdapter.SelectCommand.CommandText = Name;

            try
            {
                // Subscribing before the call lets messages raised while the procedure runs reach
                // Connection_InfoMessage; the handler is detached once the call returns.
                DataAccessBaseObject.InfoMessage += Connection_InfoMessage;
                result = DataAccessBaseObject.ExecCommandNonQuery(DataAdapter.SelectCommand, fireInfoMessageEventOnUserErrors);                    
                DataAccessBaseObject.InfoMessage -= Connection_InfoMessage;
            }
            finally
            {                
                CleanUp();
            }
            return result;
        }

        /// <summary>
        /// Forwards each message to this class's InfoMessage handler if one is attached; without
        /// one the message is dropped.
        /// </summary>
        private void Connection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            if (InfoMessage != null)
            {
                InfoMessage(sender, e);
            }
        }

        /// <summary>
        /// A public delegate field rather than an event, so callers attach with += and can also
        /// replace or invoke it directly.
        /// </summary>
        public System.EventHandler<SqlInfoMessageEventArgs> InfoMessage;


        /// <summary>
        /// These shortcuts all forward to the four-argument overload on the shared command, with no
        /// object name, an empty parameter array or no language as their signatures leave out.
        /// </summary>
        public object ExecuteProcedurScalar(string Name)
        {
            return this.ExecuteProcedurScalar(Name, null, new ProzedurParameter[0], null);
        }

        public object ExecuteProcedurScalar(string Name, string ObjectName)
        {
            return this.ExecuteProcedurScalar(Name, ObjectName, new ProzedurParameter[0], null);
        }

        public object ExecuteProcedurScalar(string Name, ProzedurParameter[] param)
        {
            return this.ExecuteProcedurScalar(Name, null, param, null);
        }

        public object ExecuteProcedurScalar(string Name, string ObjectName, ProzedurParameter[] param)
        {
            return this.ExecuteProcedurScalar(Name, ObjectName, param, null);
        }

        public object ExecuteProcedurScalar(string Name, ProzedurParameterCollection param)
        {
            return this.ExecuteProcedurScalar(Name, null, param.ToArray(), null);
        }

        public object ExecuteProcedurScalar(string Name, string ObjectName, ProzedurParameterCollection param)
        {
            return this.ExecuteProcedurScalar(Name, ObjectName, param.ToArray(), null);
        }
        public object ExecuteProcedurScalar(string Name, string ObjectName, ProzedurParameterCollection param, string Language)
        {
            return this.ExecuteProcedurScalar(Name, ObjectName, param.ToArray(), Language);
        }
        /// <summary>
        /// Converts the collection and forwards to the DataSource overload.
        /// </summary>
        public object ExecuteProcedurScalar(string Name, ProzedurParameterCollection param,
            DataSource dataSource)
        {
            return this.ExecuteProcedurScalar(Name, param.ToArray(), dataSource);
        }

        /// <summary>
        /// Runs a procedure against another database named by dataSource, on its own connection
        /// that the using block disposes. It ignores any language and transaction, and it still
        /// holds the shared lock.
        /// </summary>
        public object ExecuteProcedurScalar(string Name, ProzedurParameter[] param,
            DataSource dataSource)
        {
            object value = null;
            lock(execProcMonitor)
            {
                using (SqlConnection conn = new SqlConnection(dataSource.ConnectionString))
                {
                    SqlCommand spCommand = new SqlCommand(Name, conn);
                    spCommand.CommandType = CommandType.StoredProcedure;
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(spCommand);
                    dataAdapter.SelectCommand.Parameters.Clear();
                    if (param != null)
                    {
                        foreach (ProzedurParameter p in param)
                        {
                            dataAdapter.SelectCommand.Parameters.AddWithValue(p.Name, p.Value);
                        }
                    }
                    value = DataAccessBaseObject.ExecCommandScalar(dataAdapter.SelectCommand);
                }
            }
            return value;
        }


        /// <summary>
        /// Runs a procedure on the shared select command and returns the first column of the first
        /// row, as DataAccessBaseObject.ExecCommandScalar reports it.
        /// </summary>
        public object ExecuteProcedurScalar(string Name, string ObjectName, ProzedurParameter[] param, string Language)
        {
            DataTable daten;
            object result = 0;

            lock (execProcMonitor)
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                if (param != null)
                {
                    foreach (ProzedurParameter p in param)
                    {
                        DataAdapter.SelectCommand.Parameters.AddWithValue(p.Name, p.Value);
                    }
                }
                DataAdapter.SelectCommand.CommandText = Name;
                // @Sprache is appended only for a non-empty Language, after the caller's
                // parameters.
                if (Language != null && Language != string.Empty)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Language);

                if (ObjectName == null || ObjectName == string.Empty)
                    daten = new DataTable();
                else
                    daten = new DataTable(ObjectName);

                try
                {
                    result = DataAccessBaseObject.ExecCommandScalar(DataAdapter.SelectCommand);
                }
                finally
                {
                    CleanUp();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an open SqlDataReader; the caller must close it. Connection choice: with no
        /// datasource, it uses the BusinessTransaction's connection and transaction if given, else
        /// getSqlConnection. With a datasource, a new connection is opened and any transaction
        /// argument is ignored.
        /// </summary>
        public SqlDataReader ExecuteCommandReader(string name, CommandType type, ProzedurParameter[] param,
            BusinessTransaction transaction = null, int commandTimeout = 30, DataSource datasource = null)
        {            
            using (SqlCommand command = new SqlCommand())
            {
                command.CommandTimeout = commandTimeout;
                CommandBehavior behavior = CommandBehavior.Default;

                if (datasource == null)
                {
                    if (transaction == null)
                        command.Connection = getSqlConnection();
                    // With a business transaction, the command runs on that transaction's
                    // connection and joins the passed transaction.
                    if (transaction != null)
                    {
                        command.Connection = (SqlConnection)transaction.GetDbConnection(DBConnectionInfo.ConnectionString);
                        SqlTransaction tran = (SqlTransaction)transaction.getTransaction(command.Connection);
                        command.Transaction = tran;                        
                    }
                }
                else
                {
                    // CloseConnection ties the new connection to the reader, so closing the reader
                    // closes that connection too.
                    behavior = CommandBehavior.CloseConnection;
                    command.Connection = new SqlConnection(datasource.ConnectionString);
                    command.Connection.Open();
                }

                command.CommandType = type;
                command.CommandText = name;
                if (param != null)
                {
                    foreach (ProzedurParameter p in param)
                    {
                        command.Parameters.AddWithValue(p.Name, p.Value);
                    }
                }                

                // The traced time covers only ExecuteReader, not reading the rows afterwards;
                // failures are traced and rethrown.
                if (RuntimeTracing.IsEnabled)
                {
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    SqlDataReader reader = null;
                    try
                    {
                        reader = command.ExecuteReader(behavior);
                        sw.Stop();
                        RuntimeTracing.TraceDbCall(command, sw.Elapsed, null);
                        return reader;
                    }
                    catch (Exception ex)
                    {
                        sw.Stop();
                        RuntimeTracing.TraceDbCall(command, sw.Elapsed, ex);
                        throw ex;
                    }
                }
                else
                    return command.ExecuteReader(behavior);
            }
        }

        /// <summary>
        /// Runs a command without returning results, either on getSqlConnection or inside the given
        /// BusinessTransaction.
        /// </summary>
        public void ExecuteCommandNonQuery(string name, CommandType type, ProzedurParameter[] param, BusinessTransaction transaction = null, int commandTimeout = 30)
        {
            using (SqlCommand command = new SqlCommand())
            {
                command.CommandTimeout = commandTimeout;                
                bool closeConnection = true;

                if (transaction == null)
                {
                    command.Connection = getSqlConnection();                    
                }
                else
                {
                    command.Connection = (SqlConnection)transaction.GetDbConnection(DBConnectionInfo.ConnectionString);
                    SqlTransaction tran = (SqlTransaction)transaction.getTransaction(command.Connection);
                    command.Transaction = tran;                    
                    // Inside a transaction the connection is left open, because it belongs to the
                    // transaction and later commands in it reuse it.
                    closeConnection = false;
                }

                command.CommandType = type;
                command.CommandText = name;
                if (param != null)
                {
                    foreach (ProzedurParameter p in param)
                    {
                        command.Parameters.AddWithValue(p.Name, p.Value);
                    }
                }

                // Times the call and reports success or the exception to RuntimeTracing before
                // rethrowing.
                if (RuntimeTracing.IsEnabled)
                {
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    try
                    {
                        command.ExecuteNonQuery();
                        sw.Stop();
                        RuntimeTracing.TraceDbCall(command, sw.Elapsed, null);
                    }
                    catch (Exception ex)
                    {
                        sw.Stop();
                        RuntimeTracing.TraceDbCall(command, sw.Elapsed, ex);
                        throw ex;
                    }
                }
                else
                {
                    command.ExecuteNonQuery();
                }

                // Only a connection obtained through getSqlConnection is handed to CleanUp.
                if (closeConnection)
                {
                    this.CleanUp(command.Connection);
                }
            }
        }

        /// <summary>
        /// Runs the given SQL text with no parameters and returns its first result set in a
        /// DataTable.
        /// </summary>
        public DataTable ExecuteSqlTextAndGetResult(string sqlText, int commandTimeout = 30)
        {            
            using (SqlCommand command = new SqlCommand())
            {
                DataTable table = new DataTable();
                command.CommandTimeout = commandTimeout;                
                command.Connection = getSqlConnection();
                command.CommandType = CommandType.Text;
                command.CommandText = sqlText;
                using (SqlDataReader reader = command.ExecuteReader())
                {                    
                    // DataTable.Load creates the columns from the reader's schema and copies every
                    // row before the reader is disposed.
                    table.Load(reader);
                }                
                this.CleanUp(command.Connection);
                return table;
            }
        }
        /// <summary>
        /// A static lock object shared by every MetaDaten instance; only the lock statements in the
        /// NonQuery and Scalar methods use it.
        /// </summary>
        public static readonly object execProcMonitor = new object();
    }
    
}
