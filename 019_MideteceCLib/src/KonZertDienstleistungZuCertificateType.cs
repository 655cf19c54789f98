/*
 * Loads and saves the links between services and one certificate type, and keeps the
 * "Zertifikatstyp" lookup table beside them in DsDaten. GetDaten merges the lookup table and then
 * calls GetDatenCertificateType with -1. Later calls with a real key fetch that key's rows only
 * when none are cached, then narrow the table's DefaultView to them. Update writes the link table
 * inside a transaction that is rolled back and rethrown on any error.
 */
using DataAccessLayerBase;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class KonZertDienstleistungZuCertificateType : eCDataLib, IDataLib
    {
        public const string _KonZertDienstleistungZuCertificateType = "KonZertDienstleistungZuCertificateType";

        /// <summary>
        /// Static, so every instance of this class reads and writes the same metadata set through
        /// _DsMeta.
        /// </summary>
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
        }

        public DataTable Dt_KonZertDienstleistungZuCertificateType
        {
            get { return this.DsDaten.Tables[_KonZertDienstleistungZuCertificateType]; }
        }

        public void GetDaten()
        {
            DataTable ct = GetHilfsDaten("Zertifikatstyp", eCDataLib.StDeletedRow.Show);
            ct.TableName = "Zertifikatstyp";
            DsDaten.Merge(ct);
            GetDatenCertificateType(-1);
        }

        public void GetDatenCertificateType(int FK_CertificateType)
        {
            // For key 7 the filter is "FK_CertificateType = 7". The same string serves both the
            // cache test and the view filter below.
            string sqlFilter = string.Format("FK_CertificateType = {0}", FK_CertificateType);

            //bisher kein Tabelle vorhanden oder Tabelle ist vorhanden aber Filter liefert keine Zeile
            if ((Dt_KonZertDienstleistungZuCertificateType == null) ||
                 (Dt_KonZertDienstleistungZuCertificateType.Select(sqlFilter, "", DataViewRowState.CurrentRows).Length == 0))
            {
                // Fetches rows only when the table is missing or holds no current rows for this
                // key, so keys already loaded are not queried again. A key whose query returns no
                // rows is queried again on every call.
                addDsTable(_KonZertDienstleistungZuCertificateType, _KonZertDienstleistungZuCertificateType, true, true,
                           new string[] { FK_CertificateType.ToString() });
            }
            //Filter aufbauen
            Dt_KonZertDienstleistungZuCertificateType.DefaultView.RowFilter = sqlFilter;
        }

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject(_KonZertDienstleistungZuCertificateType, true);
                BeginnTran();
                dao.Update(Dt_KonZertDienstleistungZuCertificateType);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
