/*
 * Base for the quick edit of inspection orders. It holds the lookup metadata, loads the services
 * and inspection types of a Kontrollstelle and season, and loads the inspector lists that
 * InspectionOrderQuickEdit fills and reads. Inspector data is added to the dataset and read back
 * under "KontrollorZuKSt". GetKontrollorName looks names up there, so one of the GetKontrollore
 * methods must run before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using Midetec.Core.Diagnostics;

namespace Midetec.eCLib.InspectionBodyPortal
{
    public class InspectionOrderQuickBase : eCDataLib
    {
        public static Guid AuftragErstelltKey = new Guid("22DE8E84-337F-4D77-918F-57DE28EEAE6F");
        public static Guid PkWorkflowKonZertSammelauftrag = new Guid("770A1D19-3C89-4C92-BECD-072AB9B5599D");

        public const string DataTableNameDienstleistungen = "KonZertDienstLeistungZuKontrollStelleMasterService";
        public const string DataTableNameKontrollarten = "AlleKonZertArten";
        
        /// <summary>
        /// Static, so the metadata built by GetMetaDaten is shared by every instance of this class
        /// and of its subclasses in the process.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            // Each call replaces the shared metadata set with a new one. The new set holds the
            // seasons, all Kontrollstellen and the priority lookup, and the priority lookup
            // includes deleted rows.
            var dsMeta = DsMeta = new DataSet();
            var daoKonzertSaison = this.getDataAccessObject("KonZertSaison");
            dsMeta.Tables.Add(daoKonzertSaison.GetDaten(Guid.Empty.ToString()));
            dsMeta.Tables.Add(GetAlleKontrollstellen("KontrollStelle"));
            dsMeta.Tables.Add(GetHilfsDaten("KontrollAuftragPrioritaet", StDeletedRow.Show));
        }

        public virtual void GetDienstleistungen(Guid pkKontrollstelle, Guid fkKonZertSaison)
        {
            FillDaten(DataTableNameDienstleistungen, new[] { pkKontrollstelle.ToString(), fkKonZertSaison.ToString() });
        }

        public virtual void GetKontrollarten(string fkKonZertDienstleistungen)
        {
            if (string.IsNullOrEmpty(fkKonZertDienstleistungen))
                fkKonZertDienstleistungen = "";
            // Null becomes an empty string, and commas are removed before the query, so "a,b" is
            // passed as "ab".
            fkKonZertDienstleistungen = fkKonZertDienstleistungen.Replace(",", "");
            FillDaten(DataTableNameKontrollarten, new[] { fkKonZertDienstleistungen });
        }

        public void GetKontrolloreZuKontrollstelle(Guid pkKontrollstelle)
        {
            var daoKontrollor = this.getDataAccessObject("KontrollorZuKSt");
            var dt = daoKontrollor .GetDaten(pkKontrollstelle.ToString(), "00000000-0000-0000-0000-000000000001", Guid.Empty.ToString());
            addDsTable(dt);
        }

        public void GetKontrolloreZuKontrollstellen(List<Guid> liKontrollstellen)
        {
            // Keeps only the inspectors assigned to every given Kontrollstelle. If A has K1, K2
            // and K3 and B has K2, K3 and K4, the result is K2 and K3. The first list seeds the
            // set and each later list is intersected with it; an empty input list leaves the set
            // empty.
            var pkKontrollore = new List<Guid>();
            var daoKontrollor = this.getDataAccessObject("KontrollorZuKSt");

            var first = true;
            foreach (Guid kst in liKontrollstellen)
            {
                var dt = daoKontrollor.GetDaten(kst.ToString(), "00000000-0000-0000-0000-000000000001", Guid.Empty.ToString());
                if (first)
                {
                    pkKontrollore.AddRange(dt.Rows.Cast<DataRow>().Select(dr => dr.FieldI<Guid>("PK_Kontrollor")));
                    first = false;
                }
                else
                {
                    var rows = dt.Rows.Cast<DataRow>().Select(dr => dr.FieldI<Guid>("PK_Kontrollor"));
                    pkKontrollore = rows.Intersect(pkKontrollore).ToList();
                }
            }

            // Loads the full inspector list with Guid.Empty as the Kontrollstelle key, then trims
            // it below to the intersected set.
            var ktst = daoKontrollor.GetDaten(Guid.Empty.ToString(), "00000000-0000-0000-0000-000000000001", Guid.Empty.ToString());

            // Walks backwards so indices stay valid when Delete removes a row at once, as it does
            // for rows still in Added state; AcceptChanges then drops the rows that were only
            // marked as deleted.
            for (int i = ktst.Rows.Count-1; i >= 0; i--)
            {
                var row = ktst.Rows[i];
                var pkKontrollor = row.FieldI<Guid>("PK_Kontrollor");
                if (!pkKontrollore.Contains(pkKontrollor))
                {
                    ktst.Rows[i].Delete();
                }
            }
            ktst.AcceptChanges();

            addDsTable(ktst);
        }

        public string GetKontrollorName(Guid pkKontrollor)
        {
            var rows = Daten.Tables["KontrollorZuKSt"].Rows;
            // Rows.Find needs a primary key on the loaded inspector table.
            var row = rows.Find(pkKontrollor);
            return row.FieldI<string>("Name");
        }
    }
}
