using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

using DataAccessLayerBase;

using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCDal;
using System.Drawing;

namespace Midetec.eCLib
{
    /// <summary>
    /// Datenklasse für die Adressen
    /// </summary>
    public class Adresse : eCDataLib, IDataLib
    {
        #region Enums

        /// <summary>
        /// List of all existing Adressart types
        /// </summary>
        public enum Adressart
        {
            /// <summary>
            /// These values are primary keys in the address type lookup, so they must match the
            /// database rows.
            /// </summary>
            Privatadresse   = 84,
            Firmenadresse   = 85,
            Zustelladresse  = 86,
            Rechnungsadresse= 87,
            Katalogadresse = 3051489,
            Postfach = 3092470,
        }

        #endregion

        #region constants
        /// <summary>
        /// die Tabelle, die bei Address-Wechsel im Frontend gefahrt werden sollte
        /// </summary>
        public const string TABLENAME_ADR_HILFE = "AdressHilfe";
        /// <summary>
        /// Used as both the table name in DsDaten and the data access object name.
        /// </summary>
        public const string _Adresse = "Adresse";
        #endregion

        #region properties
        static DataSet _dsMeta;

        /// <summary>
        /// Meta, statische Metadaten des Objekts
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        /// <summary>
        /// prop for the adresse-data table
        /// </summary>
        public DataTable DtAdresse
        {
            get
            {
                return DsDaten.Tables[_Adresse];
            }
        }

        #endregion //properties

        #region constructor, destructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Adresse()
        {
        }

        /// <summary>
        /// Konstruktor. damit kann eine Adresse aus einem Dateset gelfaden erden (bei MehrfachAdresen nötig!)
        /// um evtl. ungespeicherte daten nicht zu verlieren!
        /// </summary>
        /// <param name="daten"></param>
        public Adresse(DataSet daten)
            : this()
        {
            // Takes over an existing DataSet, so unsaved rows from several addresses stay in it.
            Daten = daten;
        }


        #endregion  //constructor, destructor

        #region public Methods

        

        /// <summary>
        /// Holt die Metadaten zum Objekt aus der Datenbank
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            // Constraints are turned off while lookup tables from several sources are added, which
            // may not fit together until AcceptChanges.
            DsMeta.EnforceConstraints = false;

            DataTable dt = GetHilfsDaten("AdressArt", StDeletedRow.Show);
            // The web app needs an extra "nothing selected" row with key 0 in the address type
            // list.
            if(IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                InsertRowForNothingSelected(dt, 0);

            DsMeta.Tables.Add(dt);

            DsMeta.Tables.Add(GetHilfsDatenLeer("ZustellService", StDeletedRow.Show));
            DataTable dt2 = GetLaender("StLaender");
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                InsertRowForNothingSelected(dt2);
            DsMeta.Tables.Add(dt2);
            DsMeta.Tables.Add(GetBundeslaender("Bundesland"));
            DsMeta.Tables.Add(GetHilfsDaten("IxberaAddressTypeWeb", StDeletedRow.Show));
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RegionenCmb");
            var ds6 = dao.GetDaten("hilRegion");
            // The region table gets a "nothing selected" row. The copy made below is taken after
            // that row is added, so it has the row too.
            DsMeta.Tables.Add(InsertRowForNothingSelected(ds6));
            var table = ds6.Copy();
            // Renamed so that two tables of the same shape can live in one DataSet.
            table.TableName = "hilRegionKO";
            DsMeta.Tables.Add(table);


            // Marks the inserted placeholder rows as unchanged, so they are never saved.
            DsMeta.AcceptChanges();
        }

        /// <summary>
        /// Liefert die aktuell gültige Adresse incl. Adressblock zu einer Person
        /// </summary>
        /// <param name="pk_Person">PK der Person im GUID-Format</param>
        /// <returns>True, wenn die Adresse gefunden wurde</returns>
        public DataTable GetDaten(Guid pk_Person)
        {

            var x = addDsTable(getAdresse(new string[] {pk_Person.ToString()}),  true, false,true);
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                foreach (DataRow dr in x.Rows)
                {
                    // On the web, region 0 is turned into DBNull so the dropdown shows its empty
                    // entry; AcceptChanges then keeps this from counting as an edit.
                    if(dr.FieldI<int>("FK_STRegion",0) == 0)dr["FK_STRegion"] = DBNull.Value;
                }
                x.AcceptChanges();
            }


            x.Columns["ZH"].DefaultValue = true;
            x.Columns["FK_Person"].DefaultValue = pk_Person;
            // 0 stands for no delivery service being chosen.
            x.Columns["FK_ZustellService"].DefaultValue = 0; // hardcoded ZustellService ID of 0 is nothing selected

            DataTable dtAdressArt = DsMetaDaten.Tables["hilAdressArt"];
            // -1 means the setting is missing. It is used only if the address type lookup actually
            // contains that key.
            int defaultAdressart = LoadEinstellung<int>("Person.Web.DefaultAdressartPkst", -1);
            if (defaultAdressart != -1 && dtAdressArt.Rows.Find(defaultAdressart) != null)
            {
                x.Columns["FK_Adressart"].DefaultValue = defaultAdressart;
            }
            else
            {
                // If the setting is missing or unknown, 200836 becomes the default, but only when
                // that row exists; otherwise there is no default at all.
                DataRow drFallback = dtAdressArt.Rows.Find(200836);
                if (drFallback != null) x.Columns["FK_Adressart"].DefaultValue = 200836;
            }

            if(IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                x.Columns["Land"].DefaultValue = "---";
            x.Columns["BundesLand"].DefaultValue = "";
            x.Columns["Standard"].DefaultValue = false;
            if (!x.Columns.Contains("ListBez"))
            {
                // The computed column joins the parts that are not null, for example "Type -
                // Street PLZ Ort ". Any null part is left out together with its separator.
                DataColumn dc = new DataColumn("ListBez", typeof(string),
                    "IIF(AdressArtWeb is not null,AdressArtWeb + ' - ', '') +  IIF(Strasse is not null,Strasse + ' ', '') + IIF(PLZ is not null,PLZ + ' ', '')    +  IIF(Ort is not null,Ort + ' ', '')  ");
                x.Columns.Add(dc);
            }

            mergeMetadatenToDsDaten();
            return x;
        }

       

        /// <summary>
        /// Diese Methode wird aufgerufen, um eine Adresse als Fremdadresse zu hinterlegen.
        /// </summary>
        /// <param name="drAdresse"></param>
        /// <param name="drAdresseFremd"></param>
        public void setFremdadesse(DataRow drAdresse, DataRow drAdresseFremd)
        {
            // These keys and links keep the local address's own identity; all other columns are
            // copied from the foreign address.
            List<string> lst = new List<string>() { "PK_Adresse", "FK_Person", "FK_AdresseFremd", "FK_PersonFremd", "Standard", "ListBez" };
            drAdresse["FK_AdresseFremd"] = drAdresseFremd["PK_Adresse"];
            drAdresse["FK_PersonFremd"] = drAdresseFremd["FK_Person"];
            foreach (DataColumn dc in drAdresse.Table.Columns)
            {
                string cname = dc.ColumnName;
                if (!lst.Contains(cname))
                {
                    // Every column outside the list must also exist in the foreign row's table, or
                    // the indexer throws.
                    drAdresse[cname] = drAdresseFremd[cname];
                }
            }
        }
        /// <summary>
        /// Individuell überschriebene Get Methode.
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // The first load seeds DsDaten with a copy of the metadata, so the lookup tables are
            // there before the address table.
            if (DsDaten.Tables.Count == 0) DsDaten = DsMeta.Copy();
           var x = addDsTable(getAdresse(param), true, false);
           x.Columns["ZH"].DefaultValue = true;
        }
        /// <summary>
        /// Liefert Daten für das ADresseBlock-Formular    
        /// enthält Pflichtfelder !!!
        /// </summary>
        /// <param name="pkPerson">string Id von Id</param>
        /// <returns></returns>
        public DataTable getAdresse(Guid pkPerson)
        {
                DataTable data = getAdresse(new string[] { pkPerson.ToString() });
                return data;
        }

        /// <summary>
        ///  prepare the data access object and get the data table ref!
        /// </summary>
        /// <param name="param"></param>
        /// <returns>TableName "Adresse"</returns>
        public DataTable getAdresse(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_Adresse);
            dao.Sprache = Sprache;
            dao.User = User;
            return dao.GetDaten(param);      
        }

        /// <summary>
        /// Ruft eine Datenbankmethode zum update auf, siehe _Objekt_.v10.Update()
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoAdr = getDataAccessObject(_Adresse, true);
                BeginnTran();
                daoAdr.Update(DsDaten.Tables[_Adresse]);

                CommitTran();
            }
            catch (System.Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Löscht die Adresse
        /// </summary>
        /// <param name="dtAdressen">Tabelle mit Adressen, die gelöscht werden sollen. Hier dürfen Adressen gelöscht werden, die von anderen Personen genutzt werden.</param>
        public void DeleteAdressen(DataTable dtAdressen)
        {
            // Deletes every row in the given table, including addresses that other persons use.
            Debug.Assert(dtAdressen.Columns.Contains("PK_Adresse"), "DeleteAdressen: die Table muss die spalte 'PK_Adresse' enthalten");
            if (!dtAdressen.Columns.Contains("PK_Adresse")) return;
            // Goes backwards because Delete can remove Added rows from the collection at once.
            for (int i = dtAdressen.Rows.Count - 1; i >= 0; i--)
            {
                dtAdressen.Rows[i].Delete();
            }

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_Adresse, true);
                BeginnTran();
                dao.Update(dtAdressen);
                CommitTran();
            }
            catch (System.Exception ex)
            {
                RollBackTran();
                throw ex;
            }

        }

        /// <summary>
        /// Holt die Alternativvorschläge basierend auf den Parametern aus der HilfsAdress Tabelle
        /// </summary>
        /// <param name="land"></param>
        /// <param name="plz"></param>
        /// <param name="ort"></param>
        /// <param name="gemeinde"></param>
        /// <param name="bezirk"></param>
        /// <param name="region">Region-Id for the specific addressbook, when -1 it is considered as a parameter that is not needed</param>
        /// <returns></returns>
        public DataSet GetAdressHilfeDaten(string land, string plz, string ort, string gemeinde, string bezirk, int region = -1)
        {
            eCDal.Adresse adr = new eCDal.Adresse();
            // User and language come from the static business ticket, not from this instance.
            adr.PK_User = BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_Person;
            adr.Sprache = BusinessLayerBase.BusinessBaseObject.Ticket.Sprache;

            DataSet ds = new DataSet();

            ds.Merge(adr.GetAdressHilfeDaten(land, plz, ort, gemeinde, bezirk, region));

            return ds;
        }

        /// <summary>
        ///     Erstellt eine neue Zeile mit einem Guid primaryKey, mit einer voryeitigen person verknüpfung.
        /// </summary>
        /// <param name="pk_person">Primaerschluessel der Person.</param>
        /// <returns>vorbereitete Guid</returns>
        public Guid NewRow(string pk_person)
        {
            var dataTable = this.DtAdresse;
            var newguidrow = dataTable.NewRow();
            // A comb GUID is used for the new key rather than a plain random GUID.
            var guid = GuidEx.NewCombGuid();
            newguidrow["PK_Adresse"] = guid;
            newguidrow["FK_Person"] = pk_person;
            // Also sets the column default, so later rows added without a person get this person.
            dataTable.Columns["FK_Person"].DefaultValue = pk_person;
            
            dataTable.Rows.Add(newguidrow);
            return guid;
        }

        /// <summary>
        /// Get the usage of a fremdadress (in case of fremdadresse)
        /// </summary>
        /// <param name="PK_Adresse"></param>
        /// <returns></returns>
        public DataTable GetFremdadresseUse(Guid PK_Adresse)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FremdadresseUse");
            return dao.GetDaten(new[]{PK_Adresse.ToString()});
        }

        /// <summary>
        /// Returns the table with the addresses of a person
        /// </summary>
        /// <param name="PK_Person"></param>
        /// <returns></returns>
        public DataTable GetPersonAdresses(Guid PK_Person)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PersonAdresse");
            // Only rows with Del=0 are kept, so addresses marked as deleted are left out.
            return FilterTableToTable(dao.GetDaten(new[] { PK_Person.ToString() }), "Del=0", null, null);
        }

        /// <summary>
        /// Setzt Lat, Lng und evtl. geoInformierte Addressdaten aus Google Maps in die Adress-DataRow eines Adress-Datensatzes
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="resultGeo"></param>
        /// <param name="resultMode"></param>
        public void AddressSetGeoInfoAddress(DataRow dr, MidetecGoogleMaps.Result resultGeo, MidetecGoogleMaps.MidetecGoogleMapsResultMode resultMode  = MidetecGoogleMaps.MidetecGoogleMapsResultMode.GeoCodeAndAddress)
        {
            var latf = resultGeo.geometry.location.lat;
            var lngf = resultGeo.geometry.location.lng;

            if(resultMode == MidetecGoogleMaps.MidetecGoogleMapsResultMode.GeoCodeAndAddress)
            {
                var streetnumber = string.Empty;
                // All address fields are reset first, so parts missing from the geocoding result
                // do not keep stale values.
                dr["Strasse"] = string.Empty;
                dr["Strasse2"] = string.Empty;
                dr["Land"] = string.Empty;
                dr["Gemeinde"] = string.Empty;
                dr["Bezirk"] = string.Empty;
                dr["PK_PLZ"] = DBNull.Value;
                dr["PLZ"] = string.Empty;
                dr["Ort"] = string.Empty;
                dr["Bundesland"] = string.Empty;
                dr["BundeslandCode"] = string.Empty;
                dr["FK_STRegion"] = 0;

                var ortFound = "";
                var OrtEmpfohlen = "";
                foreach (var component in resultGeo.address_components)
                {
                    // Only the first type of each component decides its meaning.
                    var partType = component.types[0];
                    // The street number must come before the route in the list, or it is missing
                    // from Strasse.
                    if (partType == "street_number") streetnumber = component.long_name;
                    else if (partType == "route") dr["Strasse"] = component.long_name + " " + streetnumber;
                    else if (partType == "country")
                    {
                        // The country is taken only if its ISO code exists in the lookup; quotes
                        // are doubled for the Select filter.
                        var foundIsos = DsMetaDaten.Tables["hilStLaender"].Select("IsoCode = '" + ConvertEx.ToString(component.short_name).Replace("'", "''") + "'");
                        if (foundIsos.Length > 0)
                            dr["Land"] = component.short_name;
                    }
                    else if (partType == "postal_code") dr["PLZ"] = component.short_name;
                    else if ((partType == "administrative_area_level_2" || partType == "locality") && ortFound == string.Empty)
                    {
                        ortFound = component.long_name;
                        dr["Ort"] = component.long_name;
                    }
                    else if (partType == "administrative_area_level_1") dr["Bundesland"] = component.long_name;
                    else if (partType == "administrative_area_level_3")
                    {
                        OrtEmpfohlen = component.long_name;
                    }
                    else if (OrtEmpfohlen == string.Empty && partType == "administrative_area_level_4")
                    {
                        OrtEmpfohlen = component.long_name;
                    }
                }

                // If no locality was found, level 3 or 4 fills Ort, which can still end up empty.
                if (string.IsNullOrEmpty(ortFound)) dr["Ort"] = OrtEmpfohlen;
            }
            // Coordinates are written in both modes; in GeoCode-only mode the address fields are
            // left as they are.
            dr["Latitude"] = latf;
            dr["Longitude"] = lngf;
        }


        /// <summary>
        /// Get formatted address from data row
        /// </summary>
        /// <param name="drAdr"></param>
        /// <returns></returns>
        public string GetFormattedAdresse(DataRow drAdr)
        {
            string returnValue = string.Empty;
            returnValue = $"{drAdr["Strasse"].ToString()}".Trim(' ');

            if (!string.IsNullOrEmpty(drAdr["Strasse2"].ToString()))
                returnValue += $"\r\n{$"{drAdr["Strasse2"].ToString()}".Trim(' ')}";

            // Format 2 puts Ort and Bundesland before PLZ. Any other value, including the default
            // 1, gives PLZ Ort then Bundesland Land.
            var mode = LoadEinstellung("Web.Card.View.Format", 1);

            if (mode == 2)
            {
                returnValue += $"\r\n{$"{drAdr["Ort"].ToString()} {drAdr["Bundesland"].ToString()}".Trim(' ')}";
                returnValue += $"\r\n{$"{drAdr["PLZ"].ToString()}".Trim(' ')}";
            }
            else
            {
                returnValue += $"\r\n{$"{drAdr["Plz"].ToString()} {drAdr["Ort"].ToString()}".Trim(' ')}";
                returnValue += $"\r\n{$"{drAdr["Bundesland"].ToString()} {drAdr["Land"].ToString()}".Trim(' ')}";
            }

            return returnValue;
        }

        /// <summary>
        /// Prüft, ob die Latitude und Longitude in den jeweils im in der Google Map darstellbaren Einheiten sind.
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <returns></returns>
        public bool LatLngValid(decimal lat, decimal lng)
        {
            // The bounds are inclusive: -90..90 for latitude and -180..180 for longitude.
            if (lat < -90 || lat > 90) return false;
            else if (lng < -180 || lng > 180) return false;
            else return true;
        }

        /// <summary>
        /// Get modus for business object creation from ui
        /// </summary>
        /// <param name="isImported"></param>
        /// <returns></returns>
        public string GetModus(bool isImported = false)
        {
            // For example "Adresse", or "AdresseImport" when imported.
            var modus = _Adresse;
            return isImported ? $"{modus}Import" : modus;
        }
        #endregion // public Methods
    }
}
