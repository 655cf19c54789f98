/*
 * Reads and writes history records for objects through the data access object registered as
 * "ObjektHistory". GetHistory replaces DsDaten with the rows for one identifier and links those
 * rows to each other by parent. AddHistory builds a one-row table with a freshly generated key and
 * inserts it inside a transaction, rolling back before rethrowing on failure. HistoryInfo carries
 * the same five values so callers can pass them as one object. Metadata here is an empty DataSet
 * kept in a static field.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using Midetec.eCLib.ZertAuftrag;
using Midetec.eCLib.Allgemein;

namespace Midetec.eCLib.ObjektHistory
{
    public class ObjektHistory : eCDataLib, IDataLib
    {
        
        /// <summary>
        /// Static, so every ObjektHistory instance shares one metadata set, and a GetMetaDaten call
        /// on any instance replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ObjektHistory()
        {

        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void GetDaten(string[] param)
        {

        }

        public void GetHistory(Guid identifier)
        {
            try
            {
                // A new DataSet is created on every call, so history loaded by an earlier call is
                // discarded rather than merged.
                DsDaten = new DataSet();
                IDataAccessObject iDao = getDataAccessObject("ObjektHistory");
                // The returned table must be named "ObjektHistory", because the relation below
                // looks the table up by that name.
                DsDaten.Tables.Add(iDao.GetDaten(new string[] { identifier.ToString() }));

                // The relation links FK_Objekt to FK_ObjektParent within the same table. With
                // default constraint creation, FK_Objekt must be unique and each non-null
                // FK_ObjektParent must match some FK_Objekt, otherwise adding the relation throws.
                DsDaten.Relations.Add("ChildObjects",DsDaten.Tables["ObjektHistory"].Columns["FK_Objekt"],DsDaten.Tables["ObjektHistory"].Columns["FK_ObjektParent"]);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void Update()
        {
        }

        public void AddHistory(HistoryInfo info)
        {
            AddHistory(info.IDSource, info.IDTarget, info.ObjectTypeSource, info.ObjectTypeTarget, info.Action);
        }

        public void AddHistory(Guid idSource,Guid idTarget,ObjektTyp typSource, ObjektTyp typTarget, ObjektHistoryAktion aktion)
        {
            // The table holds only the six columns the insert needs. The row added below is in the
            // Added state, so iDao.Update writes it as a new record.
            DataTable dt = new DataTable();

            dt.Columns.Add("PK_ObjektHistory", typeof(Guid));
            dt.Columns.Add("FK_ObjektSource", typeof(Guid));
            dt.Columns.Add("FK_ObjektTarget", typeof(Guid));
            dt.Columns.Add("FK_ObjektTypSource", typeof(int));
            dt.Columns.Add("FK_ObjektTypTarget", typeof(int));
            dt.Columns.Add("FK_ObjektAktion", typeof(int));

            DataRow dr = dt.NewRow();
            // A new Guid is generated as the primary key, so repeated calls with identical
            // arguments still produce separate history rows.
            dr["PK_ObjektHistory"] = Guid.NewGuid();
            dr["FK_ObjektSource"] = idSource;
            dr["FK_ObjektTarget"] = idTarget;
            dr["FK_ObjektTypSource"] = typSource;
            dr["FK_ObjektTypTarget"] = typTarget;
            dr["FK_ObjektAktion"] = aktion;
            dt.Rows.Add(dr);

            IDataAccessObject iDao = getDataAccessObject("ObjektHistory", true);
            try
            {
                // The insert runs inside its own transaction. Any failure rolls it back before the
                // exception reaches the caller.
                BeginnTran();
                iDao.Update(dt);
                CommitTran();
            }
            catch (Exception exp)
            {
                RollBackTran();
                throw exp;
            }
        }

        
       
    }

    /// <summary>
    /// Value holder whose properties map one-to-one onto the parameters of AddHistory(Guid, Guid,
    /// ObjektTyp, ObjektTyp, ObjektHistoryAktion).
    /// </summary>
    public class HistoryInfo
    {
        public Guid IDSource { get; set; }
        public Guid IDTarget { get; set; }
        public ObjektTyp ObjectTypeSource { get; set; }
        public ObjektTyp ObjectTypeTarget { get; set; }
        public ObjektHistoryAktion Action { get; set; }
    }
}
