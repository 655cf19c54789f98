/*
 * Loads, creates and saves the inspection rows of one collective inspection order, and exposes the
 * fields of that order's header row, all held in DataSet tables fetched through named data access
 * objects. The usual path is CreateKontrolle. It loads the header table
 * (KonZertSammelauftragInfoPortal) and the order's single orders, adds and saves one Kontrolle row
 * for each order that has none yet, and then starts checklist calculation and custom field checks.
 * Most properties read row 0 of the header table and fall back to empty values when that table is
 * absent or empty, so they only carry data after GetKontrolleSammelauftrag or CreateKontrolle has
 * run. GetMetaDaten builds the combo box lookup tables into a metadata DataSet whose backing field
 * is static. Workflow actions such as taking over responsibility, moving an order to the pool or
 * finishing a certification each build a one-row table and hand it to an update command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using Midetec.Core.Data;
using System.Windows.Forms;
using System.Linq;


namespace Midetec.eCLib
{
    /// <summary>
    /// Das Business-Objekt kapselt die Kompliziertheit des Zugriffs auf die Datenbank.
    /// </summary>
    public class Kontrolle : eCDataLib, IDataLib, IKontrolleSammelkontrolle, IComparable<Kontrolle>
    {

        /// <summary>
        /// Name of the table that holds the inspection rows. InsKontrolle also uses the same string
        /// as a column name inside that table and fills it with an empty string.
        /// </summary>
        public const string _Kontrolle = "Kontrolle";
        /// <summary>
        /// Column of the hilErgebnis lookup table that receives the text of the "[Alle]"
        /// placeholder row built in GetMetaDaten.
        /// </summary>
        public const string _Ergebnis = "Ergebnis";
        public const string _Nachweismethode = "KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod";
        /// <summary>
        /// Der Kontrollmodus wie er beim Create gesetzt worden ist.
        /// </summary>
        public KontrollModusEnum kontrollModusOriginal;
        /// <summary>
        /// Set by fix_cmbKontrollModus and copied by copyMembers, and Lesen until then.
        /// CreateKontrolle runs its delayed calculation only when this equals Schreiben exactly, so
        /// a combined value such as Schreiben plus CoAuditor does not qualify.
        /// </summary>
        public KontrollRechteEnum kontrollRechtOriginal;
        /// <summary>
        /// Free object carried along with the instance; copyMembers copies the reference, not the
        /// object behind it.
        /// </summary>
        public object objTag = null;

        /// <summary>
        /// Set to true by GetMetaDaten only when the stored setting reads "true" in any letter
        /// case. No shown code sets it back to false.
        /// </summary>
        bool _CollapsedChecklistGroup = false;


        /// <summary>
        /// Die Kombination der Kontrollmodushauptform, hier wird noch nach child differnziert
        /// </summary>
        public enum AufrufForm { Unknown, Kontrolleinteilung, PersonTabKontrollstatus, Schnellerfassung, Infoportal, Gesuch }

        /// <summary>
        /// Paired one to one with KontrollModusEnum through the two dictionaries below. NotSet (0)
        /// is what both lookup methods return when a value has no entry.
        /// </summary>
        public enum FK_KontrollModusEnum
        {
            NotSet = 0,
            Kontrolle = 3037509,
            Zertifizierung = 3037510,
            Selbstauskunft = 3066710,
            Review = 3066711,
            GesuchSachbearbeiter = 3037511,
            GesuchAbteilungsleiter = 3037512
        }


        /// <summary>
        /// Looks the mode up in DictFK_FromKontrollModus. Modes without an entry, for example
        /// NachDienstleistung or Backoffice, yield NotSet instead of throwing KeyNotFoundException.
        /// </summary>
        public static FK_KontrollModusEnum Get_FK_KontrollModusEnum(KontrollModusEnum modus)
        {
            if (DictFK_FromKontrollModus.ContainsKey(modus))
                return DictFK_FromKontrollModus[modus];
            return FK_KontrollModusEnum.NotSet;

        }
        /// <summary>
        /// Reverse lookup through DictKontrollModusFromFK_KontrollModus. Any value without an
        /// entry, including an integer cast to the enum that matches no declared member, returns
        /// KontrollModusEnum.NotSet.
        /// </summary>
        public static KontrollModusEnum Get_KontrollModusEnum(FK_KontrollModusEnum modus)
        {
            if (DictKontrollModusFromFK_KontrollModus.ContainsKey(modus))
                return DictKontrollModusFromFK_KontrollModus[modus];
            return KontrollModusEnum.NotSet;

        }

        /// <summary>
        /// Kept as the mirror image of DictKontrollModusFromFK_KontrollModus. If a mode is added
        /// here but not there, Get_FK_KontrollModusEnum returns the new value while the way back
        /// returns NotSet.
        /// </summary>
        public static readonly Dictionary<KontrollModusEnum, FK_KontrollModusEnum> DictFK_FromKontrollModus =
            new Dictionary<KontrollModusEnum, FK_KontrollModusEnum>()
            {
                {KontrollModusEnum.Kontrolle, FK_KontrollModusEnum.Kontrolle},
                {KontrollModusEnum.Zertifizierung, FK_KontrollModusEnum.Zertifizierung},
                {KontrollModusEnum.Selbstauskunft, FK_KontrollModusEnum.Selbstauskunft},
                {KontrollModusEnum.Review, FK_KontrollModusEnum.Review},

                {KontrollModusEnum.GesuchSachbearbeiter, FK_KontrollModusEnum.GesuchSachbearbeiter},
                {KontrollModusEnum.GesuchAbteilungsleiter, FK_KontrollModusEnum.GesuchAbteilungsleiter},
                {KontrollModusEnum.NotSet, FK_KontrollModusEnum.NotSet},
            };
        public static readonly Dictionary<FK_KontrollModusEnum, KontrollModusEnum> DictKontrollModusFromFK_KontrollModus =
            new Dictionary<FK_KontrollModusEnum, KontrollModusEnum>()
            {
                {FK_KontrollModusEnum.Kontrolle, KontrollModusEnum.Kontrolle},
                {FK_KontrollModusEnum.Zertifizierung, KontrollModusEnum.Zertifizierung},
                {FK_KontrollModusEnum.Selbstauskunft, KontrollModusEnum.Selbstauskunft},
                {FK_KontrollModusEnum.Review, KontrollModusEnum.Review},
                {FK_KontrollModusEnum.GesuchSachbearbeiter, KontrollModusEnum.GesuchSachbearbeiter},
                {FK_KontrollModusEnum.GesuchAbteilungsleiter, KontrollModusEnum.GesuchAbteilungsleiter},
                {FK_KontrollModusEnum.NotSet, KontrollModusEnum.NotSet},
            };
        public enum ErfGradArt
        {
            ErfGradGlobalGap,
            ErfGradTNC,
            ErfGradGRASP
        }


        /// <summary>
        /// Die Rechte für die eCActiV Form, für die Zertifizierung.
        /// </summary>
        [Flags]
        public enum KontrollRechteEnum { Lesen = 0, Schreiben = 1, Administrator = 2, CoAuditor = 4 };  //4 =spez. Rechte für CoAuditor bei Befehlsaktionen

        /// <summary>
        /// Backed by the static field _dsMeta, so assigning it through any instance replaces the
        /// metadata seen by every Kontrolle instance.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }


        }

        static DataSet _dsMeta;

        /// <summary>
        /// Builds the lookup tables for the forms. Tables.Add is used for tables created here and
        /// throws DuplicateNameException if a table with the same name already exists, while Merge
        /// folds a table into an existing one of the same name. A new DataSet at the start of each
        /// call keeps repeated calls from colliding on table names.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet x = DsMeta;

            x.Tables.Add(GetHilfsDatenText("ZeitEinheit"));
            x.Tables.Add(GetHilfsDatenLeer("Kontrollbegleitung", StDeletedRow.Show));
            x.Tables.Add(GetKonZertSaison(new object[] { "Konzertsaison" }));



            {
                // The export list is queried with no parameters and without setting language or
                // user on the access object, unlike the following blocks.
                IDataAccessObject dao = getDataAccessObject("getExportsForUser");
                DataTable dt = dao.GetDaten();
                dt.TableName = "hilExportsForUser";
                x.Merge(dt);
            }
            x.Tables.Add(
                GetHilfsDaten("KontrollModus", StDeletedRow.Show)
            );

            {
                // Language and user are handed to the access object before the query. LeerGuid is
                // passed as the only key parameter, as in the two blocks after it.
                IDataAccessObject dao =
                    getDataAccessObject("KontrolleCheckListeZuKontrollErgebnis");
                dao.Sprache = Sprache;
                dao.User = this.User;
                DataTable dt = dao.GetDaten(new string[] { LeerGuid });
                dt.TableName = "hilKontrolleCheckListeZuKontrollErgebnis";
                x.Merge(dt);
            }
            // 03.01.2013 Umbau Sanktionsleitfaden
            {
                IDataAccessObject dao =
                    getDataAccessObject("SanktionsStufeZuLeitfaden");
                dao.Sprache = Sprache;
                dao.User = this.User;
                DataTable dt = dao.GetDaten(new string[] { LeerGuid });
                dt.TableName = "hilSanktionsStufeZuLeitfaden";
                x.Merge(dt);
            }
            {
                IDataAccessObject dao =
                    getDataAccessObject("ChecklisteZuConformationMethod");
                DataTable dt = dao.GetDaten(new string[] { LeerGuid });
                dt.TableName = "hilConformationMethod";
                x.Merge(dt);
            }

            {
                // Result lookup. The loaded rows are preceded by an "all results" entry so a
                // filter combo can offer every result at once.
                IDataAccessObject dao =
                    getDataAccessObject("STKontrollErgebnis");
                DataTable dt = dao.GetDaten(new string[] { "" });
                dt.TableName = "hilErgebnis";
                // The placeholder row gets key -1 and 0 in every flag column. Its text comes from
                // the KontrollWorkFlow localization store, or is "..." when no text is found
                // there.
                DataRow tr = dt.NewRow();
                tr[0] = -1;
                var txt = LocObjectStore["KontrollWorkFlow"].GetText("[Alle]");
                if (txt != null)
                    tr[_Ergebnis] = txt;
                else
                    tr[_Ergebnis] = "...";
                tr["OffenFlag"] = 0;
                tr["JaFlag"] = 0;
                tr["NeinFlag"] = 0;
                tr["nichtRelevantFlag"] = 0;
                tr["nichtKontrolliertFlag"] = 0;
                tr["FristenManagement"] = 0;
                // The placeholder has no Code value, so the column must accept null before
                // InsertAt; otherwise inserting the row throws NoNullAllowedException.
                dt.Columns["Code"].AllowDBNull = true;
                // InsertAt with index 0 puts the placeholder in front of all loaded rows, so it is
                // the first combo entry.
                dt.Rows.InsertAt(tr, 0);
                x.Tables.Add(dt);
            }


            {
                IDataAccessObject dao =
                    getDataAccessObject("LeitfadenReihungCmb");
                DataTable dt = dao.GetDaten(new string[] { "" });
                dt.TableName = "hilLeitfadenReihung";
                // Every column except the key column is opened to null, because the placeholder
                // row below sets only the key and Bezeichnung.
                foreach (DataColumn col in dt.Columns)
                {
                    if (!(col == dt.Columns[0]))
                        col.AllowDBNull = true;

                }
                // Placeholder for "no ordering chosen": key LeerGuid, text "---", placed at index
                // 0.
                DataRow tr = dt.NewRow();
                tr[0] = new Guid(LeerGuid);
                tr["Bezeichnung"] = "---";
                dt.Rows.InsertAt(tr, 0);
                x.Tables.Add(dt);
            }


            // Reads the stored setting by name; a missing setting (null) leaves the flag
            // unchanged.
            string param = LoadEinstellung("CollapsedChecklistGroup");
            if (param != null && param.ToLower() == "true")
                _CollapsedChecklistGroup = true;


            // Fristbezugszeitpunkt
            IDataAccessLayerBase.IDataAccessObject dao7 = getDataAccessObject("FristBezugZeitpunktCmb");
            // The deadline reference lookup is queried without parameters and then gets a leading
            // entry from InsertRowForNothingSelected before it is added to the set.
            DataTable dtFristBezugZP = dao7.GetDaten();
            dtFristBezugZP.TableName = "hilFristBezugZeitpunktCmb";
            InsertRowForNothingSelected(dtFristBezugZP, 0);
            x.Tables.Add(dtFristBezugZP);
            
            // Waehrungen
            DataTable dtWaehrungen = GetAlleWaehrungen();
            x.Tables.Add(dtWaehrungen);

        }



        /// <summary>
        /// Reflects the setting read by GetMetaDaten and stays false until that method has run.
        /// </summary>
        public bool CollapsedChecklistGroup
        {
            get
            {
                return _CollapsedChecklistGroup;
            }
        }

        string _Sprache = string.Empty;
        /// <summary>
        /// Holds its own language string, separate from the base Sprache. copyMembers fills this
        /// field from the source's Sprache value.
        /// </summary>
        public string SpracheKontrolle
        {
            get
            {
                return _Sprache;
            }
            set
            {
                _Sprache = value;
            }

        }

        /// <summary>
        /// DataTableCollection returns null for an unknown table name, so this and the next two
        /// table properties yield null until the tables are loaded.
        /// </summary>
        public DataTable DtKontrolle
        {
            get { return DsDaten.Tables[_Kontrolle]; }
        }

        public DataTable DtKonZertAuftrag
        {
            get { return DsDaten.Tables["KonZertAuftrag"]; }
        }

        public DataTable DtKonZertSammelauftragInfoPortal
        {
            get { return DsDaten.Tables[_KonZertSammelauftragInfoPortal]; }
        }
        Guid _FK_Reviewer;
        /// <summary>
        /// IsSelbstauskunft and FK_Reviewer are only set by CreateKontrolle, from the header row.
        /// </summary>
        public bool IsSelbstauskunft { get; private set; }
        public Guid FK_Reviewer { get { return _FK_Reviewer; } private set { _FK_Reviewer = value; } }

        string _kontrP = null;
        /// <summary>
        /// Cached lazily. An empty value counts as not cached, so while no header row exists the
        /// lookup repeats on every access. Once a non-empty name is cached it is kept, even if
        /// DsDaten is loaded again for another order.
        /// </summary>
        public string KontrolliertePerson
        {
            get
            {
                if (string.IsNullOrEmpty(_kontrP))
                {
                    if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                        _kontrP = Convert.ToString(DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["Kunde"]);
                    else
                        _kontrP = string.Empty;
                }
                return _kontrP;
            }
        }
        /// <summary>
        /// Casts the cell directly, so a DBNull key throws InvalidCastException, whereas the FK
        /// properties below use ConvertEx.GuidFromValue. Returns Guid.Empty when the header table
        /// is missing or has no rows.
        /// </summary>
        public Guid PK_KonZertSammelAuftrag
        {
            get
            {

                DataTable dt = DtKonZertSammelauftragInfoPortal;
                if (dt != null && dt.Rows.Count > 0)
                    return (Guid)dt.Rows[0]["PK_KonZertSammelAuftrag"];
                return Guid.Empty;
            }
        }
        /// <summary>
        /// Same pattern as PK_KonZertSammelAuftrag: direct cast of row 0, Guid.Empty only when
        /// there is no row.
        /// </summary>
        public Guid FK_KonZertSaison
        {
            get
            {

                DataTable dt = DtKonZertSammelauftragInfoPortal;
                if (dt != null && dt.Rows.Count > 0)
                    return (Guid)dt.Rows[0]["FK_KonZertSaison"];
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Returns the customer text of header row 0. The cell is converted with ToString, so a
        /// DBNull cell gives an empty string.
        /// </summary>
        public string Kunde
        {
            get
            {
                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["Kunde"].ToString();
                return string.Empty;
            }
        }



        public Guid FK_Kunde
        {
            get
            {
                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return ConvertEx.GuidFromValue(DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["FK_Kunde"]);
                return Guid.Empty;
            }
        }

        public Guid FK_Verarbeiter
        {
            get
            {

                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return ConvertEx.GuidFromValue(DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["FK_Verarbeiter"]);
                return Guid.Empty;
            }
        }


        public Guid FK_HofVerarbeiter
        {
            get
            {

                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return ConvertEx.GuidFromValue(DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["FK_HofVerarbeiter"]);
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Returns the key as a string, or LeerGuid when no header row exists. Finish and
        /// LoadGetKonCheckZuPersonZuLieferant convert it with ConvertEx.GuidFromString.
        /// </summary>
        public string PK_Person
        {
            get
            {
                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return Convert.ToString(DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["PK_Person"]);
                return LeerGuid;
            }
        }
        public string FK_WfInstanz
        {
            get
            {
                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return Convert.ToString(DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["FK_WfInstanz"]);
                return LeerGuid;
            }
        }

        /// <summary>
        /// <returns>true, wenn die Checkliste gelockt ist</returns>
        /// </summary>
        public bool KOChecklisteLocked
        {
            get
            {
                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0].FieldI<bool>("KOChecklisteLocked", false);
                return false;
            }
        }


        public Guid FK_WfSchritt
        {
            get
            {
                // Returns Guid.Empty if FK_WfSchritt is null.
                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return ConvertEx.GuidFromValue(DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["FK_WfSchritt"]);
                return Guid.Empty;
            }
        }


        /// <summary>
        /// The cache treats both null and Guid.Empty as unknown. When FindHauptverantwortlichen
        /// finds nobody it returns Guid.Empty, so the query runs again on every access until a
        /// responsible person exists. Both branches return the same cached value.
        /// </summary>
        public Guid FK_PersonHauptverantwortlich
        {
            get
            {
                if (!_fk_personhauptverantwortlich.HasValue || _fk_personhauptverantwortlich == Guid.Empty)
                {
                    _fk_personhauptverantwortlich = FindHauptverantwortlichen(this.PK_KonZertSammelAuftrag);
                    return _fk_personhauptverantwortlich.HasValue ? _fk_personhauptverantwortlich.GetValueOrDefault() : Guid.Empty;
                }
                else
                    return _fk_personhauptverantwortlich.HasValue ? _fk_personhauptverantwortlich.GetValueOrDefault() : Guid.Empty;
            }
        }



        Guid? _fk_personhauptverantwortlich = null;
        /// <summary>
        /// Set by LoadGetKonCheckZuPersonZuLieferant, or directly through the public setter.
        /// </summary>
        public Guid FK_KonCheckZuPersonZuLieferant { get; set; }

        /// <summary>
        /// Passes the person context and the user key as strings. When pkUserLogin is omitted it is
        /// Guid.Empty, sent as the all-zero Guid text.
        /// </summary>
        public DataTable GetDatenPersonInContextKonCheckZuPersonZuLieferant(Guid personContext, Guid pkUserLogin = default(Guid))
        {
            return
                getDataAccessObject("PersonInContextKonCheckZuPersonZuLieferant").GetDaten(new string[] { personContext.ToString(), pkUserLogin.ToString() });

        }
        /// <summary>
        /// Resolves the link only while it is still Guid.Empty and a responsible person is known;
        /// otherwise it returns the current value unchanged. Example: responsible person P appears
        /// among the context rows, so the key of the first matching row is stored. If P is absent
        /// the value stays Guid.Empty, and the next call queries again.
        /// </summary>
        public Guid LoadGetKonCheckZuPersonZuLieferant()
        {
            if (this.FK_KonCheckZuPersonZuLieferant == Guid.Empty && this.FK_PersonHauptverantwortlich != Guid.Empty)
            {
                // Uses the conformation parent user's key when it has a value. Otherwise it
                // converts the logged-in user's PK_User string to a Guid, which throws
                // FormatException if that string is not a Guid.
                Guid pkUserScope = BusinessLayerBase.BusinessBaseObject.Ticket.User.UserConformationParent.PkUser ?? new Guid(((IBusinessLayerBase.Authentication.IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).PK_User);
                DataTable dtPersonContext = GetDatenPersonInContextKonCheckZuPersonZuLieferant(ConvertEx.GuidFromString(this.PK_Person), pkUserScope);
                // The Guid is written into the filter as a quoted literal through its ToString
                // form. Only the first matching row is used.
                DataRow[] drs = dtPersonContext.Select("PK_Person = '" + this.FK_PersonHauptverantwortlich + "'");
                if (drs.Length > 0)
                {
                    FK_KonCheckZuPersonZuLieferant = (Guid)drs[0]["PK_KonCheckZuPersonZuLieferant"];
                }
                else
                {
                    FK_KonCheckZuPersonZuLieferant = Guid.Empty;
                }
            }
            return FK_KonCheckZuPersonZuLieferant;
        }



        /// <summary>
        /// Convert.ToBoolean throws InvalidCastException on DBNull, so the header row needs a value
        /// in IsOffline whenever it exists.
        /// </summary>
        public bool isOffline
        {
            get
            {
                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) && DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return Convert.ToBoolean(DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["IsOffline"]);
                return false;
            }
        }

        /// <summary>
        /// Same rule as isOffline for the IsBackofficeWF column. fix_cmbKontrollModus reads this
        /// flag to decide whether Backoffice may be chosen in certification mode.
        /// </summary>
        public bool IsBackofficeWF
        {
            get
            {
                if (DsDaten.Tables.Contains(_KonZertSammelauftragInfoPortal) &&
                    DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows.Count > 0)
                    return
                   Convert.ToBoolean(DsDaten.Tables[_KonZertSammelauftragInfoPortal].Rows[0]["IsBackofficeWF"]);
                return
                    false;

            }
        }

        /// <summary>
        /// Sammluing von KOAbgeschlossen des aktuellen Kontrollauftrags.
        /// </summary>
        public bool _KoFinished = false;

        /// <summary>
        /// Per-form flags by name. Reading an unknown key gives false instead of throwing, and
        /// setting a key adds it or overwrites it.
        /// </summary>
        public bool this[string key]
        {
            get
            {
                return protectedForms.ContainsKey(key) && protectedForms[key];
            }
            set
            {
                protectedForms[key] = value;
            }
        }

        /// <summary>
        /// Sorted by key; copyMembers replaces it with a copy, so two instances never share the
        /// same list.
        /// </summary>
        SortedList<string, bool> protectedForms = new SortedList<string, bool>();

        /// <summary>
        /// Remembers the instance passed to clone; cloneBackAgain writes back into it.
        /// </summary>
        private Kontrolle klon = null;
        /// <summary>
        /// Klont das aktuelle Business. Bei Fehlern, kann mittels
        /// cloneBackAgain wiederhergestellt werden.
        /// </summary>
        /// <param name="clone"></param>
        /// <returns></returns>
        public Kontrolle clone(Kontrolle clone)
        {
            // Copies from the argument into this instance: first the members, then the Kontrolle
            // and header tables. This instance's two tables are cleared before the merge. It
            // returns this, not the argument.
            copyMembers(clone, this);
            CopyDataSet(
                clone.DsDaten, this.DsDaten, true,
                new String[] 
                {
                    _Kontrolle, 
                    _KonZertSammelauftragInfoPortal,
                }
            );

            klon = clone;
            return this;
        }
        /// <summary>
        /// Does nothing unless clone ran before. Copies the members of this instance into the
        /// remembered one and merges this instance's two tables into it without clearing.
        /// DataSet.Merge updates rows whose primary key matches and appends the others.
        /// </summary>
        public void cloneBackAgain()
        {
            if (klon != null)
            {
                copyMembers(this, klon);
                CopyDataSet(
                    this.DsDaten, klon.DsDaten, false,
                    new String[] 
                    {
                        _Kontrolle, 
                        _KonZertSammelauftragInfoPortal,
                    }
                );
            }
        }
        /// <summary>
        /// Copies the sorted list so later changes on one side do not reach the other. The language
        /// field of dest receives src.Sprache, and objTag is shared by reference.
        /// </summary>
        private static void copyMembers(Kontrolle src, Kontrolle dest)
        {
            dest.protectedForms
                = new SortedList<string, bool>(src.protectedForms);

            dest.kontrollModusOriginal = src.kontrollModusOriginal;
            dest.kontrollRechtOriginal = src.kontrollRechtOriginal;
            dest._Sprache = src.Sprache;
            dest.objTag = src.objTag;
        }

        /// <summary>
        /// Kopiert den Zielinhalt der Tabelle aus Datenset src in die gleichnnamige
        /// Tabelle von Datenset dest.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dest"></param>
        /// <param name="tableNames"></param>
        public static void CopyDataSet(DataSet src, DataSet dest, bool doClear, params string[] tableNames)
        {
            // Without table names the whole src DataSet is merged into dest, after clearing all of
            // dest when doClear is set. With names, each listed table is handled alone: it is
            // cleared in dest if present and doClear is set, then merged from src if src has it.
            // Example: names {A, B}, src holds only A, and doClear is true; dest.A is refilled and
            // dest.B ends up empty.
            if (tableNames == null || tableNames.Length == 0)
            {
                if (doClear)
                    dest.Clear();

                dest.Merge(src);
            }
            else
            {
                foreach (string conTable in tableNames)
                {
                    if (doClear && dest.Tables.Contains(conTable))
                        dest.Tables[conTable].Clear();

                    if (src.Tables.Contains(conTable))
                        dest.Merge(src.Tables[conTable]);
                }
            }
        }




        /// <summary>
        /// Keeps the entries whose PK_KonZertSammelAuftrag appears in the key list, casting each
        /// kept entry to T, and disposes the DsDaten of every dropped entry. Example: keys {k1} and
        /// entries [a with k1, b with k2] give [a], and b's DataSet is disposed. A kept entry that
        /// is not a T throws InvalidCastException.
        /// </summary>
        public static T[] keepMatching<T>(Guid[] pk_KonZertSammelauftraege, IKontrolleSammelkontrolle[] arr)
        {
            List<T> res = new List<T>();
            for (int i = 0; i < arr.Length; i++)
            {
                bool contained = false;
                // Linear search over the keys for each entry; it stops at the first match.
                for (int j = 0; j < pk_KonZertSammelauftraege.Length; j++)
                {
                    Guid pk = pk_KonZertSammelauftraege[j];
                    if (pk == arr[i].PK_KonZertSammelAuftrag)
                    {
                        contained = true;
                        break;
                    }
                }

                if (contained)
                    res.Add((T)arr[i]);
                else
                    arr[i].DsDaten.Dispose();
            }
            return res.ToArray();

        }

        /// <summary>
        /// Loads the Kontrolle table with the given parameters. _KoFinished is taken from
        /// KOAbgeschlossen only when exactly one row came back, so zero or several rows leave the
        /// previous value in place. A DBNull in that column throws InvalidCastException.
        /// </summary>
        public void GetDaten(string[] param)
        {
            addDsTable(_Kontrolle, param);
            if (DsDaten.Tables[_Kontrolle].Rows.Count == 1)
            {
                _KoFinished = Convert.ToBoolean(DsDaten.Tables[_Kontrolle].Rows[0]["KOAbgeschlossen"]);
            }
        }

        /// <summary>
        /// Saves every pending change of the Kontrolle table inside one transaction. On failure it
        /// rolls back and rethrows with the original stack trace.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject(_Kontrolle, true);
                this.BeginnTran();
                dao.Update(DsDaten.Tables[_Kontrolle]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Records mode and right as the original values, then limits the hilKontrollModus view to
        /// the modes selectable in that situation. Example: Zertifizierung with IsBackofficeWF
        /// offers Zertifizierung, Kontrolle and Backoffice; without that flag it offers only the
        /// first two. Unlisted modes return null and leave the current filter as it was.
        /// </summary>
        public DataView fix_cmbKontrollModus(KontrollModusEnum kontrollModus, KontrollRechteEnum kontrollRecht)
        {
            this.kontrollModusOriginal = kontrollModus;
            this.kontrollRechtOriginal = kontrollRecht;
            switch (kontrollModus)
            {
                case KontrollModusEnum.Kontrolle:
                case KontrollModusEnum.NachDienstleistung:
                    // NachDienstleistung offers only Kontrolle, not its own mode.
                    return removeAllButTheseKontrollModi(((int)KontrollModusEnum.Kontrolle).ToString());

                case KontrollModusEnum.Zertifizierung:
                    if (this.IsBackofficeWF)
                    {
                        return removeAllButTheseKontrollModi(
                            ((int)kontrollModus).ToString(), 
                            ((int)KontrollModusEnum.Kontrolle).ToString(),
                            ((int)KontrollModusEnum.Backoffice).ToString());
                    }
                    return removeAllButTheseKontrollModi(((int)kontrollModus).ToString(), ((int)KontrollModusEnum.Kontrolle).ToString());
                // Backoffice itself offers Kontrolle and Backoffice.
                case KontrollModusEnum.Backoffice:
                    return removeAllButTheseKontrollModi(
                                                ((int)KontrollModusEnum.Kontrolle).ToString(), 
                                                ((int)KontrollModusEnum.Backoffice).ToString());

                case KontrollModusEnum.GesuchSachbearbeiter:
                    return removeAllButTheseKontrollModi(((int)kontrollModus).ToString());
                case KontrollModusEnum.GesuchAbteilungsleiter:
                    return removeAllButTheseKontrollModi(((int)kontrollModus).ToString(),
                                        ((int)KontrollModusEnum.GesuchSachbearbeiter).ToString());
                case KontrollModusEnum.Selbstauskunft:
                    return removeAllButTheseKontrollModi(((int)kontrollModus).ToString());
                case KontrollModusEnum.Review:
                    return removeAllButTheseKontrollModi(((int)kontrollModus).ToString(),
                        ((int)KontrollModusEnum.Selbstauskunft).ToString());
                default:
                    return null;
            }
        }



        /// <summary>
        /// Filters the default view of the lookup table by the given codes and returns that view.
        /// Every control bound to the default view sees the same filter, and each call replaces the
        /// one before. The arguments are enum values as integer strings; two codes x and y give the
        /// filter "Code in ('x','y')". If the table is missing, Tables[...] is null and DefaultView
        /// throws NullReferenceException.
        /// </summary>
        private DataView removeAllButTheseKontrollModi(params string[] args)
        {
            DataView _dv = DsMetaDaten.Tables["hilKontrollModus"].DefaultView;
            _dv.RowFilter = string.Format("Code in ('{0}')", string.Join("','", args));
            return _dv;
        }



        /// <summary>
        /// Loads the header table first and then the single orders. Most properties and
        /// CreateKontrolle read header row 0, so this call must come before them.
        /// </summary>
        public void GetKontrolleSammelauftrag(Guid pK_KonZertAuftragSammelAuftrag)
        {
            addDsTable(
                getDataAccessObject(_KonZertSammelauftragInfoPortal).
                    GetDaten(new string[] { pK_KonZertAuftragSammelAuftrag.ToString() }));
            addDsTable(getDtKontrollAuftrag(pK_KonZertAuftragSammelAuftrag));

        }

        /// <summary>
        /// Passes language and user to the access object and returns the single orders of the
        /// collective order, without adding them to DsDaten.
        /// </summary>
        public DataTable getDtKontrollAuftrag(Guid pK_KonZertAuftragSammelAuftrag)
        {
            IDataAccessObject dao = getDataAccessObject("KonZertAuftrag");
            dao.Sprache = Sprache;
            dao.User = this.User;
            DataTable dt = dao.GetDaten(new string[] { pK_KonZertAuftragSammelAuftrag.ToString() });
            return dt;
        }

        /// <summary>
        /// Reads the InspectionNumber column through FieldWithCheck, with row 0 and null as the
        /// last argument.
        /// </summary>
        public string GetInspectionNumber(Guid pkKonZertSammelauftrag)
        {
            IDataAccessObject dao = getDataAccessObject("KonZertSammelauftragInspectionNumber");
            DataTable dt = dao.GetDaten(new string[] { pkKonZertSammelauftrag.ToString() });
            return dt.FieldWithCheck<string>("InspectionNumber", 0, null);

        }


        /// <summary>
        /// Builds one row holding the workflow instance, the order, the current user's certifier
        /// (or DBNull), the user and the action category. LoadDataRow with false leaves the row in
        /// the Added state, so the update command sees it as a new row. An empty or null category
        /// becomes 0. Malformed Guid or number strings throw FormatException before anything is
        /// sent.
        /// </summary>
        public void verantwortungUebernehmen(string fk_WfInstanz, string pk_KonZertSammelauftrag, string FK_AktionskategorieNeu)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FK_WfInstanz", typeof(Guid));
            dt.Columns.Add("FK_KonZertSammelauftrag", typeof(Guid));
            dt.Columns.Add("FK_Zertifizierer", typeof(Guid));
            dt.Columns.Add("FK_ZertifiziererUser", typeof(Guid));
            dt.Columns.Add("FK_Aktionskategorie", typeof(int));

            if (FK_AktionskategorieNeu == "" || FK_AktionskategorieNeu == null) FK_AktionskategorieNeu = "0";

            dt.LoadDataRow(
                new object[] {
                    new Guid(fk_WfInstanz),
                    new Guid(pk_KonZertSammelauftrag),
                    GetZertifiziererByUser(this.User),
                    new Guid(this.User),
                    int.Parse(FK_AktionskategorieNeu)
                },
                false);
            // The update runs inside a transaction, which is rolled back before the exception is
            // passed on.
            IDataAccessObject dao = getDataAccessObject("VerantwUebernehmen", true);
            try
            {
                this.BeginnTran();
                dao.Update(dt);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }

        }


        /// <summary>
        /// Calls the stored procedure with ForceRefresh set and the current user's person key. The
        /// timeout is 300 seconds.
        /// </summary>
        public void RefreshKontrollAuftragFileLinks(Guid PK_KonzertSammelauftrag)
        {
            ExecuteProcedurNonQuery("eCert_KontrollAuftragFileLink@Upd",
                   new ProzedurParameter[] {
                            new ProzedurParameter("@FK_KonzertsammelAuftrag", PK_KonzertSammelauftrag),
                            new ProzedurParameter("@ForceRefresh", true),
                            new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person),
                            }, 300); // timeout 5Min
        }

        /// <summary>
        /// Same one-row pattern as verantwortungUebernehmen, without certifier columns. The update
        /// is sent without an explicit transaction.
        /// </summary>
        public void ZertAuftragInsInfoPortalStellen(string fk_WfInstanz, string pk_KonZertSammelauftrag, string FK_Aktionskategorie)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FK_WfInstanz", typeof(Guid));
            dt.Columns.Add("FK_KonZertSammelauftrag", typeof(Guid));
            dt.Columns.Add("FK_Aktionskategorie", typeof(int));

            if (FK_Aktionskategorie == "" || FK_Aktionskategorie == null) FK_Aktionskategorie = "0";

            dt.LoadDataRow(
                new object[] {
                    new Guid(fk_WfInstanz),
                    new Guid(pk_KonZertSammelauftrag),
                    int.Parse(FK_Aktionskategorie)
                },
                false);

            IDataAccessObject dao = getDataAccessObject("ZertAuftragInsInfoPortalStellen");
            dao.Update(dt);
        }

        /// <summary>
        /// Same row layout and parsing rules as ZertAuftragInsInfoPortalStellen; only the access
        /// object differs.
        /// </summary>
        public void ZertAuftragInPoolStellen(string fk_WfInstanz, string pk_KonZertSammelauftrag, string FK_Aktionskategorie)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FK_WfInstanz", typeof(Guid));
            dt.Columns.Add("FK_KonZertSammelauftrag", typeof(Guid));
            dt.Columns.Add("FK_Aktionskategorie", typeof(int));

            if (FK_Aktionskategorie == "" || FK_Aktionskategorie == null) FK_Aktionskategorie = "0";

            dt.LoadDataRow(
                new object[] {
                    new Guid(fk_WfInstanz),
                    new Guid(pk_KonZertSammelauftrag),
                    int.Parse(FK_Aktionskategorie)
                },
                false);

            IDataAccessObject dao = getDataAccessObject("ZertAuftragInPoolStellen");
            dao.Update(dt);
        }

        /// <summary>
        /// Calls Finish with kontrolleFinished false and zertifizierungFinished true. As a result
        /// _KoFinished is set to false and the cluster update is skipped.
        /// </summary>
        public void FinishZertifizierung(string pk_konzertSammelauftrag, string FK_WFInstanz,
            string FK_WFSchritt, string FK_PersonSubjekt, string FK_WorkflowStatus, string FK_AktionsKat, bool setWF)
        {
            Finish(pk_konzertSammelauftrag, false, true,
                FK_WFInstanz, FK_WFSchritt, FK_PersonSubjekt, FK_WorkflowStatus, FK_AktionsKat, setWF);
        }

        /// <summary>
        /// Returns object so that DBNull can be written into a Guid column. It takes the first of
        /// the user's organ rows with Art 'ZE' and looks up its certifier. If there is no such
        /// organ or no certifier row, it returns DBNull.
        /// </summary>
        object GetZertifiziererByUser(string FK_User)
        {

            IDataAccessObject daoOrgan = getDataAccessObject("Organ");
            IDataAccessObject daoZert = getDataAccessObject("Zertifizierer");
            DataTable dtOrgan = daoOrgan.GetDaten(new string[] { FK_User });
            DataRow[] drs = dtOrgan.Select("Art = 'ZE'");
            if (drs.Length > 0)
            {
                DataTable dt = daoZert.GetDaten(new string[] { drs[0]["PK_Organ"].ToString() });
                if (dt.Rows.Count > 0)
                    return (Guid)dt.Rows[0]["PK_Zertifizierer"];
            }
            return DBNull.Value;

        }



        /// <summary>
        /// Queries with LeerGuid first and the order key as given second, and returns the table
        /// without adding it to DsDaten.
        /// </summary>
        public DataTable GetKontrolle(string pk_konzertSammelauftragAuftrag)
        {
            IDataAccessObject daoKontrolle = getDataAccessObject(_Kontrolle);
            daoKontrolle.Sprache = Sprache;
            daoKontrolle.User = this.User;
            DataTable dt =
                daoKontrolle.GetDaten(
                new string[] {
                    LeerGuid,
                    pk_konzertSammelauftragAuftrag});

            return dt;
        }


        /// <summary>
        /// Builds one row for the finish command. Each null key string becomes DBNull, while an
        /// empty or malformed string throws FormatException from new Guid.
        /// </summary>
        void Finish(string pk_konzertSammelauftrag, bool kontrolleFinished, bool zertifizierungFinished, 
            string FK_WFInstanz, string FK_WFSchritt, string FK_PersonSubjekt, string FK_WorkflowStatus, string FK_AktionsKat, bool setWF)
        {
            DataTable dt = new DataTable("KonZertSammelauftragFinish");
            dt.Columns.Add("PK_KonZertSammelauftrag", typeof(Guid));
            dt.Columns.Add("FK_WFInstanz", typeof(Guid));
            dt.Columns.Add("FK_WFSchritt", typeof(Guid));
            dt.Columns.Add("FK_PersonSubjekt", typeof(Guid));
            dt.Columns.Add("FK_WorkflowStatus", typeof(Guid));
            dt.Columns.Add("FK_AktionsKat", typeof(int));
            dt.Columns.Add("KontrolleFinished", typeof(bool));
            dt.Columns.Add("ZertifizierungFinished", typeof(bool));
            dt.Columns.Add("SetWF", typeof(bool));

            DataRow dr = dt.NewRow();
            dr["PK_KonZertSammelauftrag"] = new Guid(pk_konzertSammelauftrag);
            if (FK_WFInstanz == null) dr["FK_WFInstanz"] = DBNull.Value;
            else dr["FK_WFInstanz"] = new Guid(FK_WFInstanz);

            if (FK_WFSchritt == null) dr["FK_WFSchritt"] = DBNull.Value;
            else dr["FK_WFSchritt"] = new Guid(FK_WFSchritt);

            if (FK_PersonSubjekt == null) dr["FK_PersonSubjekt"] = DBNull.Value;
            else dr["FK_PersonSubjekt"] = new Guid(FK_PersonSubjekt);

            if (FK_WorkflowStatus == null) dr["FK_WorkflowStatus"] = DBNull.Value;
            else dr["FK_WorkflowStatus"] = new Guid(FK_WorkflowStatus);

            // The category arrives as a string in an int column. DataRow converts numeric text
            // such as "5" and throws ArgumentException for anything else.
            if (FK_AktionsKat == null) dr["FK_AktionsKat"] = DBNull.Value;
            else dr["FK_AktionsKat"] = FK_AktionsKat;

            dr["KontrolleFinished"] = kontrolleFinished;
            dr["ZertifizierungFinished"] = zertifizierungFinished;
            dr["SetWF"] = setWF;

            dt.Rows.Add(dr);
            // Adding the row, accepting it and then calling SetModified leaves it in the Modified
            // state. The update command therefore receives it as an update, not as an insert.
            dt.AcceptChanges();

            dr.SetModified();

            IDataAccessObject dao = getDataAccessObject("KonZertSammelauftragFinish");
            dao.Update(dt);
            // Overwrites _KoFinished with the passed flag, so a certification finish resets it to
            // false.
            this._KoFinished = kontrolleFinished;
            if (kontrolleFinished)
            {
                // Uses the key of the loaded header row and PK_Person, not the
                // pk_konzertSammelauftrag argument, so the header table must already be loaded.
                FinishClusterToKZA(this.PK_KonZertSammelAuftrag, ConvertEx.GuidFromString(this.PK_Person));
            }
        }



        bool Validate(string pk_konzertSammelauftrag)
        {

            return true;
        }
        private int GetGruppeZertifizierer()
        {
            DataTable dt = GetSysGruppeByCode("06", "Zert");
            if (dt.Rows.Count > 0)
                return (int)dt.Rows[0]["PK_Gruppe"];
            else
                throw new ArgumentException("Gruppe mit Code 06 nicht gefunden!");
        }



        /// <summary>
        /// Builds a new Kontrolle row from an order row, with a comb Guid as key, and adds it to
        /// the table without saving; the caller saves it through Update. An empty kontrollor string
        /// becomes Guid.Empty, null becomes DBNull, and any other string must parse as a Guid.
        /// Date, status, timestamp and guideline start as DBNull, and the mode is stored as its
        /// integer value.
        /// </summary>
        public DataRow InsKontrolle(DataRow drKontrollAuftrag, DataTable dtKontrolle, string fK_Kontrollor, KontrollModusEnum kontrollModus)
        {
            DataRow drKontrolle = dtKontrolle.NewRow();
            if (fK_Kontrollor == "") { Guid g = System.Guid.Empty; fK_Kontrollor = g.ToString(); }
            drKontrolle["PK_Kontrolle"] = GuidEx.NewCombGuid();
            drKontrolle[_Kontrolle] = "";
            drKontrolle["FK_KonZertDienstleistung"] = drKontrollAuftrag["FK_KonZertDienstleistung"];
            drKontrolle["FK_KontrollAuftrag"] = drKontrollAuftrag["PK_KonZertAuftrag"];

            drKontrolle["FK_KontrollSammelAuftrag"] = drKontrollAuftrag["FK_KonZertSammelAuftrag"];
            drKontrolle["FK_KonZertDienstleistung"] = drKontrollAuftrag["FK_KonZertDienstleistung"];
            drKontrolle["Bezeichnung"] = drKontrollAuftrag["Bezeichnung"];
            drKontrolle["KontrollArt"] = drKontrollAuftrag["KontrollArt"];


            if (fK_Kontrollor != null)
                drKontrolle["FK_Kontrollor"] = new Guid(fK_Kontrollor);
            else
                drKontrolle["FK_Kontrollor"] = DBNull.Value;


            drKontrolle["FK_Leitfaden"] = DBNull.Value;
            drKontrolle["FK_KontrollArt"] = drKontrollAuftrag["FK_KonZertArt"];
            drKontrolle["KontrollDatum"] = DBNull.Value;
            drKontrolle["FK_Status"] = DBNull.Value;
            drKontrolle["TimeStamp"] = DBNull.Value;
            // this.User is turned into a string and parsed, so it must hold Guid text.
            drKontrolle["FK_User"] = new Guid(this.User.ToString());
            drKontrolle["Del"] = 0;
            drKontrolle["FK_KontrollModus"] = (int)kontrollModus;



            dtKontrolle.Rows.Add(drKontrolle);
            return drKontrolle;
        }


        /// <summary>
        /// Sucht nach dem Hauptverantwortlichen 
        /// </summary>
        public Guid FindHauptverantwortlichen(Guid pk_konZertSammelAuftrag)
        {
            // Loads the responsible person through a lib created by the builder. Only exactly one
            // row with a non-null value yields a key; no row, several rows or a null value give
            // Guid.Empty.
            Guid pk_person_hauptverantwortlich = Guid.Empty;
            eCLibBuilder.BasicBuilder fabric = new eCLibBuilder.BasicBuilder();

            IDataLib k2 = fabric.Create("HauptverantwortlicherZuKonZertSammelauftrag");
            // PK_KONZERTSAMMELAUFTRAG
            k2.GetDaten(new string[] { pk_konZertSammelAuftrag.ToString() });

            if (k2.DsDaten.Tables["HauptverantwortlicherZuKonZertSammelauftrag"].Rows.Count == 1)
            {
                if (k2.DsDaten.Tables["HauptverantwortlicherZuKonZertSammelauftrag"].Rows[0]["FK_Hauptverantwortlicher"] != DBNull.Value)
                {
                    pk_person_hauptverantwortlich = (Guid)k2.DsDaten.Tables["HauptverantwortlicherZuKonZertSammelauftrag"].Rows[0]["FK_Hauptverantwortlicher"];
                }
            }

            return pk_person_hauptverantwortlich;


        }




        public void CreateKontrolle(
            Guid pk_konZertSammelAuftrag,
            KontrollModusEnum kontrollModus)
        {
            // Set before loading, because the calculation switch further down reads this field.
            kontrollModusOriginal = kontrollModus;
            GetKontrolleSammelauftrag(pk_konZertSammelAuftrag);
            // The first parameter is null, followed by the order key and the mode as an integer
            // string.
            GetDaten(new string[] { null, pk_konZertSammelAuftrag.ToString(), ((int)kontrollModus).ToString() });

            // If loading produced no Kontrolle table, a load with LeerGuid creates it so rows can
            // be inserted.
            if (!DsDaten.Tables.Contains(_Kontrolle))
                GetDaten(new string[] { LeerGuid });

            DataTable dtKonZertAuftrag = DtKonZertAuftrag;
            // Header row 0 must exist. An unknown order throws IndexOutOfRangeException here, and
            // a missing header table throws NullReferenceException.
            var _dr = DtKonZertSammelauftragInfoPortal.Rows[0];
            string fK_Kontrollor = _dr["FK_Kontrollor"].ToString();
            IsSelbstauskunft = Convert.ToBoolean(_dr["SelbstAuskunft"]);
            FK_Reviewer = ConvertEx.GuidFromValue(_dr["FK_Reviewer"]);
            Guid pkKontrollTemplate = ConvertEx.GuidFromValue(_dr["FK_WorkflowUebergangTemplate"]);
            // Loads the workflow transition template table for the key given in the header row.
            addDsTable("WorkflowUebergangTemplateZuKonZertWorkflow", pkKontrollTemplate.ToString());

            bool createMaster = false;

            DataTable dtKontrolle = DtKontrolle;
            bool kontrolleErzeugt = false;

            DataRow drKontrollAuftrag;
            // Each single order without a Kontrolle row gets one, saved right away. Example: three
            // orders, one already covered, give two inserts and two Update calls.
            foreach (DataRow dr in dtKonZertAuftrag.Rows)
            {
                string fk_KonzertAuftrag = dr["PK_KonZertAuftrag"].ToString();
                if (dtKontrolle.Select(string.Format("FK_KontrollAuftrag='{0}'", fk_KonzertAuftrag)).Length == 0)
                {
                    InsKontrolle(dr, dtKontrolle, fK_Kontrollor, kontrollModus);
                    Update();
                    kontrolleErzeugt = true;
                    // Checks the table for a row of this order flagged IsChildCL. One such row is
                    // enough to request the master checklist.
                    if (dtKontrolle.Select(string.Format("FK_KontrollAuftrag='{0}' and IsChildCL =true", fk_KonzertAuftrag)).Length > 0)
                        createMaster = true;
                }
            }

            // The master checklist is created once after the loop, however many child rows were
            // found.
            if (createMaster)
                CreateKontrolleMasterCL();


            drKontrollAuftrag = DtKonZertSammelauftragInfoPortal.Rows[0];

            bool doUpdKontBer = false;
            bool doUpdZertBer = false;

            // The original mode decides which calculation flag applies. The first group of cases
            // uses KontBerechnet, the second uses ZertBerechnet, and any other mode uses neither.
            switch (kontrollModusOriginal)
            {
                // Checkliste befindet sich im Situation "Softgespeichert"
                case KontrollModusEnum.Kontrolle:
                // in dieser Konstellation ist die KO der letzte Schritt!
                case KontrollModusEnum.Selbstauskunft:
                case KontrollModusEnum.GesuchSachbearbeiter:
                case KontrollModusEnum.NachDienstleistung:
                    doUpdKontBer = true;
                    break;
                // Checkliste befindet sich im Situation "WeitereKontrolleErforderlich" oder  "Zertifizierung"
                case KontrollModusEnum.Zertifizierung:
                case KontrollModusEnum.Review:
                case KontrollModusEnum.GesuchAbteilungsleiter:
                    doUpdZertBer = true;
                    break;
            }
            // Newly created rows always trigger the calculation. Otherwise it runs only when the
            // right is exactly Schreiben, the relevant flag is still false and the workflow step
            // equals the fixed step id paired with that flag. Example: Zertifizierung,
            // ZertBerechnet false and FK_WfSchritt equal to the second id lead to a calculation.
            // DBNull in these cells makes the casts throw.
            if (kontrolleErzeugt)
            {
                // #4238: #3: die Berechnungsarten müssen IMMER angepasst werden (Mandant 6)
                new KonZertCheckliste(
                    pk_konZertSammelAuftrag,
                    kontrollModus,
                    Guid.Empty,
                    false).UpdateBerechnungsArten();

            }
            else if (this.kontrollRechtOriginal == KontrollRechteEnum.Schreiben &&
                     ((!(bool)drKontrollAuftrag["KontBerechnet"] && doUpdKontBer &&
                       (Guid)drKontrollAuftrag["FK_WfSchritt"] == new Guid("1D81EC7A-4B2E-46DB-8673-9CD55E38B439")) ||
                      (!(bool)drKontrollAuftrag["ZertBerechnet"] && doUpdZertBer &&
                       (Guid)drKontrollAuftrag["FK_WfSchritt"] == new Guid("B6B0721D-825F-4D25-9DC0-DEBCBAC730B5"))))
            {


                // Berechnung wurde bisher für diese Checkliste noch nicht durchgeführt
                new KonZertCheckliste(
                        pk_konZertSammelAuftrag,
                        kontrollModus, 
                        Guid.Empty,
                        false).UpdateBerechnungsArten();
                // Both flags are overwritten: the one for the current mode becomes true and the
                // other false. The header table is then saved through the calculation access
                // object.
                drKontrollAuftrag["KontBerechnet"] = doUpdKontBer;
                drKontrollAuftrag["ZertBerechnet"] = doUpdZertBer;
                getDataAccessObject("KonZertSammelAuftragBerechnung").Update(DtKonZertSammelauftragInfoPortal);
            }

            // Custom Fields werden via proc eingefügt! p_Person_MissingCustomFields_JsonInsert
            if (
                kontrollModus == KontrollModusEnum.Kontrolle
                ||
                kontrollModus == KontrollModusEnum.Selbstauskunft
            )
                PersonCustomFieldGroups.CheckSammelauftragAndSaveCustomFields(pk_konZertSammelAuftrag);





        }

        /// <summary>
        /// Runs the cluster stored procedure with a 300-second timeout, passing the current user.
        /// On failure it calls RollBackTran and rethrows.
        /// </summary>
        void FinishClusterToKZA(Guid pk_konZertSammelAuftrag, Guid pk_Person)
        {
            try
            {
                ExecuteProcedurNonQuery("eCert_KontrollAuftragFinishClusterZuPersonKZA@Upd",
                    new ProzedurParameter[] {
                            new ProzedurParameter("@FK_KonZertSammelAuftrag", pk_konZertSammelAuftrag),
                            new ProzedurParameter("@FK_Person", pk_Person),  
                            new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person),  // Benutzer autoupd_fields
                            }, 300); // timeout 5Min
            }
            catch
            {
                this.RollBackTran();
                throw;
            }


        }

        /// <summary>
        /// SetAdded only works on an Unchanged row and otherwise throws InvalidOperationException.
        /// It marks row 0 as new so that the master checklist command receives it, and that command
        /// runs in a transaction that is rolled back on failure.
        /// </summary>
        void CreateKontrolleMasterCL()
        {
            DsDaten.Tables[_Kontrolle].Rows[0].SetAdded();
            try
            {
                IDataAccessObject dao = getDataAccessObject("CreateKontrolleMasterCL", true);
                this.BeginnTran();
                dao.Update(DsDaten.Tables[_Kontrolle]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Loads the header and the orders for the given key. It then appends a header row with
        /// that key, Kunde "---" and PK_Person LeerGuid, so properties such as Kunde and
        /// PK_KonZertSammelAuftrag read it. The appended row is row 0 only when the load returned
        /// no rows.
        /// </summary>
        public void CreateSammelKontrolle(Guid dummyGUID)
        {
            GetKontrolleSammelauftrag(dummyGUID);

            if (!DsDaten.Tables.Contains(_Kontrolle))
                GetDaten(new string[] { LeerGuid });

            DataTable dtKonZertSammelauftrag = DsDaten.Tables[_KonZertSammelauftragInfoPortal];
            DataRow drKonZertSammelauftrag = dtKonZertSammelauftrag.NewRow();
            drKonZertSammelauftrag["PK_KonZertSammelAuftrag"] = dummyGUID;
            drKonZertSammelauftrag["Kunde"] = "---";
            drKonZertSammelauftrag["PK_Person"] = LeerGuid;
            dtKonZertSammelauftrag.Rows.Add(drKonZertSammelauftrag);
        }

        /// <summary>
        /// Books the articles returned for the order and returns how many bookings succeeded.
        /// </summary>
        public int VerrKonzertAuftrag(Guid FK_Konzertsammelauftrag, string art, string fk_konzertsaison, int fk_Mandant)
        {
            KonZertWfVerr wf_verr = new KonZertWfVerr();
            KontoPosition bl_kontoposition = new KontoPosition();
            //31 Zubuchung von Dienstleistungen der Teilnehmer aus Boni-Früh
            wf_verr.GetDaten(new string[] { FK_Konzertsammelauftrag.ToString(), art, fk_konzertsaison, fk_Mandant.ToString() });
            int anzEinschreibungen = 0;
            // Holds the dependent items of successful bookings, not the booked articles. A later
            // row whose article matches one of them is skipped. Example: row A with dependent B,
            // then row B; A is booked, B goes into the list, row B is skipped, and the result is
            // 1.
            List<Guid> ArtikelList = new List<Guid>();

            foreach (DataRow dr in wf_verr.DsDaten.Tables[0].Rows)
            {
                if (!ArtikelList.Contains((Guid)dr["FK_Artikel"]))
                {
                    try
                    {
                        string Bemerkung;
                        // Art "1" passes true, false to ZubuchenDirekt; any other art passes
                        // false, true.
                        if (art == "1")
                            Bemerkung = bl_kontoposition.ZubuchenDirekt((Guid)dr["FK_Person"], (Guid)dr["FK_Artikel"], FK_Konzertsammelauftrag, true, false, fk_Mandant);
                        else
                            Bemerkung = bl_kontoposition.ZubuchenDirekt((Guid)dr["FK_Person"], (Guid)dr["FK_Artikel"], FK_Konzertsammelauftrag, false, true, fk_Mandant);

                        // A booking counts as successful when the returned text differs from the
                        // all-zero Guid text.
                        if (Bemerkung != Guid.Empty.ToString())
                        {
                            anzEinschreibungen = anzEinschreibungen + 1;
                            ArtikelList.Add((Guid)dr["FK_DependantItem"]);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing row is written to debug output and skipped, leaving the count
                        // and the list unchanged.
                        Debug.WriteLine(ex.ToString());
                    }
                }
            }
            return anzEinschreibungen;
        }

        public int CompareTo(Kontrolle other)
        {
            // Orders by the name of the inspected person, using culture-sensitive string
            // comparison. A null other throws NullReferenceException.
            return this.KontrolliertePerson.CompareTo(other.KontrolliertePerson);
        }
        /// <summary>
        /// Compares isOffline with DatenOffline for each order; any mismatch makes the result
        /// false. An array takes precedence and stops at the first mismatch. Without an array, the
        /// single object is checked only when its key is not empty. An order without rows counts as
        /// fine, and Field&lt;bool&gt; throws on DBNull.
        /// </summary>
        public bool CheckOnlineStatus(out string msg, Kontrolle objKontrolle, Kontrolle[] objKontrolleArr)
        {
            msg = string.Empty;
            bool OnlineOk = true;

            if (objKontrolleArr != null)
            {
                for (int i = 0; i <= objKontrolleArr.Length - 1; i++)
                {
                    Guid PK_KonZertSammelAuftrag = objKontrolleArr[i].PK_KonZertSammelAuftrag;
                    using (DataTable dtTemp = getDataAccessObject("CheckKZAOnlineStatus").GetDaten(new String[] { PK_KonZertSammelAuftrag.ToString(), "0" }))
                    {
                        if (dtTemp.Rows.Count > 0)
                        {
                            // wenn offline true, aber in Daten false ==> Speicherung ist nicht erlaubt.
                            // wenn offline false, aber in Daten true ==> Speicherung ist nicht erlaubt.
                            if (
                                dtTemp.Rows[0].Field<bool>("isOffline") != dtTemp.Rows[0].Field<bool>("DatenOffline")
                                )
                            {
                                OnlineOk = false;
                                break;
                            }
                        }
                    }
                }
            }
            else if (objKontrolle.PK_KonZertSammelAuftrag != Guid.Empty)
            {
                Guid PK_KonZertSammelAuftrag = objKontrolle.PK_KonZertSammelAuftrag;
                using (DataTable dtTemp = getDataAccessObject("CheckKZAOnlineStatus").GetDaten(new String[] { PK_KonZertSammelAuftrag.ToString(), "0" }))
                {
                    if (dtTemp.Rows.Count > 0)
                    {
                        if (
                            dtTemp.Rows[0].Field<bool>("isOffline") != dtTemp.Rows[0].Field<bool>("DatenOffline")
                            )
                        {
                            OnlineOk = false;
                        }
                    }
                }

            }

          
            // The message is assigned on every path, so the return value alone tells whether
            // saving is allowed.
            msg = LocObjectStore["KontrollWorkFlow"].GetText("Resources.OnlineStatusUngleich", "Der Auscheckstatus der Kontrolle lässt kein Speichern zu!");

            return OnlineOk;
        }


        /// <summary>
        /// Public cache for GetIsCoAuditorCanEditChecklist. Null means not loaded yet; setting it
        /// back to null forces a new query.
        /// </summary>
        public bool? _isCoAuditorCanEditChecklist = null;
        #region COAuditor

        /// <summary>
        /// Checks whether the current user is listed for this order as an active co-auditor allowed
        /// to edit the checklist. The answer is cached for the life of the instance.
        /// </summary>
        public bool GetIsCoAuditorCanEditChecklist()
        {
            if (!_isCoAuditorCanEditChecklist.HasValue)
            {
                // für das Recht sind Person als auch Reviewer ausgeschlossen!
                IDataAccessObject daoCoAud = getDataAccessObject("CoAuditorZuKonZertSammelauftrag");
                DataTable dtCoAud = daoCoAud.GetDaten(new string[] { this.PK_KonZertSammelAuftrag.ToString() });
                bool isCoAuditorCanEditChecklist = dtCoAud.Select(string.Format("FK_PersonKontrollor = '{0}' and Aktiv = true and CanEditChecklist = true", Midetec.eCLib.User.PK_Person)).Length > 0;
                _isCoAuditorCanEditChecklist = isCoAuditorCanEditChecklist;
            }
            return _isCoAuditorCanEditChecklist.GetValueOrDefault();
        }
        #endregion

        public Kontrolle() { }

        /// <summary>
        /// Name of the header table that most properties read from.
        /// </summary>
        private const string _KonZertSammelauftragInfoPortal = "KonZertSammelauftragInfoPortal";

    }
}
