/*
 * Loads the lookup tables used to edit NonGmo product changes, and loads the change rows for the
 * given parameters. GetServiceName reads a "NonGmoProductChangesServices" table from DsMetaDaten
 * and returns the name of the first service whose numbered attribute flag is true. Update does
 * nothing.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// businesslibrary eCert
    /// </summary>
    public class NonGmoProductChanges : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            // 0	Vertragsstatus, 1 Action, 2 Dienstleistung/Gruppe, 3 Produktkategorie

            DsMeta.Tables.Add(GetHilfsDatenLeer("KontrollvertragsStatus", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("NonGmoProductChangesAction", StDeletedRow.Show));
            var dt = GetAlleProdukte("CertificateGroup", true, null);
            // Both product lists get a nothing-selected row before they are added.
            InsertRowForNothingSelected(dt);
            DsMeta.Tables.Add(dt);
            dt = GetAlleProdukte("ProductCategory", null, true);
            InsertRowForNothingSelected(dt);
            DsMeta.Tables.Add(dt);
            IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("NonGmoProductChangesServices");
            DsMeta.Tables.Add(accObj.GetDaten());
        }
        #endregion

        #region GetDaten
        public void GetDaten(string[] param)
        {
            addDsTable("NonGmoProductChanges", param);
        }
        #endregion

        #region Update

        public void Update()
        {
        }

        #endregion
		
		//In BusinessLayer die wichtige NonGMo-Dienstleistung
        public string GetServiceName(int attributeNo)
        {
            // The column name is built from the number, so attributeNo 2 selects rows where
            // Attribut2 = true. The column must exist, or Select throws. The Bezeichnung of the
            // first match is returned, or an empty string when no row matches.
            DataRow[] dr = DsMetaDaten.Tables["NonGmoProductChangesServices"].Select(" Attribut" + attributeNo + " = true");
            if (dr.Length > 0)
            {
                return Convert.ToString(dr[0]["Bezeichnung"]);
            }

            return "";
        }
    }
}
