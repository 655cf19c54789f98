/*
 * Loads and saves outgoing post records as DataSets through data access objects, and builds a
 * shared set of lookup tables for them. GetMetaDaten fills the class-wide meta set. GetDaten and
 * GetDatenMitFileKategorien each replace the rows in DsDaten with a fresh query result and then
 * merge DsMetaDaten after it, so the data table comes first. Update writes that first table back
 * inside a transaction, so one of the loaders must run before it.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using Midetec.eCDal;
using Midetec.Core;

namespace Midetec.eCLib
{
    /// <summary>
    /// Zusammenfassung für Postausgang.
    /// </summary>
    public class Postausgang : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every Postausgang instance shares one meta set; the override below hands it
        /// to the base class as _DsMeta.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public Postausgang()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            try
            {
                //----- MailPrioritaeten -----------------------------------------------------------
                _DsMeta.Tables.Add(GetHilfsDaten("MailPrioritaeten"));
                // Renamed with an Ausgang suffix, so this table is told apart from the plain
                // hilMailPrioritaeten table that GetHilfsDaten returns.
                _DsMeta.Tables["hilMailPrioritaeten"].TableName = "hilMailPrioritaetenAusgang";

                // Inserts a placeholder row with key 0 and text "---" at index 0, so it is the
                // first entry; the MailKategorien and PostStatus tables get the same row below.
                DataRow dtrZ = _DsMeta.Tables["hilMailPrioritaetenAusgang"].NewRow();
                dtrZ["Bezeichnung"] = "---";
                dtrZ["PK_ST"] = 0;
                dtrZ["Del"] = 0;
                dtrZ["TimeStamp"] = DateTime.Now;
                _DsMeta.Tables["hilMailPrioritaetenAusgang"].Rows.InsertAt(dtrZ, 0);

                //----- MailKategorien -------------------------------------------------------------
                _DsMeta.Tables.Add(GetHilfsDaten("MailKategorien"));
                _DsMeta.Tables["hilMailKategorien"].TableName = "hilMailKategorienAusgang";

                dtrZ = _DsMeta.Tables["hilMailKategorienAusgang"].NewRow();
                dtrZ["Bezeichnung"] = "---";
                dtrZ["PK_ST"] = 0;
                dtrZ["Del"] = 0;
                dtrZ["TimeStamp"] = DateTime.Now;
                _DsMeta.Tables["hilMailKategorienAusgang"].Rows.InsertAt(dtrZ, 0);

                //----- PostStatus -----------------------------------------------------------------
                _DsMeta.Tables.Add(GetHilfsDaten("PostStatus"));

                dtrZ = _DsMeta.Tables["hilPostStatus"].NewRow();
                dtrZ["Bezeichnung"] = "---";
                dtrZ["PK_ST"] = 0;
                dtrZ["Del"] = 0;
                dtrZ["TimeStamp"] = DateTime.Now;
                _DsMeta.Tables["hilPostStatus"].Rows.InsertAt(dtrZ, 0);

                //----- KorrespondenzKategorie -----------------------------------------------------
                _DsMeta.Tables.Add(GetHilfsDaten("KorrespondenzKategorie", true));
                // KorrespondenzKategorie is loaded with the extra true argument and is only
                // renamed, with no placeholder row.
                _DsMeta.Tables["hilKorrespondenzKategorie"].TableName = "hilKorrespondenzKategorieA";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void GetDaten(string[] param)
        {
            DataSet dst = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("PostausgangOrg");
                DataTable dtbl = dao.GetDatenSuche(param);
                dtbl.TableName = "Postausgang";
                dst.Tables.Add(dtbl);

                // Clear drops the old rows but keeps the tables, so the new rows and the meta
                // tables merge into the existing structure.
                DsDaten.Clear();
                DsDaten.Merge(dst);
                DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void GetDatenMitFileKategorien(string[] param)
        {
            DataSet dst = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("PostausgangMitFileKategorien");
                // The access object gets the current language and user before the query; the
                // returned table keeps the name the query gives it.
                dao.Sprache = Sprache;
                dao.User = User;

                dst.Tables.Add(dao.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(dst);
                DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("PostausgangOrg", true);
            try
            {
                BeginnTran();
                // Writes only the first table of DsDaten, the loaded post table when a loader
                // filled DsDaten; any failure rolls back and rethrows.
                dao.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
