/*
 * Loads and saves incoming post records as DataSets and builds a shared set of lookup tables for
 * them. GetMetaDaten fills the meta set; the two loaders replace the rows of DsDaten with a query
 * result followed by DsMetaDaten. Update writes the first table back inside a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using Midetec.eCDal;

namespace Midetec.eCLib
{
    /// <summary>
    /// Zusammenfassung für posteingang.
    /// </summary>
    public class Posteingang : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so one meta set serves every Posteingang instance.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public Posteingang()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            try
            {
                //----- MailPrioritaeten -----------------------------------------------------------
                _DsMeta.Tables.Add(GetHilfsDaten("MailPrioritaeten"));

                // A placeholder row with key 0 and text "---" goes to index 0 of each of the three
                // lookup tables, so it is listed first; the tables keep the names GetHilfsDaten
                // gives them.
                DataRow dtrZ = _DsMeta.Tables["hilMailPrioritaeten"].NewRow();
                dtrZ["Bezeichnung"] = "---";
                dtrZ["PK_ST"] = 0;
                dtrZ["Del"] = 0;
                dtrZ["TimeStamp"] = DateTime.Now;
                _DsMeta.Tables["hilMailPrioritaeten"].Rows.InsertAt(dtrZ, 0);

                //----- MailKategorien -------------------------------------------------------------
                _DsMeta.Tables.Add(GetHilfsDaten("MailKategorien"));

                dtrZ = _DsMeta.Tables["hilMailKategorien"].NewRow();
                dtrZ["Bezeichnung"] = "---";
                dtrZ["PK_ST"] = 0;
                dtrZ["Del"] = 0;
                dtrZ["TimeStamp"]= DateTime.Now;
                _DsMeta.Tables["hilMailKategorien"].Rows.InsertAt(dtrZ, 0);

                //----- KorrespondenzKategorie -----------------------------------------------------
                _DsMeta.Tables.Add(GetHilfsDaten("KorrespondenzKategorie"));

                // KorrespondenzKategorie is loaded without the extra flag and also gets the
                // placeholder row.
                dtrZ = _DsMeta.Tables["hilKorrespondenzKategorie"].NewRow();
                dtrZ["Bezeichnung"] = "---";
                dtrZ["PK_ST"] = 0;
                dtrZ["Del"] = 0;
                dtrZ["TimeStamp"]= DateTime.Now;
                _DsMeta.Tables["hilKorrespondenzKategorie"].Rows.InsertAt(dtrZ, 0);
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
                IDataAccessObject dao = getDataAccessObject("PosteingangOrg");
                DataTable dtbl = dao.GetDatenSuche(param);
                dtbl.TableName = "Posteingang";
                dst.Tables.Add(dtbl);

                // Clear keeps the table structure and drops only the rows before the merge.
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
                IDataAccessObject dao = getDataAccessObject("PosteingangMitFileKategorien");
                // Language and user are set on the access object before the query.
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
            IDataAccessObject dao = getDataAccessObject("PosteingangOrg", true);
            try
            {
                BeginnTran();
                // Writes only the first table of DsDaten, the post table the loaders merge in
                // ahead of the meta tables; any failure rolls back and rethrows.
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
