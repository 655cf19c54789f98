/*
 * Search-only data class for contacts. GetDatenSuche replaces DsDaten with the search result plus
 * metadata, while GetDaten and Update do nothing.
 */
using System.Data;

namespace Midetec.eCLib
{
    public class KontaktSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public static string DataTableName = "KontaktSuche";

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return KontaktSuche._dsMeta; }
            set { KontaktSuche._dsMeta = value; }
        }

        #region enum KontaktArtEnum (en_Kontaktart)
        /// <summary>
        /// Contact type keys; Null (0) stands for no type.
        /// </summary>
        public enum KontaktArtEnum
        {
            Null = 0,
            Telefon = 107,
            Mobil = 108,
            Fax = 109,
            Email = 110,
            Homepage = 111
        }
        #endregion

        public KontaktSuche()
        {
        }

        /// <summary>
        /// Mit dem Constructor wird ein Datenobjekt zugewiesen.
        /// </summary>
        /// <param name="daten"></param>
        public KontaktSuche(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }

        /// <summary>
        /// laden der benötigten Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // No lookup tables are added, so the metadata set stays empty.
            DsMeta = new DataSet();
            DataSet myDs = this.DsMeta;
        }

        public void GetDaten(string[] param)
        {
        }

        public void GetDatenSuche(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject(DataTableName);

            // Earlier results are cleared, so each search shows only its own rows.
            DsDaten.Clear();
            DsDaten.Merge(dao.GetDatenSuche(param));
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Nothing is saved; changes to search rows are not written back.
        /// </summary>
        public void Update()
        {
        }

    }
}
