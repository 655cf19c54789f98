/*
 * Loads a Zertauftrag with its KDL assignments and ZertObjekt rows into DsDaten, and describes
 * ZertObjekt types through ZertObjektInfo and its per-KDL subclass. GetDatenAll loads the
 * Zertauftrag row first, which fills Keys, and then the KDL assignments, whose query needs
 * Keys.FK_ZertAuftragVersion. Calling GetZertAuftragZuKDL on its own therefore uses whatever
 * version Keys holds. Self-referencing result sets are split by createChildTable into a master
 * table and a "Child" table joined by a DataRelation; the search and ZuKDLJeZertObjekt classes use
 * the same helper. ZertObjektInfo is built from DataRows whose columns vary, and optional columns
 * fall back to defaults.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

using DocumentManagerBase;
using DataAccessLayerBase;

using Midetec.eCDal;
using eCI = ValnoVio.eCInterfaces;

using BusinessLayerBase;
#endregion Using Directives


namespace Midetec.eCLib.ZertAuftrag
{
    public class Zertauftrag : eCDataLib, eCI.IDataLib,IAktionAusfuehenDataProvider
    {
        public const string _ZertAuftrag = "ZertAuftrag";
        public const string _ZertAuftragZuKDL = "ZertAuftragZuKDL";
        public const string _ZertAuftragObjekteJeKDL = "ZertAuftragObjekteJeKDL";
        public const string _ZertAuftragZuZertAntrag = "ZertAuftragZuZertAntrag";


        #region Meta-Daten
        /// <summary>
        /// Static, so the metadata set is shared by every Zertauftrag instance.
        /// </summary>
        private static DataSet _dsMeta;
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

        public override void GetMetaDaten() {
            var dsMeta = DsMeta = new DataSet();
        }
        #endregion Meta-Daten

        #region Data Layer
        public Zertauftrag() {
            Keys = new ZertAuftragKeys();
        }

        /// <summary>
        /// Created in the constructor and filled by GetDatenZertAuftrag from the first Zertauftrag
        /// row, or reset when there is none.
        /// </summary>
        public ZertAuftragKeys Keys
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the first row's value unboxed to T, or default(T) when the table is null, has no
        /// rows or holds DBNull. The cast is an unboxing cast, so T must match the stored type
        /// exactly: reading an int column as long throws InvalidCastException.
        /// </summary>
        public static T getField<T>(DataTable dt, string colName) {
            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0][colName]!=DBNull.Value) return (T)dt.Rows[0][colName];
            return default(T);
        }

        public DataTable DtZertAuftrag
        {
            get
            {
                return DsDaten.Tables[_ZertAuftrag];
            }
        }

        public DataTable DtZertAuftragZuKDL
        {
            get
            {
                return DsDaten.Tables[_ZertAuftragZuKDL];
            }
        }

        /// <summary>
        /// Exists only after GetZertAuftragZuKDL has split the KDL rows; until then this is null.
        /// </summary>
        public DataTable DtZertAuftragZuKDLChild
        {
            get
            {
                return DsDaten.Tables[_ZertAuftragZuKDL + "Child"];
            }
        }  

        public DataTable DtZertAuftragObjekteJeKDL
        {
            get
            {
                return DsDaten.Tables[_ZertAuftragObjekteJeKDL];
            }
        }  

        public DataTable DtZertAuftragZuZertAntrag
        {
            get
            {
                return DsDaten.Tables["ZertAuftragZuZertAntrag"];
            }
        }
        #endregion Data Layer

        #region Load
        void eCI.IDataLib.GetDaten(string[] param)
        { }

        /// <summary>
        /// Lädt den gesamten Zertifizierungsauftrag. 
        /// </summary>
        /// <param name="pk_ZertAuftrag">PK des neationalen Auftrages.</param>
        public void GetDatenAll(Guid pk_ZertAuftrag) {
            // Must run first, because GetZertAuftragZuKDL reads the version from the Keys filled
            // here.
            var dt = GetDatenZertAuftrag(pk_ZertAuftrag);
            GetZertAuftragZuKDL(pk_ZertAuftrag);
            this.mergeMetadatenToDsDaten(); 

        }

        public DataTable GetDatenZertAuftrag(Guid pk_ZertAuftrag) {
            Debug.Assert(pk_ZertAuftrag != Guid.Empty);
            DataTable dt;
            dt = addDsTable(_ZertAuftrag, new string[] { pk_ZertAuftrag.ToString() });
            // Debug.Assert only acts in debug builds; in a release build a missing row simply
            // resets Keys.
            Debug.Assert(dt.Rows.Count>0);
            if (dt.Rows.Count > 0)  
                Keys.ReadRow(dt.Rows[0]);
            else
                Keys.Reset();
            // Also loads the status combo for this Auftrag into hilZertAuftragTypeZuStatus and
            // merges it into DsMeta.
            DataTable dtt = addDsTable("ZertAuftragTypeZuStatusCmb", "hilZertAuftragTypeZuStatus", true, false,new string[] { pk_ZertAuftrag.ToString() });
            DsMeta.Merge(dtt);
            return dt;
        }

        public DataTable GetZertAuftragZuKDL(Guid pk_ZertAuftrag) {
            if (DtZertAuftragZuKDLChild!=null)
                DtZertAuftragZuKDLChild.Clear(); // sonst schmiert der Filter bei der Master/Detail
            var dt = this.addDsTable(
                _ZertAuftragZuKDL
                , new string[] { pk_ZertAuftrag.ToString() ,Keys.FK_ZertAuftragVersion.ToString()});

            // After the split, dt keeps the master assignments and the Child table holds the
            // sub-assignments. They are linked from PK_ZertAuftragZuKDL to
            // FK_MasterZertAuftragZuKDL.
            var dtChild = this.addDsTable(createChildTable(dt, "FK_MasterZertAuftragZuKDL", "PK_ZertAuftragZuKDL"));
            // The relation is added only once, because a second Add with the same name would throw
            // DuplicateNameException on reload.
            if (dt.ChildRelations.Count==0)
                dt.ChildRelations.Add(new DataRelation(dt.TableName + "Rel", dt.Columns["PK_ZertAuftragZuKDL"], dtChild.Columns["FK_MasterZertAuftragZuKDL"]));
            return dt;
        }

        public DataTable GetZertAuftragZuZertAntrag(Guid pk_ZertAuftrag) {
            var dt = this.addDsTable(_ZertAuftragZuZertAntrag, new string[] { pk_ZertAuftrag.ToString() });
            return dt;
        }

        #endregion Load

        /// <summary>
        /// Erzeugt die Child-Tabelle für die Zertifizierungsaufträge.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="fk_ColName"></param>
        /// <param name="pk_colName"></param>
        /// <returns></returns>
        public static DataTable createChildTable(DataTable dt, string fk_ColName, string pk_colName) {
            // Copies dt, then deletes the detail rows (fk set to a non-empty guid) from dt and the
            // master rows (fk null or empty guid) from the copy. Example: row A has a null fk and
            // row B has fk equal to A's key; dt ends with A and the returned "Child" table with B.
            // pk_colName is not read here.
            var dtChild = dt.Copy();
            dtChild.TableName = dt.TableName + "Child";
            
            var dra = dt.Select(string.Format("{0} <> '{1}' and {0} is not null", fk_ColName, Guid.Empty.ToString()));
            for (int i = 0; i < dra.Length; i++) {
                dra[i].Delete();
            }
            // AcceptChanges removes the deleted rows for good instead of leaving them as pending
            // deletes. It also accepts every other pending change in dt, so only a freshly loaded
            // table should be split.
            dt.AcceptChanges();

            dra = dtChild.Select(string.Format("{0} = '{1}' or {0} is null", fk_ColName, Guid.Empty.ToString()));
            for (int i = 0; i < dra.Length; i++) {
                dra[i].Delete();
            }
            dtChild.AcceptChanges();

            return dtChild;
        }

        /// <summary>
        /// Loads the objects per KDL for the given Auftrag and version into DsDaten.
        /// </summary>
        private DataTable getZertObjekteJeKDL(Guid pk_ZertAuftrag, Guid pk_ZertAuftragVersion) {
            var AZO = this.addDsTable(_ZertAuftragObjekteJeKDL, new string[] { pk_ZertAuftrag.ToString(), pk_ZertAuftragVersion.ToString() });
            return AZO;
        }

        /// <summary>
        /// Uses the table already loaded if there is one, so the keys passed in are ignored then.
        /// Master lines are left out by the filter; the entries are grouped by object type, so each
        /// object type is returned once.
        /// </summary>
        public IEnumerable<ZertObjektInfo> GetZertObjeke(Guid pk_ZertAuftrag,Guid pk_ZertAuftragVersion) {
            // Loads only when the table is not yet in DsDaten.
            var dt = DtZertAuftragObjekteJeKDL;
            if (dt==null)
                dt=getZertObjekteJeKDL(pk_ZertAuftrag, pk_ZertAuftragVersion);
            // The LINQ query is deferred and runs when enumerated, so table changes made before
            // enumeration are reflected. A null FK_MasterZertAuftragZuKDL counts as empty, and
            // GroupBy keeps the first row in table order for each type.
            return dt.AsEnumerable().Where(dr=>(dr.Field<Guid?>("FK_MasterZertAuftragZuKDL") ?? Guid.Empty)!=Guid.Empty).Select<DataRow,ZertObjektInfo>((dr) => new ZertObjektInfo(dr)).GroupBy(zo => zo.FK_ZertObjektType).Select(g => g.First());
        } 

        /// <summary>
        /// Uses the same table source as GetZertObjeke but without the master filter. It returns
        /// the first row of the given type, master or detail, or null when that type has no row.
        /// </summary>
        public ZertObjektInfo GetZertObjekt(Guid pk_ZertAuftrag,Guid pk_ZertAuftragVersion,ZertObjektTypen typ) {
            var dt = DtZertAuftragObjekteJeKDL;
            if (dt == null)
                dt = getZertObjekteJeKDL(pk_ZertAuftrag, pk_ZertAuftragVersion);
            var dra = dt.Select(string.Format("FK_ZertObjektType = {0}", ((int)typ).ToString()));
            if (dra.Length != 0)
                return new ZertObjektInfo(dra[0]);
            return null;
        }

        /// <summary>
        /// Aktualisiert  den Zertifizierungsauftrag.
        /// </summary>
        public void Update() {
            // Saves only DtZertAuftrag; the KDL and object tables are not written here.
            var dao = this.getDataAccessObject(_ZertAuftrag, true);
            try {
                this.BeginnTran();
                dao.Update(DtZertAuftrag);
                this.CommitTran();
            } catch {
                this.RollBackTran();
                throw;
            }
        }

        #region IAktionAusfuehenDataProvider
        public AktionAusfuehenData getAktionAusfuehenData(MenueEintrag me) {
           // Reads the first Zertauftrag row and does not use me. It throws when no Zertauftrag
           // row is loaded.
           return new AktionAusfuehenData(DtZertAuftrag.Rows[0]);    
        }
        #endregion
        
        public string GetFormularText() {
            // Keys is assigned in the constructor, so this returns the number read by the last
            // GetDatenZertAuftrag.
            if (Keys == null)
                return string.Empty;
            return Keys.ZertAuftragNummer;
        }
    } 

    /// <summary>
    /// Comparer für <see cref="ZertObjektInfo"/>.
    /// </summary>
    public class ZertobjektInfoEqual : IEqualityComparer<ZertObjektInfo>
    {
        /// <summary>
        /// Compares by Bezeichnung, whereas ZertObjektInfo.Equals compares the type. A null
        /// Bezeichnung makes GetHashCode throw NullReferenceException.
        /// </summary>
        public bool Equals(ZertObjektInfo x, ZertObjektInfo y) {
            return x.Bezeichnung == y.Bezeichnung;
        }

        public int GetHashCode(ZertObjektInfo obj) {
            return obj.Bezeichnung.GetHashCode();
        }
    }

    /// <summary>
    /// Objekt-Info eines Zertifizierungssobjektes.
    /// </summary>
    public class ZertObjektInfo : IEquatable<ZertObjektInfo>,IComparable<ZertObjektInfo>
    {
        /// <summary>
        /// Built through the protected constructor: FormKey is NOTSET and every other property
        /// keeps its default.
        /// </summary>
        public static readonly ZertObjektInfo Empty=new ZertObjektInfo();

        #region Constructors
        protected ZertObjektInfo() {
            FormKey = FilemanagerFormKey.NOTSET;
        }

        /// <summary>
        /// Looks up the ZertObjektType row whose PK equals the enum's int value. If none is found,
        /// it fails in debug builds and returns the shared Empty instance.
        /// </summary>
        public static ZertObjektInfo Create(ZertObjektTypen typ) {
            var dtZoT = new ZertObjektType();
            var dra = dtZoT.DtZertObjektType.Select(string.Format("PK_ZertObjektType = {0}", (int)typ));
            if (dra.Length != 0) 
                return new ZertObjektInfo(dra[0]);
            Debug.Fail("ZertObjektType nicht gefunden");
            return Empty;
        }

        /// <summary>
        /// Erstellt eine ZertOBjektInfo.
        /// </summary>
        /// <param name="dr"></param>
        public ZertObjektInfo(DataRow dr) {
            // PK_ZertObjektType is preferred over FK_ZertObjektType, and Bezeichnung falls back to
            // the ZertObjektType text. Optional columns that are missing or DBNull keep their
            // defaults: category 0, FormKey NOTSET, FK_Gruppe the enum's default. A DBNull type
            // column makes Field<int> throw.
            FormKey = FilemanagerFormKey.NOTSET;
            DataColumnCollection dc = dr.Table.Columns;
            if (dc.Contains("PK_ZertObjektType"))
                FK_ZertObjektType =(ZertObjektTypen)dr.Field<int>("PK_ZertObjektType");
            else
                FK_ZertObjektType =(ZertObjektTypen)dr.Field<int>("FK_ZertObjektType");
            ZertObjektType = dr["ZertObjektType"].ToString();
            if (dc.Contains("Bezeichnung"))
                Bezeichnung = dr.Field<string>("Bezeichnung");
            else
                Bezeichnung = ZertObjektType;
            if (dc.Contains("FK_SystemFileKategorie") && dr["FK_SystemFileKategorie"]!=DBNull.Value)
                FK_SystemFileKategorien = dr.Field<int>("FK_SystemFileKategorie");
            if (dc.Contains("FK_FilemanagerForm")&& dr["FK_FilemanagerForm"]!=DBNull.Value)
                FormKey = (FilemanagerFormKey)dr.Field<int>("FK_FilemanagerForm");
            if (dc.Contains("FK_Gruppe") && dr["FK_Gruppe"] != DBNull.Value)
                FK_Gruppe = (eCDataLib.SystemGruppenEnum)Enum.ToObject(typeof(eCDataLib.SystemGruppenEnum), dr.Field<int>("FK_Gruppe"));
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets sets the name des Zertifizierungssobjektes.
        /// </summary>
        public string ZertObjektType { get; private set; }
        public string Bezeichnung { get; private set; }

        public int FK_SystemFileKategorien { get; private set; }
        public FilemanagerFormKey FormKey { get; private set; }

        public ZertObjektTypen FK_ZertObjektType { get; private set; }
        public string getFK_ZertObjektType() {
            return ((int)FK_ZertObjektType).ToString();
        }

        /// <summary>
        /// Kostenträger des Zertifizierungsobjektes.
        /// </summary>
        /// <remarks>Wird für die Berechtigung  in der Umstellung für die Bearbeitung von Dokumenten verwendet.</remarks>
        public eCDataLib.SystemGruppenEnum FK_Gruppe { get;private set; }
        #endregion Properties

        #region IEquatable<ZertObjektInfo> Members

        /// <summary>
        /// Equality uses only the type, while CompareTo orders by Bezeichnung. Two infos of the
        /// same type with different names are therefore equal but do not compare as 0.
        /// </summary>
        public bool Equals(ZertObjektInfo other) {
            return other.FK_ZertObjektType == FK_ZertObjektType;
        }

        #endregion

        #region IComparable<ZertObjektInfo> Members

        public int CompareTo(ZertObjektInfo other) {
            return Bezeichnung.CompareTo(other.Bezeichnung);
        }

        #endregion

        /// <summary>
        /// If either the category is 0 or FormKey is NOTSET, both values are replaced by the fixed
        /// pair for the type. Example: a Trainer row with a category set but FormKey NOTSET gets
        /// the Trainer pair, and its own category is discarded.
        /// </summary>
        public Tuple<int,FilemanagerFormKey> GetSysFileArt() {
            var rv = new Tuple<int, FilemanagerFormKey>(this.FK_SystemFileKategorien, this.FormKey);
            if (FK_SystemFileKategorien == 0 || FormKey== FilemanagerFormKey.NOTSET)
                switch (FK_ZertObjektType) {
                    case ZertObjektTypen.Trainer:
                        rv = new Tuple<int, FilemanagerFormKey>(3061368,FilemanagerFormKey.CORE_TrainerUnterlagen);
                        break;
                    case ZertObjektTypen.Courseware:
                        rv = new Tuple<int, FilemanagerFormKey>(3061369, FilemanagerFormKey.CORE_TrainingsMaterialien);
                        break;
                    case ZertObjektTypen.ManagementSystem:
                    // default shares this branch, so any type not listed gets the ManagementSystem
                    // pair.
                    default:
                        rv = new Tuple<int, FilemanagerFormKey>(3062943, FilemanagerFormKey.CORE_ErsatzunterlagenMS);
                        break;
                    case ZertObjektTypen.PruefungsAufsicht:
                        rv = new Tuple<int, FilemanagerFormKey>(3080793, FilemanagerFormKey.CORE_PruefungAufsicht);
                        break;
                    case ZertObjektTypen.Infrastruktur:
                        rv = new Tuple<int, FilemanagerFormKey>(3080795, FilemanagerFormKey.CORE_Infrastruktur);
                        break;	
                }
            return rv;
        }
    }

    /// <summary>
    /// Objekt-Info's für die Zertifizierungsobjekte die pro KDL auftreten könne..
    /// </summary>
    public class ZertObjektJeKDLInfo : ZertObjektInfo, IEquatable<ZertObjektJeKDLInfo>, IComparable<ZertObjektJeKDLInfo>
    {
        /// <summary>
        /// Built through the protected constructor: the guids are empty, the strings null and
        /// MasterService false.
        /// </summary>
        public static readonly ZertObjektJeKDLInfo Empty = new ZertObjektJeKDLInfo();
        #region Constructors

        protected ZertObjektJeKDLInfo() {
        }

        /// <summary>
        /// Erstellt einen ZertObjektJeKDLInfo aus dem DataRow.
        /// </summary> 
        /// <param name="dr">Enthält die Spalten des ZertObjektType, PK_ZertAuftragZuKDL, PK_KonZertDienstleistung, Dienstleistung und MasterService.</param>
        public ZertObjektJeKDLInfo(DataRow dr)
            : base(dr) {
                // PK_ZertAuftragZuKDL is required, since Field<Guid> throws on DBNull. FK_KDL
                // comes from FK_KonZertDienstleistung when that column exists and from FK_KDL
                // otherwise. MasterService stays false when its column is absent.
                PK_ZertAuftragZuKDL = dr.Field<Guid>("PK_ZertAuftragZuKDL");
                DataColumnCollection dc = dr.Table.Columns;
                if (dc.Contains("FK_KonZertDienstleistung"))
                    FK_KDL = dr.Field<Guid>("FK_KonZertDienstleistung");
                else
                    FK_KDL = dr.Field<Guid>("FK_KDL");
                Debug.Assert(FK_KDL!=Guid.Empty);
                Dienstleistung = dr.Field<string>("Dienstleistung");
                if (dc.Contains("MasterService"))
                      MasterService = dr.Field<bool>("MasterService");
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the ID des ZertObjekteJeKDLInfo.
        /// </summary>
        public Guid PK_ZertAuftragZuKDL { get; private set; }

        public Guid FK_KDL { get; private set; }
      
        public string Dienstleistung { get; private set; }
        /// <summary>
        /// Gets a value indicating whether gets ob Master-Service.
        /// </summary>
        public bool MasterService { get; private set; }
        #endregion Properties


        /// <summary>
        /// Two entries are equal when they share the KDL assignment, whatever their type. CompareTo
        /// orders by Dienstleistung.
        /// </summary>
        public bool Equals(ZertObjektJeKDLInfo other) {
            return PK_ZertAuftragZuKDL == other.PK_ZertAuftragZuKDL;
        }

        public int CompareTo(ZertObjektJeKDLInfo other) {
           return Dienstleistung.CompareTo(other.Dienstleistung);
        }
    }
}
