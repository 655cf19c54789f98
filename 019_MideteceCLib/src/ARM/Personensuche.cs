/*
 * Backs a person search with lookup data, the search itself and an access check. GetMetaDaten
 * fills a static metadata set shared by all instances with five lookup tables: control points,
 * countries, a filtered group list, certificate statuses and a fixed three-row status table.
 * GetDaten sends the search filters to a stored-procedure adapter and adds the result to DsDaten,
 * which DtSCMPersonensuche reads. GetAccessValidation decides from the current ticket's user
 * whether access is Allowed. The IDataLib GetDaten and Update do nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using BusinessLayerBase;

using Midetec.Core.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.ARM
{
    public class Personensuche : eCDataLib, IDataLib
    {
        public enum PersonensucheAccessMode
        {
            Default = 0,
            Allowed = 1
        }

        public const String _SCMPersonensuche = "SCMPersonensuche";

        /// <summary>
        /// Static, so the metadata is loaded into one set shared by every Personensuche instance
        /// through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Builds a new list of the two fixed group keys on each read; GetAccessValidation matches
        /// them against the user's group rows.
        /// </summary>
        private static IEnumerable<int> Whitelist
        {
            get
            {
                return new[] { 71, 3113009 }.ToList();
            }
        }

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

        public override void GetMetaDaten()
        {
            // ds holds the new DataSet that is handed to DsMeta, and the tables below are added
            // through ds.
            DataSet ds = DsMeta = new DataSet();
            DataTable kontrollstelle = base.GetAlleKontrollstellen("CB");
            // A primary key on each lookup table lets its rows be found by key, for example
            // through Rows.Find.
            kontrollstelle.PrimaryKey = new DataColumn[] { kontrollstelle.Columns["PK_Kontrollstelle"] };
            ds.Tables.Add(kontrollstelle);
            DataTable laender = GetLaender("Country");
            laender.PrimaryKey = new DataColumn[] { laender.Columns["ISOCode"] };
            ds.Tables.Add(laender);
            DataTable gruppen = base.GetAlleSysGruppen("Gruppe");
            // The filter restricts the view to four group keys, and ToTable copies only those rows
            // into a new table with the same name. The set therefore holds the reduced table, not
            // a view setting that could later be cleared.
            gruppen.DefaultView.RowFilter = "PK_Gruppe in (3111304,3111306,3111309,3111313)";
            gruppen = gruppen.DefaultView.ToTable(gruppen.TableName);
            gruppen.PrimaryKey = new DataColumn[] { gruppen.Columns["PK_Gruppe"] };
            ds.Tables.Add(gruppen);
            ds.Tables.Add(base.GetHilfsDatenLeer("ZertStatus", StDeletedRow.Show));
            // Built in memory rather than loaded: key 0 is "---", 1 is "red" and 2 is "green".
            DataTable ZertStatus = new DataTable("KonZertStatus");
            ZertStatus.AddColumn("PK_ZertStatus", typeof(int));
            ZertStatus.AddColumn("Bezeichnung", typeof(string));
            ZertStatus.AddRow(new Dictionary<string, object>
            {
                { "PK_ZertStatus", 0 },
                { "Bezeichnung", "---" }
            });
            ZertStatus.AddRow(new Dictionary<string, object>
            {
                { "PK_ZertStatus", 1 },
                { "Bezeichnung", "red" }
            });
            ZertStatus.AddRow(new Dictionary<string, object>
            {
                { "PK_ZertStatus", 2 },
                { "Bezeichnung", "green" }
            });
            ZertStatus.PrimaryKey = new DataColumn[] { ZertStatus.Columns["PK_ZertStatus"] };
            ds.Tables.Add(ZertStatus);
        }

        public DataTable DtSCMPersonensuche
        {
            get
            {
                return DsDaten.Tables[_SCMPersonensuche];
            }
        }

        void IDataLib.GetDaten(String[] param)
        {
        }

        public void GetDaten(Guid pk_SCMPersonensuche, String NameID, Int32? fk_gruppe, Int32 ZertifizierungsStatus, String Land)
        {
            // Values of zero or less are passed as null. fk_gruppe 5 becomes "5", while 0 or a
            // null group both become null, because a comparison with null is false.
            String ZertStatus = ZertifizierungsStatus > 0 ? ZertifizierungsStatus.ToString() : null;
            String pk_Group = fk_gruppe > 0 ? fk_gruppe.ToString() : null;
            var pa = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.SCM, ProzedurAdapter.ProzedurAdapterKategorie.SCMPersonensuche, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
            // The key is passed as its Guid string. If the adapter is not a DataAccessBaseObject,
            // the as cast yields null and this call throws.
            var dt = (pa as DataAccessLayerBase.DataAccessBaseObject).GetDaten(pk_SCMPersonensuche.ToString(), NameID, pk_Group, ZertStatus, Land);
            dt = addDsTable(dt);
        }

        /// <summary>
        /// Checks in order and returns Allowed on the first match: membership in "ARM User", then
        /// "Kontrollstelle", then any group row whose PkGruppe is in Whitelist. Otherwise it
        /// returns Default.
        /// </summary>
        public static PersonensucheAccessMode GetAccessValidation()
        {
            var allowAccess = BusinessBaseObject.Ticket.User.IsInGruppe("ARM User");
            if (!allowAccess)
                allowAccess = BusinessBaseObject.Ticket.User.IsInGruppe("Kontrollstelle");
            if (allowAccess)
                return PersonensucheAccessMode.Allowed;

            // The join yields one entry per matching group row, and Any only asks whether there is
            // at least one.
            var whitelist = from dr in BusinessBaseObject.Ticket.User.GruppenConformation.AsEnumerable()
                            join r in Whitelist on dr.PkGruppe equals r
                            select r;
            if (whitelist.Any())
                return PersonensucheAccessMode.Allowed;

            return PersonensucheAccessMode.Default;
        }

        public void Update()
        {
        }
    }
}
