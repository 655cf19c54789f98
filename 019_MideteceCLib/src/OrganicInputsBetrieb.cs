/*
 * Loads, searches and saves business records under the object name OrganicInputsBetrieb, along
 * with two detail tables per business. GetMetaDaten fills the static, class-wide meta data set
 * with lookup tables. It also relabels the Nr1 and Nr2 texts from the client numbering settings.
 * GetDaten, GetDatenSuche and LoadBetriebsDetails each clear DsDaten, merge fresh rows and then
 * merge DsMetaDaten. Update and SaveBetriebsDetails write between BeginnTran and CommitTran,
 * calling RollBackTran and rethrowing on any exception.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using IDAL = global::IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class OrganicInputsBetrieb : eCDataLib, IDataLib
    {
        /// <summary>
        /// Each name is used both as a data access object name and as the DsDaten table name that
        /// the save methods write.
        /// </summary>
        public static string OBJEKT_NAME = "OrganicInputsBetrieb";
        public static string OBJEKT_NAME_PROFIL = "OrganicInputsBetriebProfil";
        public static string DET_LIEFERGEBIET = "LiefergebietZuBetrieb";
        public static string DET_KOMPOSTTYP = "KomposttypZuBetrieb";

        #region construction

        /// <summary>
        /// Static, so every instance shares one meta data set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion

        #region class interface

        #region overrides
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetLaenderLandname("StLaender", true));
                // The table is found under hilSTLaender, not StLaender. ISOCode becomes its
                // primary key, so rows can be found with Rows.Find and merges match on that
                // column.
                ds.Tables["hilSTLaender"].PrimaryKey = new DataColumn[] { ds.Tables["hilSTLaender"].Columns["ISOCode"] };

                ds.Tables.Add(GetAlleKonZertDienstleistungen("Dienstleistung", true, false, true, true));

                ds.Tables.Add(GetHilfsDatenLeer("KontrollvertragsStatus", StDeletedRow.Show));

                IDAL.IDataAccessObject dao = getDataAccessObject("GruppeSuche");

                ds.Tables.Add(dao.GetDaten(new string[] { null, "0", "0" }));

                IDAL.IDataAccessObject daoKst = getDataAccessObject("Kontrollstelle");
                ds.Tables.Add(daoKst.GetDatenSuche(new string[] { "1" }));
                ds.Tables.Add(GetAlleKonZertSaisonen("Saison"));

                ds.Tables.Add(GetBundeslaender("Bundesland"));
                ds.Tables.Add(GetHilfsDatenLeer("Komposttyp", StDeletedRow.Show));


                IDAL.IDataAccessObject daoStatus = getDataAccessObject("KontrollvertragStatusZuKDL");
                ds.Tables.Add(daoStatus.GetDaten());


                // An empty table with only PK and Bezeichnung columns, added under the name
                // hilDummy.
                DataTable DummyTable = new DataTable("hilDummy");
                DummyTable.Columns.Add("PK", typeof(int));
                DummyTable.Columns.Add("Bezeichnung", typeof(string));
                ds.Tables.Add(DummyTable);


                IDAL.IDataAccessObject daoMandanten = getDataAccessObject("MandantenNummer");
                // Only the first row of the numbering result is used; with no rows both labels
                // keep their existing text.
                using (DataTable dtMandanten = daoMandanten.GetDaten())
                {
                    if (dtMandanten.Rows.Count > 0)
                    {
                        DataRow dr = dtMandanten.Rows[0];
                        IBusinessLayerBase.ILocAttribute attr = LocObjectStore[OBJEKT_NAME].TryGet("Nr1");
                        // A label is replaced only when its localisation entry exists and its FK
                        // column holds a value, so Nr1 and Nr2 are handled independently.
                        if (attr != null && dr["FK_Nr1"] != null && dr["FK_Nr1"] != DBNull.Value)
                        {
                            attr.Text = dr["Nummerart1"].ToString();
                        }
                        attr = LocObjectStore[OBJEKT_NAME].TryGet("Nr2");
                        if (attr != null && dr["FK_Nr2"] != null && dr["FK_Nr2"] != DBNull.Value)
                        {
                            attr.Text = dr["Nummerart2"].ToString();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            IDAL.IDataAccessObject dao = getDataAccessObject(OBJEKT_NAME);
            // Clearing before the merge discards the previous result, and merging DsMetaDaten
            // afterwards puts the lookup tables next to the fresh data.
            DsDaten.Clear();
            DataTable dt = dao.GetDaten(param);
            DsDaten.Merge(dt);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Same flow as GetDaten, but through the object's search query.
        /// </summary>
        public void GetDatenSuche(string[] param)
        {
            IDAL.IDataAccessObject dao = getDataAccessObject(OBJEKT_NAME);
            DsDaten.Clear();
            DataTable dt = dao.GetDatenSuche(param);
            DsDaten.Merge(dt);
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            IDAL.IDataAccessObject dao = getDataAccessObject(OBJEKT_NAME, true);

            try
            {
                // The data access object is created before the transaction opens, so an exception
                // from getDataAccessObject never reaches RollBackTran.
                BeginnTran();
                dao.Update(DsDaten.Tables[OBJEKT_NAME]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }


        #endregion

        /// <summary>
        /// param[0] must be a Guid string. It becomes the FK_Person default on both detail tables,
        /// so rows added later get that value without setting it. A non-Guid value throws
        /// FormatException after both tables have already been merged.
        /// </summary>
        public void LoadBetriebsDetails(string[] param)
        {
            IDAL.IDataAccessObject dao = getDataAccessObject(DET_LIEFERGEBIET);
            IDAL.IDataAccessObject dao1 = getDataAccessObject(DET_KOMPOSTTYP);
            DsDaten.Clear();

            DsDaten.Merge(dao.GetDaten(param));
            DsDaten.Merge(dao1.GetDaten(param));

            DsDaten.Tables[DET_LIEFERGEBIET].Columns["FK_Person"].DefaultValue = new Guid(param[0]);
            DsDaten.Tables[DET_KOMPOSTTYP].Columns["FK_Person"].DefaultValue = new Guid(param[0]);

            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Both detail tables are written between one BeginnTran and CommitTran, and an exception
        /// from either update leads to RollBackTran.
        /// </summary>
        public void SaveBetriebsDetails()
        {
            IDAL.IDataAccessObject dao = getDataAccessObject(DET_LIEFERGEBIET, true);
            IDAL.IDataAccessObject dao1 = getDataAccessObject(DET_KOMPOSTTYP, true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables[DET_LIEFERGEBIET]);
                dao1.Update(DsDaten.Tables[DET_KOMPOSTTYP]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        bool allMarked = false;
        public bool AllMarked { get { return allMarked; } set { allMarked = value; } }

        bool allMarkedImmediate = false;
        /// <summary>
        /// Reading returns true at most once per set, because a true value is cleared on read.
        /// Example: set true, read gives true, a second read gives false.
        /// </summary>
        public bool AllMarkedImmediate
        {
            get
            {
                if (allMarkedImmediate)
                {
                    allMarkedImmediate = false;
                    return true;
                }
                else
                    return false;
            }
            set { allMarkedImmediate = value; }
        }

        #endregion
    }
}
