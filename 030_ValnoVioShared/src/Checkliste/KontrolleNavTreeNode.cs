/*
 * Wraps one DataRow of a checklist navigation tree in a node that caches the row's columns,
 * derives captions and image indexes from them, and writes most property changes back into the
 * row. Nodes are built by the static factories and linked with append, which sets Parent, Level
 * and Index. Recursive walks over Children handle numbering, reading, writing, answers, measures
 * and custom fields, and several of them also reach dependent nodes in AbhaengigeKnoten that may
 * sit outside the tree. Checklist-specific work is delegated to a per-node DataManager.
 * InitAbhanegigeKnoten needs the finished tree because it searches from Tree.Root, and
 * GetMassnahme needs SpreadMassnahmen to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Midetec.Core;
using System.Runtime.Serialization;
using ValnoVio.eCInterfaces.Checkliste;
using Midetec.Core.Data;
using ValnoVio.Shared.CustomFields;

namespace ValnoVio.Shared.Checkliste
{
    /// <summary>
    /// Serialized by value (IsReference=false), so only members marked DataMember go out; Parent,
    /// Children, Tree and the dependency links are ignored, which keeps the object graph free of
    /// cycles.
    /// </summary>
    [DataContract(IsReference=false)]
    public class KontrolleNavTreeNode : IDisposable, IComparable<KontrolleNavTreeNode>
    {

        #region Private Felder
        /// <summary>
        /// These fields cache row columns read in readDataRow. Their property setters update both
        /// the field and the row, while readDataRow assigns the fields directly so that loading
        /// writes nothing back.
        /// </summary>
        [IgnoreDataMember]
        private int _EintragIndex;
        private int _Ebene;
        [IgnoreDataMember]
        private bool _Hidden;
        [IgnoreDataMember]
        private int _UM;
        [IgnoreDataMember]
        private int _Dokumente;
        [IgnoreDataMember]
        private int _Vorlagen;
        /// <summary>
        /// Serialized caption. Null means not set yet, and the KontrolleTree_Caption getter then
        /// falls back to the row column.
        /// </summary>
        [DataMember(EmitDefaultValue=true)]
        private string _KontrolleTree_Caption;
        private int _FilterMatch;
        [IgnoreDataMember]
        private string _KontrollCheckliste_Text;
        /// <summary>
        /// Created lazily by the DataManager getter and then reused for the node's lifetime.
        /// </summary>
        [IgnoreDataMember]
        IKontrolleTreeChecklisteData _dataManager;
        #endregion

        #region static Klassenmethoden
        /// <summary>
        /// The root has no DataRow. Level -1 makes its appended children level 0, and because the
        /// root is never appended itself, NotInTree stays true.
        /// </summary>
        public static KontrolleNavTreeNode CreateRootNode(KontrolleNavTreeModel tree)
        {
            return new KontrolleNavTreeNode(tree) { Level = -1, Index = 0, KnotenTyp = LeitfadenKnotenType.LEITFADEN };
        }

        /// <summary>
        /// The returned node is not yet linked, so NotInTree stays true until a parent's append is
        /// called with it.
        /// </summary>
        public static KontrolleNavTreeNode CreateNode(KontrolleNavTreeModel tree, DataRow dr)
        {
            return new KontrolleNavTreeNode(tree, dr);
        }

        #endregion

        /// <summary>
        /// Sets NotInTree to true; only appendTo clears it. Children starts empty so Count and the
        /// indexer work before anything is appended.
        /// </summary>
        private KontrolleNavTreeNode(KontrolleNavTreeModel tree)
        {
            Tree = tree;
            NotInTree = true;
            Children = new List<KontrolleNavTreeNode>();

        }

        /// <summary>
        /// readDataRow writes derived values (ImageIndex, Notiz, HasReferenz, both texts) into the
        /// row, so AcceptChanges is needed to keep a freshly loaded row from reporting pending
        /// edits.
        /// </summary>
        protected KontrolleNavTreeNode(KontrolleNavTreeModel tree, DataRow dr) : this(tree)
        {
            initData(tree, dr);
            dr.AcceptChanges();
        }

        /// <summary>
        /// KnotenTyp is set before readDataRow because the text templates and the image index
        /// chosen there depend on it.
        /// </summary>
        private void initData(KontrolleNavTreeModel tree, DataRow dr)
        {
            Data = dr;
            // A row with a null Art becomes a LEITFADEN node.
            if (dr["Art"] == DBNull.Value)
            {
                KnotenTyp = LeitfadenKnotenType.LEITFADEN;
            }
            else
            {
                // When Art marks a checkpoint, isMasterCL is unboxed to bool, so that column must
                // then hold a non-null bool.
                KnotenTyp = (LeitfadenKnotenType)dr["Art"];
                // ein Pseudo-Checkpunkt "Masterchecklist", unter dem die abhängigen Kriterien anderer CL dazugehängt werden
                if (KnotenTyp == LeitfadenKnotenType.CHECKPUNKT && (bool)dr["isMasterCL"])
                {
                    KnotenTyp = LeitfadenKnotenType.MASTERCHECKPUNKT;
                }
            }
            readDataRow(dr, tree.TextInfo);
        }

        /// <summary>
        /// Re-reads every cached value and rebuilds texts and image index from the current row,
        /// using the tree's text info.
        /// </summary>
        public void ReadDataRow()
        {
            readDataRow(Data, Tree.TextInfo);
        }

        /// <summary>
        /// Copies the row into the typed properties and private fields, then derives the display
        /// texts and the image index. This order matters: ChecklisteTextFormat formats values read
        /// above.
        /// </summary>
        private void readDataRow(DataRow dr, ChecklisteTextInfo textInfo)
        {
            DataTable t = dr.Table;
            PK_Tree = dr.FieldI<Guid>("PK_Tree", Guid.Empty);
            FK_Vorgaenger = dr.FieldI<Guid>("FK_Vorgaenger", Guid.Empty);
            FK_Checkliste = dr.FieldI<Guid>("FK_Checkliste", Guid.Empty);
            ID_Checkliste = dr.FieldI<Guid>("ID_Checkliste", Guid.Empty);
            FK_Kontrolle = dr.FieldI<Guid>("FK_Kontrolle", Guid.Empty);
            FK_Leitfaden = dr.FieldI<Guid>("FK_Leitfaden", Guid.Empty);
            FK_KDL = dr.FieldI<Guid>("FK_KDL", Guid.Empty);
            // For rows with custom bool values enabled, a missing answer is stored as false so the
            // value is never null.
            if (CustomBoolValueEnabled)
            {
                if (!ValueBool.HasValue) ValueBool = false;
            }
            // FK_Objekt and FK_Stammdaten are optional columns; when they are absent the value is
            // reset to Guid.Empty.
            if (t.Columns.Contains("FK_Objekt")) FK_Objekt = dr.FieldI<Guid>("FK_Objekt",Guid.Empty); 
            else FK_Objekt = Guid.Empty;
            if (t.Columns.Contains("FK_Stammdaten")) FK_Stammdaten = dr.FieldI<Guid>("FK_Stammdaten", Guid.Empty);
            else FK_Stammdaten = Guid.Empty;
            Leitfaden = dr.FieldI<string>("Leitfaden", string.Empty);
            Dienstleistung = dr.FieldI<string>("Dienstleistung", string.Empty);
            Code = dr.FieldI<string>("Code", string.Empty);
            Checkliste_Text = dr.FieldI<string>("Checkliste_Text", string.Empty);
            FK_Kriterien = dr.FieldI<int>("FK_Kriterien", 0);
            Kriterienart = dr.FieldI<string>("Kriterienart", string.Empty);
            CheckListe_Bezeichnung = dr.FieldI<string>("CheckListe_Bezeichnung", string.Empty);
            CheckListe_Beschreibung = dr.FieldI<string>("CheckListe_Beschreibung", string.Empty);
            Referenz = dr.FieldI<string>("Referenz", string.Empty);
            KontrollCheckliste_Text = dr.FieldI<string>("KontrollCheckliste_Text", string.Empty);
            // When the column is missing, Objekt_Bezeichnung keeps its previous value. On first
            // load that value is null, and string.Format renders it as empty text.
            if (dr.Table.Columns.Contains("Objekt_Bezeichnung"))
                Objekt_Bezeichnung = dr.FieldI<string>("Objekt_Bezeichnung", string.Empty);
            gereiht = dr.FieldI<bool>("gereiht", false);
            ShowAlleMassnahmen = dr.FieldI<bool>("ShowAlleMassnahmen", false);
            // This column may be typed bool or int. Any nonzero int counts as true, for example 1
            // or -1, while any other column type leaves the property unchanged.
            if (dr.Table.Columns.Contains("AllowGlobalCorrectiveActions"))
            {
                if (dr.Table.Columns["AllowGlobalCorrectiveActions"].DataType == typeof(bool))
                    AllowGlobalCorrectiveActions = dr.FieldI<bool>("AllowGlobalCorrectiveActions", false);
                else if (dr.Table.Columns["AllowGlobalCorrectiveActions"].DataType == typeof(int))
                    AllowGlobalCorrectiveActions = (dr.FieldI<int>("AllowGlobalCorrectiveActions", 0))!=0;
            }
            Multiplier = Data.FieldI<bool>("Multiplier", false);
            InaktiveAnzeigen = Data.FieldI<bool>("InaktiveAnzeigen", false);
            // Assigned to the backing fields, not through the setters, so reading does not write
            // these values back into the row.
            _Hidden = Data.FieldI<bool>("Hidden", false);
            _Ebene = dr.FieldI<int>("Ebene", 0);
            _EintragIndex = dr.FieldI<int>("EintragIndex", 0);
            _UM = dr.FieldI<int>("UM", 0);
            _Dokumente = dr.FieldI<int>("Dokumente", 0);
            _Vorlagen = dr.FieldI<int>("Vorlagen", 0);
            // Field<int> has no fallback here, so FilterMatch must exist and hold a non-null
            // value; DataRowExtensions.Field throws on DBNull for a non-nullable type.
            _FilterMatch = dr.Field<int>("FilterMatch");
            if (t.Columns.Contains("isAbhaengig"))
            {
                isAbhaengig = dr.FieldI<bool>("isAbhaengig", false);
                // FK_AbhaengigVon is read only for dependent rows; otherwise it keeps its previous
                // value, which is Guid.Empty on first load.
                if (isAbhaengig) FK_AbhaengigVon = dr.FieldI<Guid>("FK_AbhaengigVon", Guid.Empty);
            }
            ChecklisteTextFormat(textInfo);
            // The setter stores the computed index into the row's ImageIndex column; the getter
            // always recomputes it.
            ImageIndex = GetImageIndex();
            // Each self-assignment computes the value in the getter (from CheckListe_Beschreibung
            // and Referenz) and stores it into the row column through the setter.
            Notiz = Notiz;
            HasReferenz = HasReferenz;
            if (t.Columns.Contains("hasAbhaengige")) hasAbhaengige = dr.FieldI<bool>("hasAbhaengige", false);
        }

        /// <summary>
        /// The child's Index is this node's Count before the Add, so it matches the child's
        /// position in Children. For example, a node with two children gives the third child Index
        /// 2 and Level equal to this Level plus 1.
        /// </summary>
        public KontrolleNavTreeNode append(KontrolleNavTreeNode child)
        {
            child.appendTo(this, Level + 1, Count);
            Children.Add(child);
            return child;
        }

        /// <summary>
        /// Links this node under parent and marks it as part of the tree. Nodes hanging under a
        /// merge or master checkpoint are hidden in the view.
        /// </summary>
        private void appendTo(KontrolleNavTreeNode parent, int level, int index)
        {
            Parent = parent;
            Level = level;
            Index = index;
            NotInTree = false;
            if (parent.KnotenTyp == LeitfadenKnotenType.MERGECHECKPUNKT || parent.KnotenTyp == LeitfadenKnotenType.MASTERCHECKPUNKT)
            {
                Hidden = true;
                // Committing right after setting Hidden stops that change from being seen as a
                // user edit that needs writing.
                if(Data!=null) Data.AcceptChanges();
            }

        }

        [IgnoreDataMember]
        public KontrolleNavTreeModel Tree { get; private set; }
        [IgnoreDataMember]
        public KontrolleNavTreeNode Parent { get; private set; }
        [DataMember(EmitDefaultValue=false)]
        public bool NotInTree { get; private set; }
        [DataMember(EmitDefaultValue=false)]
        public Guid PK_Tree { get; private set; }
        [DataMember(EmitDefaultValue=false)]
        public Guid FK_Vorgaenger { get; private set; }
        public bool gereiht { get; private set; }
        [IgnoreDataMember]
        public Guid FK_Checkliste { get; private set; }
        [IgnoreDataMember]
        public Guid ID_Checkliste { get; private set; }
        [IgnoreDataMember]
        public Guid FK_Kontrolle { get; private set; }
        [IgnoreDataMember]
        public Guid FK_Leitfaden { get; private set; }
        [IgnoreDataMember]
        public Guid FK_KDL { get; private set; }
        [IgnoreDataMember]
        public Guid FK_Objekt { get; private set; }
        [IgnoreDataMember]
        public Guid FK_Stammdaten { get; private set; }
        [IgnoreDataMember]
        public bool ShowAlleMassnahmen { get; private set; }

        /// <summary>
        /// False when there is no row or no such column, so tables without custom values never
        /// force ValueBool to a default.
        /// </summary>
        [IgnoreDataMember]
        public bool CustomBoolValueEnabled
        {
            get
            {
                if (Data == null) return false;
                if (!Data.Table.Columns.Contains("CustomBoolValueEnabled")) return false;
                
                return Data.FieldI<bool>("CustomBoolValueEnabled", false);
            }
        }

        [DataMember(EmitDefaultValue=false)]
        public string Kriterienart { get; private set; }
        [IgnoreDataMember]
        public int FK_Kriterien { get; private set; }

        /// <summary>
        /// Running number assigned in ReadKCLData and used as the primary sort key in CompareTo.
        /// </summary>
        [DataMember(EmitDefaultValue = true)]
        public int EintragIndex
        {
            get
            {
                return _EintragIndex;
            }
            set
            {
                _EintragIndex = value;
                if (Data != null) Data.SetFieldI("EintragIndex", value, true);
            }
        }
        /// <summary>
        /// Set from Level during ReadKCLData for nodes inside the tree.
        /// </summary>
        [DataMember(EmitDefaultValue = true)]
        public int Ebene
        {
            get
            {
                return _Ebene;
            }
            set
            {
                _Ebene = value;
                if (Data != null) Data.SetFieldI("Ebene", value, true);
            }
        }
        [IgnoreDataMember]
        public bool Multiplier { get; private set; }
        [IgnoreDataMember]
        public bool InaktiveAnzeigen { get; private set; }
        /// <summary>
        /// With no row, Locked reads false and writes are dropped.
        /// </summary>
        [DataMember(EmitDefaultValue=true)]
        public bool Locked
        {
            get
            {
                if (Data == null) return false;
                return Data.FieldI<bool>("Locked", false);
            }
            set
            {
                if (Data != null)
                {
                    // If the row had no changed columns before this write but has some after it,
                    // the lock change is committed at once, so locking alone never makes a clean
                    // row look edited. Rows that already had edits keep the change pending.
                    bool valueChanged = Data.GetChangedColumns().Any();
                    Data.SetFieldI("Locked", value, false);
                    if (!valueChanged && Data.GetChangedColumns().Any()) Data.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Without a row, Aktiv reads true, but a row with a null Aktiv reads false.
        /// </summary>
        [DataMember(EmitDefaultValue=true)]
        public bool Aktiv
        {
            get
            {
                if (Data == null) return true;
                return Data.FieldI<bool>("Aktiv", false);
            }
            set
            {
                Data?.SetFieldI("Aktiv", value, true);
            }
        }
        /// <summary>
        /// AktivCMWF reads true both without a row and when the column is null.
        /// </summary>
        [DataMember(EmitDefaultValue = true)]
        public bool AktivCMWF
        {
            get
            {
                if (Data == null) return true;
                return Data.FieldI<bool>("AktivCMWF", true);
            }
            set
            {
                Data?.SetFieldI("AktivCMWF", value, true);
            }
        }
        /// <summary>
        /// NoAnswer reads true without a row and false for a null column.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool NoAnswer
        {
            get
            {
                if (Data == null) return true;
                return Data.FieldI<bool>("NoAnswer", false);
            }
            set
            {
                Data?.SetFieldI("NoAnswer", value, true);
            }
        }

        /// <summary>
        /// Besides this setter, appendTo sets Hidden for children of merge and master checkpoints,
        /// and readDataRow loads it from the row.
        /// </summary>
        [DataMember(EmitDefaultValue = true)]
        public bool Hidden { get
            {
                return _Hidden;
            }
        set
            {
                _Hidden = value;
                if (Data != null) Data.SetFieldI("Hidden", value, true);
            }
        }

        [DataMember(EmitDefaultValue=true)]
        public int UM
        {
            get
            {
                return _UM;
            }
            set
            {
                _UM = value;
                if (Data != null) Data.SetFieldI("UM", value, true);
            }
        }

        [DataMember(EmitDefaultValue=true)]
        public int Dokumente
        {
            get
            {
                return _Dokumente;
            }
            set
            {
                _Dokumente = value;
                if (Data != null) Data.SetFieldI("Dokumente", value, true);
            }
        }

        [DataMember(EmitDefaultValue=true)]
        public int Vorlagen
        {
            get
            {
                return _Vorlagen;
            }
            set
            {
                _Vorlagen = value;
                if (Data != null) Data.SetFieldI("Vorlagen", value, true);
            }
        }

        /// <summary>
        /// Result code 2 is stored as NULL and read back as 2. Setting 2 therefore writes DBNull,
        /// and a null column reads as 2 again.
        /// </summary>
        [DataMember(EmitDefaultValue=true)]
        public int FK_StKontrollErgebnis   // Existent | n/r
        {
            get
            {
                if (Data != null)
                    return Data.FieldI<int>("FK_StKontrollErgebnis", 2);
                else
                    return 2;
            }
            set
            {
                if (Data != null)
                {
                    if (value == 2)
                        Data.SetFieldI("FK_StKontrollErgebnis", DBNull.Value, true); //NULL speichern
                    else
                        Data.SetFieldI("FK_StKontrollErgebnis", value, true);
                    // The image index depends on the result, so the row's ImageIndex column is
                    // refreshed on every result change.
                    ImageIndex = GetImageIndex();
                }
            }
        }

        /// <summary>
        /// Guid.Empty and NULL are interchangeable: setting Empty writes DBNull, and a null column
        /// reads back as Empty.
        /// </summary>
        [DataMember(EmitDefaultValue=true)]
        public Guid FK_KontrollErgebnis   // Existent | n/r
        {
            get
            {
                if (Data != null)
                    return Data.FieldI<Guid>("FK_KontrollErgebnis", Guid.Empty);
                else
                    return Guid.Empty;
            }
            set
            {
                if (Data != null)
                {
                    if (value == Guid.Empty)
                        Data.SetFieldI("FK_KontrollErgebnis", DBNull.Value, true); //NULL speichern
                    else
                        Data.SetFieldI("FK_KontrollErgebnis", value, true);
                }
            }
        }

        [DataMember(EmitDefaultValue=true)]
        public decimal ErfGrad   // Existent | n/r
        {
            get
            {
                if (Data != null)
                    return Data.FieldI<decimal>("ErfGrad", 0);
                else
                    return 0;
            }
            set
            {
                if (Data != null)
                    Data.SetFieldI("ErfGrad", value, true);
            }
        }

        [IgnoreDataMember]
        public string Leitfaden { get; private set; }
        [IgnoreDataMember]
        public string Dienstleistung { get; private set; }
        [DataMember(EmitDefaultValue=true)]
        public string Code { get; private set; }
        [IgnoreDataMember]
        public string Checkliste_Text { get; private set; }
        [IgnoreDataMember]
        public string CheckListe_Bezeichnung { get; private set; }
        [IgnoreDataMember]
        public string CheckListe_Beschreibung { get; private set; }

        /// <summary>
        /// A value assigned through the setter is cached in the serialized field and wins over the
        /// row. Without one, the row column is used, and a node without a row gets empty text.
        /// </summary>
        public string KontrolleTree_Caption
        {
            get
            {
                if (_KontrolleTree_Caption != null) return _KontrolleTree_Caption;
                else
                {
                    if (Data == null) return string.Empty;
                    else
                        return Data.FieldI<string>("KontrolleTree_Caption", string.Empty);
                }
            }
            set
            {
                _KontrolleTree_Caption = value;
                if (Data != null) Data.SetFieldI("KontrolleTree_Caption", value, true);
            }
        }

        /// <summary>
        /// Reading always recomputes through GetImageIndex, so the row column only holds the value
        /// from the last assignment.
        /// </summary>
        [DataMember(EmitDefaultValue=true)]
        public int ImageIndex
        {
            get
            {
                return GetImageIndex();
            }
            set
            {
                if (Data != null)
                    Data.SetFieldI("ImageIndex", value, true);
            }
        }

        /// <summary>
        /// Nodes with custom fields get 14 regardless of type; group types get 1. Checkpoints and
        /// merge checkpoints map their result through Tree.FK_ErgZuImageIndex, and all other types,
        /// including MASTERCHECKPUNKT, get 0.
        /// </summary>
        public int GetImageIndex()
        {
            int r = 0;
            if (HasCustomFields) r = 14;
            else
            switch (this.KnotenTyp)
            {
                case LeitfadenKnotenType.LEITFADEN:
                case LeitfadenKnotenType.KATEGORIE:
                case LeitfadenKnotenType.MASTERCLQUESTIONNAIRE:
                case LeitfadenKnotenType.FRAGEBOGEN:
                    r = 1;
                    break;


                case LeitfadenKnotenType.CHECKPUNKT:
                case LeitfadenKnotenType.MERGECHECKPUNKT:
                    int erg = FK_StKontrollErgebnis;
                    // A result without an entry in the map falls back to 0. For example, a
                    // checkpoint with a null result reads code 2, so its index is
                    // FK_ErgZuImageIndex[2] when that key exists.
                    if (Tree.FK_ErgZuImageIndex.ContainsKey(erg)) r = Tree.FK_ErgZuImageIndex[erg]; else r = 0;
                    break;
                default:
                    break;
            }

            return r;
        }
        [DataMember(EmitDefaultValue=true)]
        public int FilterMatch   // Existent | n/r
        {
            get
            {
                return _FilterMatch;
            }
            set
            {
                _FilterMatch = value;
                if (Data != null) Data.SetFieldI("FilterMatch", value, true);
            }
        }

        /// <summary>
        /// Notiz reads 1 when CheckListe_Beschreibung has text and 0 otherwise. The setter only
        /// stores into the row column, and the getter ignores that column.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public int Notiz
        {
            get
            {
                if(string.IsNullOrEmpty(CheckListe_Beschreibung))
                    return 0;
                else
                    return 1;
            }
            set
            {
                if (Data != null) Data.SetFieldI("Notiz", value, true);
            }
        }

        [IgnoreDataMember]
        public string Referenz { get; private set; }

        /// <summary>
        /// HasReferenz is derived from Referenz; the setter only mirrors a value into the row
        /// column.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool HasReferenz
        {
            get
            {
                return !string.IsNullOrEmpty(Referenz);
            }
            set
            {
                if (Data != null) Data.SetFieldI("HasReferenz", value, true);
            }
        }

        /// <summary>
        /// A value set here, including the one from ChecklisteTextFormat, is cached and wins over
        /// the row column.
        /// </summary>
        [DataMember(EmitDefaultValue=true)]
        public string KontrollCheckliste_Text
        {
            get
            {
                if (_KontrollCheckliste_Text != null) return _KontrollCheckliste_Text;
                else
                {
                    if (Data == null) return string.Empty;
                    return Data.FieldI<string>("KontrollCheckliste_Text", string.Empty);
                }
            }
            set
            {
                _KontrollCheckliste_Text = value;
                if (Data != null) Data.SetFieldI("KontrollCheckliste_Text", value, true);
            }
        }

        [IgnoreDataMember]
        public string Objekt_Bezeichnung { get; private set; }

        [DataMember(EmitDefaultValue = true)]
        public string Anmerkung
        {
            get
            {
                if (Data == null) return string.Empty;
                return Data.FieldI<string>("Anmerkung", string.Empty);
            }
            set
            {
                if (Data != null)
                    Data.SetFieldI("Anmerkung", value, true);
            }
        }

        [DataMember(EmitDefaultValue = true)]
        public string Comment2
        {
            get
            {
                if (Data == null) return string.Empty;
                return Data.FieldI<string>("Comment2", string.Empty);
            }
            set
            {
                if (Data != null)
                    Data.SetFieldI("Comment2", value, true);
            }
        }

        /// <summary>
        /// A null amount is stored and read as a nullable value instead of using a fallback.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public decimal? BetragBetragsCP
        {
            get
            {
                if (Data == null) return null;
                return Data.FieldNullable<decimal>("BetragBetragsCP");
            }
            set
            {
                if (Data != null) Data.SetFieldNullable("BetragBetragsCP", value, true);
            }
        }
        [DataMember(EmitDefaultValue=false)]
        public Guid? FK_WaehrungBetragsCP
        {
            get
            {
                if (Data == null) return null;
                return Data.FieldNullable<Guid>("FK_WaehrungBetragsCP");
            }
            set
            {
                if (Data != null) Data.SetFieldNullable("FK_WaehrungBetragsCP", value, true);
            }
        }

        #region CustomValueFields
        //-Feldtypen mit individuellen Antworten
        //[ValueText]
        [DataMember(EmitDefaultValue=false)]
        public string ValueText //nvarchar(1000),
        {
            get
            {
                if (Data == null) return string.Empty;
                return Data.FieldI<string>("ValueText", string.Empty);
            }
            set
            {
                if (Data != null)
                    Data.SetFieldI("ValueText", value, true);
            }
        }
        //[ValueNumeric]
        [DataMember(EmitDefaultValue=false)]
        public decimal? ValueNumeric //decimal(23,6),
        {
            get
            {
                if (Data == null) return null;
                return Data.FieldNullable<decimal>("ValueNumeric");
            }
            set
            {
                if (Data != null)
                    Data.SetFieldNullable("ValueNumeric", value, true);
            }
        }
        //[ValueDate]
        [DataMember(EmitDefaultValue=false)]
        public DateTime? ValueDate //datetime,
        {
            get
            {
                if (Data == null) return null;
                return Data.FieldNullable<DateTime>("ValueDate");
            }
            set
            {
                if (Data != null)
                    Data.SetFieldNullable("ValueDate", value, true);
            }
        }
        //[ValueBool]
        [DataMember(EmitDefaultValue=false)]
        public bool? ValueBool //bit,
        {
            get
            {
                if (Data == null) return null;
                return Data.FieldNullable<bool>("ValueBool");
            }
            set
            {
                if (Data != null)
                    Data.SetFieldNullable("ValueBool", value, true);
            }
        }
        //[FK_ValueDataType]
        [DataMember(EmitDefaultValue=false)]
        public int FK_ValueDataType //int,
        {
            get
            {
                if (Data == null) return 0;
                return Data.FieldI<int>("FK_ValueDataType", 0);
            }
            set
            {
                if (Data != null)
                    Data.SetFieldI("FK_ValueDataType", value, true);
            }
        }
        //[ValueBeschreibung]
        [DataMember(EmitDefaultValue=false)]
        public string ValueBeschreibung
        {
            get
            {
                if (Data == null) return string.Empty;
                return Data.FieldI<string>("ValueBeschreibung", string.Empty);
            }
            set
            {
                if (Data != null)
                {
                    // hasValueBeschreibung is kept in step as 1 when the description has text and
                    // 0 when it is null or empty.
                    Data.SetFieldI("ValueBeschreibung", value, true);
                    Data.SetFieldI("hasValueBeschreibung", string.IsNullOrEmpty(value) ? 0 : 1, true);
                }
            }
        }
        #endregion

        [IgnoreDataMember]
        public bool isAbhaengig { get; private set; }
        [IgnoreDataMember]
        public Guid FK_AbhaengigVon { get; private set; }
        [IgnoreDataMember]
        public bool hasAbhaengige { get; private set; }

        #region R2W_Ruleset
        /// <summary>
        /// The setter ignores its value; Count always reflects Children.
        /// </summary>
        [IgnoreDataMember]
        public int Count { get { return Children.Count; } private set { } }
        [IgnoreDataMember]
        public KontrolleNavTreeNode AbhaengigVon { get; private set; }
        [IgnoreDataMember]
        public KontrolleNavTreeNode[] AbhaengigeKnoten { get; private set; }
        [IgnoreDataMember]
        public List<KontrolleNavTreeNode> Children { get; private set; }
        /// <summary>
        /// Gibt true zurück, wenn Data row zugewiesen wurde, heisst, der Knoten besitzt Kinder, bzw übergeordnete Elemente ohne eigenen Datenzeile.
        /// </summary>
        [IgnoreDataMember]
        public bool hasData
        {
            get { return Data != null; }
        }
        /// <summary>
        /// Enthält die eigenen Datenzeile.
        /// Wenn null, existiert kein Data row für das Element. Dann hängen alle Kinder direkt am Elternknoten.
        /// </summary>
        [IgnoreDataMember]
        public DataRow Data { get; private set; }

        /// <summary>
        /// Ebene im Baum
        /// </summary>
        [IgnoreDataMember]
        public int Level { get; private set; }

        [IgnoreDataMember]
        public int Index { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public LeitfadenKnotenType KnotenTyp { get; private set; }

        /// <summary>
        /// The setter replaces the child at an existing index; any index at or beyond Count appends
        /// instead. Unlike append, it does not set Parent, Level or Index on the new child.
        /// </summary>
        [IgnoreDataMember]
        public KontrolleNavTreeNode this[int index]
        {
            get
            {
                return Children[index];
            }
            set
            {
                if (index < Children.Count)
                    Children[index] = value;
                else
                    Children.Add(value);
            }
        }

        [IgnoreDataMember]
        public CheckpunktAbhaengigkeitChecker AbhaengigVonChecker { get; private set; }
        /// <summary>
        /// Every checklist-specific read, write, answer and measure call goes through this object,
        /// created for this node on first access.
        /// </summary>
        [IgnoreDataMember]
        public IKontrolleTreeChecklisteData DataManager
        {
            get
            {
                if (_dataManager == null)
                {
                    _dataManager = ChecklisteData_Wili.CreateInstance(this);
                }
                return _dataManager;
            }
        }
        [IgnoreDataMember]
        public KontrolleChecklsiteAntworten Antworten { get; private set; }
        [IgnoreDataMember]
        public List<Massnahme> AlleMassnahmen { get; private set; }
        [IgnoreDataMember]
        public bool AllowGlobalCorrectiveActions { get; private set; }

        /// <summary>
        /// Recomputed from the DataManager on each read, including during serialization.
        /// </summary>
        [DataMember(Name = "Massnahmen")]
        public IEnumerable<Massnahme> Massnahmen
        {
            get
            {
                return DataManager.CurrentMassnahmen(this);
            }
        }

        /// <summary>
        /// A loaded FieldSet with at least one field wins. Otherwise the row's HasCustomFieldSet
        /// column must equal 1, and a node without a row has none.
        /// </summary>
        [DataMember(Name="customFields", EmitDefaultValue = false)]
        public bool HasCustomFields
        {
            get {
                if (FieldSet != null && FieldSet.Fields.Count > 0) return true;
                if (Data != null) return Data.FieldI<int>("HasCustomFieldSet", 0) == 1;
                return false;
            }
        }

        [IgnoreDataMember]
        public CustomFieldSet FieldSet { get; set; }
        [IgnoreDataMember]
        public CustomFieldResultSet ResultSet { get; set; }

        [IgnoreDataMember]
        public bool ForceWriteback { get; set; }
        #endregion

        /// <summary>
        /// Builds KontrollCheckliste_Text from a type-specific template in textInfo and
        /// KontrolleTree_Caption from a second template. Both go through the setters, so they are
        /// cached and written into the row.
        /// </summary>
        public void ChecklisteTextFormat(ChecklisteTextInfo textInfo)
        {
            // Node types without their own template show only Checkliste_Text, which is
            // placeholder {3}.
            string ct = "{3}";
            switch (KnotenTyp)
            {
                case LeitfadenKnotenType.LEITFADEN:
                    ct = textInfo.LeitfadenText;
                    break;
                case LeitfadenKnotenType.KATEGORIE:
                case LeitfadenKnotenType.MASTERCLQUESTIONNAIRE:
                    ct = textInfo.KategorieText;
                    break;
                case LeitfadenKnotenType.CHECKPUNKT:
                case LeitfadenKnotenType.MASTERCHECKPUNKT:
                    ct = textInfo.CheckpunktText;
                    break;
                case LeitfadenKnotenType.MERGECHECKPUNKT:
                case LeitfadenKnotenType.MERGECHECKPUNKTCHILD://masterchecklist
                    ct = textInfo.MergeCheckpunktText;
                    break;
            }

            if (Data != null) ShowAlleMassnahmen = Data.FieldI<bool>("ShowAlleMassnahmen", false);


            // Placeholders are {0} Code, {1} Leitfaden, {2} CheckListe_Bezeichnung, {3}
            // Checkliste_Text, {4} CheckListe_Beschreibung and {5} Objekt_Bezeichnung.
            // string.Format throws if the template is null or uses an index above 5.
            KontrollCheckliste_Text = string.Format(ct, Code, Leitfaden, CheckListe_Bezeichnung, Checkliste_Text, CheckListe_Beschreibung, Objekt_Bezeichnung);

            string treeChild = "";
            switch (KnotenTyp)
            {
                case LeitfadenKnotenType.CHECKPUNKT:
                case LeitfadenKnotenType.MERGECHECKPUNKTCHILD://masterchecklist
                    // The caption uses different placeholders: {0} Code, {1}
                    // CheckListe_Bezeichnung, {2} Dienstleistung and {3} Objekt_Bezeichnung. A
                    // checkpoint with an empty template shows just its Bezeichnung.
                    treeChild = string.IsNullOrEmpty(textInfo.TextTemplateCheckpunkt) ? "{1}" : textInfo.TextTemplateCheckpunkt;
                    break;
                case LeitfadenKnotenType.LEITFADEN:
                    treeChild = string.IsNullOrEmpty(textInfo.TextTemplateLeitfaden) ? "{1}" : textInfo.TextTemplateLeitfaden;
                    break;
                case LeitfadenKnotenType.KATEGORIE:
                case LeitfadenKnotenType.MERGECHECKPUNKT:
                case LeitfadenKnotenType.FRAGEBOGEN:
                case LeitfadenKnotenType.CHECKLISTE:
                case LeitfadenKnotenType.MERGECHECKPKT4M:
                case LeitfadenKnotenType.MERGECHECKLIST4M:
                case LeitfadenKnotenType.MASTERCHECKPUNKT:
                case LeitfadenKnotenType.MASTERCLQUESTIONNAIRE:
                default:
                    // For example, a category with Code "A1", Bezeichnung "Hygiene" and no
                    // template gets the caption "A1 Hygiene".
                    treeChild = string.IsNullOrEmpty(textInfo.TextTemplateKategorie) ? "{0} {1}" : textInfo.TextTemplateKategorie;
                    break;
            }
            string s1 = string.Format(treeChild, Code, CheckListe_Bezeichnung, Dienstleistung, Objekt_Bezeichnung);
            KontrolleTree_Caption = s1;
            return;
        }

        /// <summary>
        /// Builds each node's answer set bottom-up and stores it in Antworten. Group nodes take the
        /// union of their children's sets, merge checkpoints keep only what all children share, and
        /// plain checkpoints ask the DataManager.
        /// </summary>
        internal KontrolleChecklsiteAntworten InitAntworten(KontrolleChecklisteAntortDict antworten)
        {
            switch (this.KnotenTyp)
            {
                case LeitfadenKnotenType.LEITFADEN:
                case LeitfadenKnotenType.KATEGORIE:
                case LeitfadenKnotenType.MASTERCLQUESTIONNAIRE:
                case LeitfadenKnotenType.FRAGEBOGEN:
                    Antworten = new KontrolleChecklsiteAntworten();
                    for (int i = 0; i < this.Count; i++)
                    {
                        Antworten.AddAnswers(this[i].InitAntworten(antworten));
                    }
                    break;
                case LeitfadenKnotenType.MERGECHECKPUNKT:
                    Antworten = new KontrolleChecklsiteAntworten();
                    for (int i = 0; i < this.Count; i++)
                    {
                        // The first child seeds the set and each later child intersects it, so
                        // only answers common to every child remain. A merge checkpoint without
                        // children ends up with an empty set.
                        if (i == 0) Antworten.AddAnswers(this[i].InitAntworten(antworten));
                        else Antworten.IntersectAnswers(this[i].InitAntworten(antworten));
                    }
                    break;
                case LeitfadenKnotenType.CHECKPUNKT:
                case LeitfadenKnotenType.MERGECHECKPUNKTCHILD://masterchecklist
                    Antworten = DataManager.GetAntworten(this, antworten);
                    break;
                case LeitfadenKnotenType.MASTERCHECKPUNKT:
                    Antworten = DataManager.GetAntworten(this, antworten);
                    for (int i = 0; i < this.Count; i++)
                    {
                        // A master checkpoint starts from its own answers and narrows them by each
                        // child's, so a child with an empty set leaves nothing.
                        Antworten.IntersectAnswers(this[i].InitAntworten(antworten));
                    }
                    break;
                default:
                    Antworten = new KontrolleChecklsiteAntworten();
                    break;
            }

            // Dependent nodes outside the tree are never reached through Children, so they are
            // initialized here. Nodes inside the tree get theirs from the normal walk.
            if (hasAbhaengige && AbhaengigeKnoten != null)
            {
                for (int i = 0; i < AbhaengigeKnoten.Length; i++)
                {
                    if (AbhaengigeKnoten[i].NotInTree)
                        AbhaengigeKnoten[i].InitAntworten(antworten);
                }
            }
            return Antworten;
        }

        /// <summary>
        /// Wires up dependency links for this subtree; call it on the finished tree, because it
        /// searches from Tree.Root. Dependent nodes get an AbhaengigVonChecker built from their
        /// dependency rows, and nodes with dependents collect them into AbhaengigeKnoten.
        /// </summary>
        public bool InitAbhanegigeKnoten(DataTable dtLfGesamt, DataTable dtAbhaengigVon)
        {
            bool b = false;
            if (isAbhaengig)
            {
                if (KnotenTyp == LeitfadenKnotenType.MERGECHECKPUNKT)
                {
                    // For a merge checkpoint, the dependency rows of every dependent child are
                    // pooled. The checker is rebuilt on each pass, so the last one holds the rows
                    // of all children, and no checker is created when there are no children.
                    List<DataRow> drList = new List<DataRow>();
                    for (int i = 0; i < Count; i++)
                    {
                        if (this[i].isAbhaengig) drList.AddRange(dtAbhaengigVon.Select(string.Format("FK_Checkliste = '{0}'", this[i].FK_Checkliste)));
                        AbhaengigVonChecker= new CheckpunktAbhaengigkeitChecker(drList.ToArray());
                    }
                } else
                {
                    // DataTable.Select matches on this node's FK_Checkliste written as a quoted
                    // GUID string.
                    DataRow[] abhaengigVonRows = dtAbhaengigVon.Select(string.Format("FK_Checkliste = '{0}'", FK_Checkliste));
                    AbhaengigVonChecker= new CheckpunktAbhaengigkeitChecker(abhaengigVonRows);
                }
            }
            if (hasAbhaengige)
            {
                // Enumerating fully here runs getAbhaengige's side effects, which set AbhaengigVon
                // on each matching node in the tree.
                List<KontrolleNavTreeNode> abhaengig = new List<KontrolleNavTreeNode>(Tree.Root.getAbhaengige(this));
                // Rows that depend on this node but have no node in the tree become new nodes.
                // They are never appended, so NotInTree stays true and they are reachable only
                // through AbhaengigeKnoten.
                DataRow[] draa = dtLfGesamt.Select(string.Format("FK_AbhaengigVon = '{0}'", PK_Tree));
                if (draa.Length > 0)
                {
                    for (int i = 0; i < draa.Length; i++)
                    {
                        bool found = false;
                        Guid id = (Guid)draa[i]["PK_Tree"];
                        for (int j = 0; j < abhaengig.Count; j++)
                        {
                            if (abhaengig[j].PK_Tree == id) {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        { //neuer Knoten
                            KontrolleNavTreeNode tn = new KontrolleNavTreeNode(Tree, draa[i]);
                            tn.AbhaengigVon = this;
                            // The new node is initialized recursively, so dependents of dependents
                            // are built as well.
                            bool ret = tn.InitAbhanegigeKnoten(dtLfGesamt, dtAbhaengigVon);
                            abhaengig.Add(tn);
                        }
                    }
                }
                AbhaengigeKnoten = abhaengig.ToArray();
            }
            // Recurses so every node in the subtree gets its dependency links.
            for (int i = 0; i < this.Count; i++)
            {
                b &= this[i].InitAbhanegigeKnoten(dtLfGesamt, dtAbhaengigVon);
            }
            return b;
        }

        /// <summary>
        /// Lazily yields, in pre-order, the nodes of this subtree that depend on parentNode, and
        /// sets their AbhaengigVon as each one is reached. The side effects happen only as far as
        /// the caller enumerates.
        /// </summary>
        private IEnumerable<KontrolleNavTreeNode> getAbhaengige(KontrolleNavTreeNode parentNode)
        {
            if (FK_AbhaengigVon == parentNode.PK_Tree)
            {
                AbhaengigVon = parentNode;
                yield return this;
            }
            else
            {
                // A merge checkpoint counts as dependent when any child depends on parentNode. It
                // is then yielded once itself, while the matching children are still yielded by
                // the recursion below.
                if (KnotenTyp == LeitfadenKnotenType.MERGECHECKPUNKT)
                {
                    bool hasBeenReturned = false;   // return this at most once
                    for (int i = 0; i < Count; i++)
                        if (this[i].FK_AbhaengigVon == parentNode.PK_Tree)
                        {
                            isAbhaengig = true;
                            if (!hasBeenReturned)
                            {
                                AbhaengigVon = parentNode;
                                yield return this;  // Diese Checkliste
                                hasBeenReturned = true;
                            }
                        }
                }
            }
            // Descends even after a match, so matching nodes deeper in the subtree are yielded
            // too.
            for (int i = 0; i < Count; i++)
            {
                foreach (KontrolleNavTreeNode r in this[i].getAbhaengige(parentNode))
                {
                    yield return r;
                }
            }
        }

        /// <summary>
        /// Passes a change of this node's answers to the checker of each dependent node, which
        /// needs an AbhaengigVonChecker set by InitAbhanegigeKnoten.
        /// </summary>
        public void CheckAbhaengige(KontrolleChecklisteChangeQuestions data)
        {
            if (hasAbhaengige && AbhaengigeKnoten != null)
            {
                for (int i = 0; i < AbhaengigeKnoten.Length; i++)
                {
                    AbhaengigeKnoten[i].AbhaengigVonChecker.ChekKnotenAktivierenUndErgebnis(data, this, AbhaengigeKnoten[i]);
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search returning the first node whose row matches every key/value
        /// pair, or null. An empty filter matches this node itself, and the node must have a row
        /// because its columns are read unconditionally.
        /// </summary>
        public KontrolleNavTreeNode find(params KeyValuePair<string,object>[] filterValues)
        {
            KontrolleNavTreeNode n = null;
            bool match = true;
            for (int i = 0; i < filterValues.Length; i++)
            {
                // object.Equals on boxed values compares type as well, so an int 5 does not match
                // a long 5 or a string "5".
                match &= Data[filterValues[i].Key].Equals(filterValues[i].Value);
            }
            if (match)
            { //gefunden
                return this;
            }
            //nicht gefunden -> Unterelemente durchsuchen
            for (int i = 0; i < this.Count; i++)
            {
                n = this.Children[i].find(filterValues);
                if (n != null) return n;
            }
            return n;
        }

        /// <summary>
        /// Lazily yields every node in this subtree, in pre-order, whose column equals value. Every
        /// visited node needs a row.
        /// </summary>
        public IEnumerable<KontrolleNavTreeNode> findAll(object value, string colName)
        {
            if (Data[colName].Equals(value))
            { //gefunden
                yield return this;
            }
            //nicht gefunden -> Unterelemente durchsuchen
            for (int i = 0; i < Count; i++)
            {
                foreach (KontrolleNavTreeNode node in Children[i].findAll(value, colName))
                    yield return node;
            }
        }

        /// <summary>
        /// Compares this node's column value against all descendants and returns true at the first
        /// one that differs, without enumerating the rest.
        /// </summary>
        public bool hasDifferentValueInSubNode(string colName, bool ignoreNull)
        {
            for (int i = 0; i < Count; i++)
            {
                foreach (KontrolleNavTreeNode node in Children[i].findAllDifferent(Data[colName], colName, ignoreNull))
                    return true;
            }
            return false;
        }

        public IEnumerable<KontrolleNavTreeNode> findAllDifferent(object value, string colName, bool ignoreNull)
        {
            // With ignoreNull, a node whose value is null is not compared but its children are
            // still searched.
            if ((!ignoreNull) || (ignoreNull && !Data[colName].IsNull()))
            {
                if (!Data[colName].Equals(value))
                { //nicht gleich gefunden
                    yield return this;
                }
            }
            //nicht gefunden -> Unterelemente durchsuchen
            for (int i = 0; i < Count; i++)
            {
                foreach (KontrolleNavTreeNode node in Children[i].findAllDifferent(value, colName, ignoreNull))
                    yield return node;
            }
        }

        /// <summary>
        /// Gibt alle Kinder (rekursiv) als iEvumerable zurück.
        /// </summary>
        public IEnumerable<KontrolleNavTreeNode> GetAllChildren()
        {
            // Pre-order list of all descendants, excluding this node itself.
            for (int i = 0; i < this.Count; i++)
            {
                yield return this[i];
                foreach (KontrolleNavTreeNode node in this.Children[i].GetAllChildren())
                    yield return node;
            }
        }

        /// <summary>
        /// Gibt alle abhängige Knoten als iEvumerable zurück.
        /// </summary>
        public IEnumerable<KontrolleNavTreeNode> GetAllAbhaengige()
        {
            // Walks dependency arrays recursively, yielding each dependent node and then its own
            // dependents before moving to the next one.
            if (hasAbhaengige && AbhaengigeKnoten != null)
            {
                for (int i = 0; i < this.AbhaengigeKnoten.Length; i++)
                {
                    yield return AbhaengigeKnoten[i];
                    foreach (KontrolleNavTreeNode node in this.AbhaengigeKnoten[i].GetAllAbhaengige())
                        yield return node;
                }
            }
        }

        /// <summary>
        /// Yields the node this one depends on, found in the tree by FK_AbhaengigVon, and then
        /// continues up the chain through AbhaengigVon. Nodes that are not dependent yield nothing.
        /// </summary>
        public IEnumerable<KontrolleNavTreeNode> GetAllIsAbhaengigVon()
        {
            if (isAbhaengig)
            {
                KontrolleNavTreeNode n = Tree.find(FK_AbhaengigVon);
                if (n != null) yield return n;
                if (AbhaengigVon != null)
                    foreach (KontrolleNavTreeNode node in AbhaengigVon.GetAllIsAbhaengigVon())
                        yield return node;
            }
        }

        /// <summary>
        /// Gibt Node-Objekt mit gleichem Index auf der gleichen Ebene zurück. Falls nicht vorhanden, null
        /// </summary>
        /// <returns></returns>
        public KontrolleNavTreeNode nextSibling()
        {
            // Returns the next node on the same Level, crossing parent boundaries. If this is the
            // last child, it walks the parent's following siblings and returns the first child of
            // the first one that has children; the root, and the last node on a level, give null.
            KontrolleNavTreeNode r = null;
            if (Parent != null)
            {
                if (Parent.Count > Index + 1) r = Parent[Index + 1];
                else
                {
                    KontrolleNavTreeNode ws = Parent;
                    while ((ws = ws.nextSibling()) != null)
                    {
                        if (ws.Count > 0) return ws[0];
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Returns the previous node on the same Level when one exists, taking the last child of
        /// the nearest earlier parent-level node with children. When none of those has children,
        /// the parent's previous sibling is returned, which is one level up; the root gives null.
        /// </summary>
        public KontrolleNavTreeNode previousSibling()
        {
            KontrolleNavTreeNode r = null;
            if (Parent != null)
            {
                if (Index > 0) r = Parent[Index - 1];
                else
                {
                    KontrolleNavTreeNode ws = Parent;
                    r = Parent.previousSibling();
                    while ((ws = ws.previousSibling()) != null)
                    {
                        if (ws.Count > 0) return ws[ws.Count - 1];
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// Numbers the nodes through EintragIndex and lets the DataManager load each node's
        /// checklist data, returning the next free number. For example, a category C with
        /// checkpoints P1 and P2, started at 0, gives C 0, P1 1 and P2 2, and returns 3.
        /// </summary>
        public int ReadKCLData(KontrolleChecklisteDict dictKCL, KontrollModusEnum modus, int eintragIndex, Dictionary<string,string> columnMappings)
        {
            bool readFromMasterCheckliste = false;
            switch (KnotenTyp)
            {
                // A merge checkpoint numbers and loads its children before itself and skips them
                // in the later child loop. For example, merge M with children X and Y, started at
                // 5, gives X 5, Y 6, M 7 and returns 8.
                case LeitfadenKnotenType.MERGECHECKPUNKT:
                    for (int i = 0; i < Children.Count; i++)
                    {
                        eintragIndex = Children[i].ReadKCLData(dictKCL, modus, eintragIndex, columnMappings); //masterchecklist
                    }
                    readFromMasterCheckliste = true;
                    break;
                default:
                    break;
            }
            if (hasData)
            {
                // Only nodes inside the tree take a number, so out-of-tree dependents do not
                // advance the counter.
                if (!NotInTree)
                {
                    Ebene = Level;
                    EintragIndex = eintragIndex++;
                }
                ImageIndex = GetImageIndex();
                // Committing before ReadData leaves only the changes made by the DataManager
                // pending, not the renumbering or the image index.
                Data.AcceptChanges();
                DataManager.ReadData(this, dictKCL, columnMappings);//masterchecklist
            }

            if (!readFromMasterCheckliste)
                for (int i = 0; i < Children.Count; i++)
                {
                    eintragIndex = Children[i].ReadKCLData(dictKCL, modus, eintragIndex, columnMappings);
                }

            // Out-of-tree dependents are loaded here because no Children walk reaches them; the
            // number they return is discarded.
            if (hasAbhaengige && AbhaengigeKnoten != null)
            {
                for (int i = 0; i < AbhaengigeKnoten.Length; i++)
                {
                    if (AbhaengigeKnoten[i].NotInTree)
                        AbhaengigeKnoten[i].ReadKCLData(dictKCL, modus, eintragIndex, columnMappings);
                }
            }
            return eintragIndex;
        }

        /// <summary>
        /// Lazily collects the rows written by the DataManagers of this subtree and its dependents.
        /// Nothing is written until the result is enumerated.
        /// </summary>
        public IEnumerable<DataRow> WriteKCLData(KontrolleChecklisteDict dictKCL, KontrollModusEnum modus, bool kontFertig)
        {
            //add to rows, so if calling same table twice (indirect includes, etc) it won't be written twice...
            List<Guid> visited = new List<Guid>();
            return writeKCLData(dictKCL, modus, kontFertig, visited);
        }

        /// <summary>
        /// Skips any node whose PK_Tree is already in visited, so a node reachable both as a child
        /// and as a dependent is written once.
        /// </summary>
        public IEnumerable<DataRow> writeKCLData(KontrolleChecklisteDict dictKCL, KontrollModusEnum modus, bool kontFertig, List<Guid> visited)
        {
            if (visited.Contains(PK_Tree))
            {
            }
            else
            {
                // Only nodes whose DataManager writes are recorded in visited. Nodes that have a
                // row but do not write just have it committed, so it no longer counts as changed.
                if (DataManager.doesWrite)
                {
                    visited.Add(PK_Tree);
                    foreach (DataRow dr in DataManager.WriteData(this, dictKCL, modus, kontFertig))//masterchecklist
                        yield return dr;
                }
                else if (hasData) { Data.AcceptChanges(); }
                // Children of a merge-checkpoint child are not traversed here.
                if (KnotenTyp != LeitfadenKnotenType.MERGECHECKPUNKTCHILD)
                {
                    for (int i = 0; i < Children.Count; i++)
                    {
                        foreach (DataRow dr in Children[i].writeKCLData(dictKCL, modus, kontFertig, visited)) //masterchecklist
                            yield return dr;
                    }
                }
                if (hasAbhaengige)
                {
                    for (int i = 0; i < AbhaengigeKnoten.Length; i++)
                    {
                        foreach (DataRow dr in AbhaengigeKnoten[i].writeKCLData(dictKCL, modus, kontFertig, visited)) //masterchecklist
                            yield return dr;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that stops at the first level with measures: a node whose DataManager
        /// has them yields those, and its children are not visited.
        /// </summary>
        public IEnumerable<DataRow> GetMassnahmen(KontrolleChecklisteChangeQuestions aw)
        {
            if (DataManager.hasMassnahmen)
            {
                foreach (DataRow dr in DataManager.GetMassnahmen(this, aw))
                    yield return dr;
            }
            else
            {
                for (int i = 0; i < Count; i++)
                {
                    foreach (DataRow dr in this[i].GetMassnahmen(aw))
                        yield return dr;
                }
            }

        }

        public DataTable GetMassnahmenDataSource(KontrolleChecklisteChangeQuestions aw)
        {
            return DataManager.GetMassnahmenDataSource(this, aw);
        }

        /// <summary>
        /// Linear search by key that returns null when nothing matches. AlleMassnahmen is filled by
        /// SpreadMassnahmen, which must run before this is called.
        /// </summary>
        public Massnahme GetMassnahme(Guid pk_KontrolleCheckListeZuAbweichungMassnahme)
        {
            for (int i = 0; i < AlleMassnahmen.Count; i++)
            {
                if (AlleMassnahmen[i].PK_KontrolleCheckListeZuAbweichungMassnahme == pk_KontrolleCheckListeZuAbweichungMassnahme)
                    return AlleMassnahmen[i];
            }
            return null;
        }

        public void UpdateMassnahmenFromDataSource(DataTable dtAbwMassn)
        {
            if (dtAbwMassn != null)
            {
                DataManager.UpdateMassnahmenFromDataSource(this, dtAbwMassn);
            }
        }

        /// <summary>
        /// Group nodes forward the result to every child, while checkpoint, merge and master
        /// checkpoint nodes delegate to the DataManager. Merge children, the 4M types and any type
        /// not listed do nothing.
        /// </summary>
        internal void SetErgebnis(KontrolleChecklisteChangeQuestions data)
        {
            switch (this.KnotenTyp)
            {
                case LeitfadenKnotenType.LEITFADEN:
                case LeitfadenKnotenType.KATEGORIE:
                case LeitfadenKnotenType.MASTERCLQUESTIONNAIRE:
                case LeitfadenKnotenType.FRAGEBOGEN:
                    for (int i = 0; i < this.Count; i++)
                    {
                        this[i].SetErgebnis(data);
                    }
                    break;
                case LeitfadenKnotenType.CHECKPUNKT:
                    DataManager.SetErgebnis(this, data);//wird auch für masterchecklisten-checkpunkte aufgerufen
                    break;
                case LeitfadenKnotenType.MERGECHECKPUNKT:
                    DataManager.SetErgebnis(this, data);
                    break;
                case LeitfadenKnotenType.MASTERCHECKPUNKT:
                    DataManager.SetErgebnis(this, data);
                    break;
                case LeitfadenKnotenType.MERGECHECKPUNKTCHILD://masterchecklist
                case LeitfadenKnotenType.MERGECHECKPKT4M:
                case LeitfadenKnotenType.MERGECHECKLIST4M:
                    break;
            }
        }

        /// <summary>
        /// Sets a column on this node and returns how many rows actually changed. Recursion into
        /// children happens only when rekursiv is requested and the row's Art equals 9; for
        /// example, such a node with two children whose values differ returns 2 if its own value is
        /// equal.
        /// </summary>
        internal int SetValue(string colName, object value, bool rekursiv)
        {
            int r = 0;
            // Art is read before the hasData check, so this node must have a row.
            if (Data.Field<int>("Art") != 9) rekursiv = false;
            if (hasData && DataManager.doesWrite)
            {
                object oldValue = Data[colName];
                // Null in both old and new values counts as unchanged. Writing a null stores
                // DBNull only when a value was there, and a non-null value is written only when it
                // differs.
                if (value.IsNull())
                {
                    if (oldValue.IsNotNull())
                    {
                        Data[colName] = DBNull.Value;
                        r = 1;
                    }
                }
                else if (oldValue.IsNull() || (!oldValue.Equals(value)))
                {
                    Data[colName] = value;
                    r = 1;
                }
            }
            if (rekursiv)
            {
                for (int i = 0; i < Count; i++)
                {
                    r += this[i].SetValue(colName, value, rekursiv);
                }
            }
            return r;
        }

        /// <summary>
        /// prüft ob das Element ein Ergebnis (Knoten mit OR-Verknüpfung oder Checkpunkt) ist, bzw ob alle Kinder ein gegebenes Ergebnis (Knoten mit AND-Verknüpfung) haben.
        /// </summary>
        /// <param name="fk_StKontrollErgebnis"></param>
        /// <returns></returns>
        public bool IsResultSet(int fk_StKontrollErgebnis, out string ergCol)
        {
            // ergCol is the column name mapped to the result in Tree.AllResults, or empty when the
            // result is unknown.
            bool r = false;
            ergCol = "";
            if (Tree.AllResults.ContainsKey(fk_StKontrollErgebnis)) ergCol = Tree.AllResults[fk_StKontrollErgebnis];
            // AND over the children of a merge checkpoint: every child must carry the result. A
            // merge checkpoint without children returns true.
            if (this.KnotenTyp == LeitfadenKnotenType.MERGECHECKPUNKT)
            {
                r = true;
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i].FK_StKontrollErgebnis != fk_StKontrollErgebnis) r = false;
                    //wenn einzelnes Child nicht mit gleichem Ergebnis belegt ist, dann wird immer false zurückgegeben, auch wenn eines der früheren einen
                    //anderen Wert gesetzt hatte (AND-verknüpft).
                }
            }
            else
            {
                if (this.FK_StKontrollErgebnis == fk_StKontrollErgebnis) r = true;
            }

            return r;
        }

        /// <summary>
        /// Recursively drops all references so the tree can be collected. Children becomes null, so
        /// Count, the indexer and the walks cannot be used on a disposed node.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                this.Children[i].Dispose();
            }
            this.Children.Clear();
            this.Parent = null;
            this.Children = null;
            this.Data = null;
            this.Tree = null;
            this.AbhaengigeKnoten = null;
            this.AbhaengigVon = null;
            if (this.AlleMassnahmen != null)
            {
                AlleMassnahmen.Clear();
                AlleMassnahmen = null;
            }
        }

        /// <summary>
        /// Copies the lazy sequence into a list so the DataManager calls run at once.
        /// </summary>
        public List<Guid> GetAllPK_KCL4AbwMassnahme(bool includeNonCheckpoints = false)
        {
            return new List<Guid>(getAllPK_KCL4AbwMassnahme(includeNonCheckpoints));
        }

        private IEnumerable<Guid> getAllPK_KCL4AbwMassnahme(bool includeNonCheckpoints = false)
        {
            // Checkpoint types return their DataManager's keys and stop, so nodes below a
            // checkpoint are never asked. Other nodes add their own PK_Tree only when
            // includeNonCheckpoints is true, then recurse.
            switch (KnotenTyp)
            {
                case LeitfadenKnotenType.CHECKPUNKT:
                case LeitfadenKnotenType.MERGECHECKPUNKT:
                case LeitfadenKnotenType.MASTERCHECKPUNKT:
                    foreach (Guid g in DataManager.GetPK_KontrolleChecklisteMassnahmenLoad())
                        yield return g;
                    yield break;
            }
            if (includeNonCheckpoints) yield return PK_Tree;
            for (int i = 0; i < this.Count; i++)
            {
                foreach (Guid g in this[i].getAllPK_KCL4AbwMassnahme(includeNonCheckpoints))
                    yield return g;
            }
        }

        #region IComparable<KontrolleNavTreeNode> Member

        /// <summary>
        /// Orders by EintragIndex first, and PK_Tree breaks ties. For example, indexes 3 and 5 give
        /// -1, while two nodes with index 4 are ordered by their GUIDs.
        /// </summary>
        public int CompareTo(KontrolleNavTreeNode other)
        {
            if (EintragIndex > other.EintragIndex) return 1;
            if (EintragIndex < other.EintragIndex) return -1;
            return PK_Tree.CompareTo(other.PK_Tree);
        }

        #endregion

        /// <summary>
        /// Each node in the subtree gets its own list from the DataManager out of the shared
        /// dictionary, which GetMassnahme later searches.
        /// </summary>
        public void SpreadMassnahmen(MassnahmeDict massnDict)
        {
            AlleMassnahmen = DataManager.GetAlleMassnahmen(massnDict);
            for (int i = 0; i < Count; i++)
            {
                this[i].SpreadMassnahmen(massnDict);
            }
        }

        /// <summary>
        /// Switches the measure between its repeat and normal values for Punkte and
        /// FK_Sanktionsstufe; this node's state is not used.
        /// </summary>
        public void SetMassnahmeWiederholung(Massnahme m, bool wiederholung)
        {
            m.Wiederholung = wiederholung;
            if(wiederholung)
            {
                m.Punkte = m.PunkteWiederholung;
                m.FK_Sanktionsstufe = m.FK_SanktionsstufeWiederholung;
            } else
            {
                m.Punkte = m.PunkteNormal;
                m.FK_Sanktionsstufe = m.FK_SanktionsstufeNormal;
            }
        }
                        
        /// <summary>
        /// The first field set returned for this node becomes its FieldSet, and every result ID in
        /// that set is mapped to this node in the shared dictionary. The row's ImageIndex column is
        /// not refreshed here, although HasCustomFields can now make GetImageIndex return 14.
        /// </summary>
        public void SpreadCustomFields(CustomFieldSetDict fieldDict, Dictionary<Guid,KontrolleNavTreeNode> resultToNodeDict)
        {
            List<CustomFieldSet> fsList = new List<CustomFieldSet>(DataManager.GetCustomFieldSet(fieldDict));
            if (fsList.Count > 0) {
                FieldSet = fsList[0];
                CustomFieldResultSet rs = fsList[0].GetResultSet();
                if (rs != null)
                {
                    foreach (CustomFieldResult r in rs.Results)
                    {
                        // Dictionary.Add throws ArgumentException when a result ID is already
                        // mapped, so each result may belong to only one node.
                        resultToNodeDict.Add(r.IDCustomFieldResult,this);
                    }
                }
            }
            for (int i = 0; i < Count; i++)
            {
                this[i].SpreadCustomFields(fieldDict, resultToNodeDict);
            }
        }
    }
}
