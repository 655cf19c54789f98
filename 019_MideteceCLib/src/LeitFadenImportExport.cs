/*
 * Loads a guideline with its criterion types, language assignments, document links,
 * checklist-to-result and checklist-to-type tables and sanction levels, together with a broader
 * set of lookup tables. GetMetaDaten builds those lookups in a static DataSet on construction.
 * GetDaten refreshes the version and sanction lookups for param[0] in DsMetaDaten, then replaces
 * the rows of DsDaten with the record tables and all lookups. Update performs no writes.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    // CLib-Leitfaden

    public class LeitFadenImportExport : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances of this class share one meta DataSet, separate from the one
        /// LeitFaden declares.
        /// </summary>
        private static DataSet _dsMeta;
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
        public LeitFadenImportExport()
        {
            GetMetaDaten();
        }

        /// <summary>
        /// The lookups are: sanction levels queried with LeerGuid, control-type models, priorities,
        /// criterion types, control result and control type codes, two language lists and
        /// sanction-level models. Only the first query gets the language and user set.
        /// </summary>
        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            try
            {
                IDataAccessLayerBase.IDataAccessObject dal = getDataAccessObject("SanktionsStufeZuLeitfaden");
                dal.Sprache = Sprache;
                dal.User = User;

                DataTable dt = dal.GetDaten(new string[] { LeerGuid });
                dt.TableName = "hilSanktionsStufeZuLeitfaden";
                dsMeta.Tables.Add(dt);

                dsMeta.Tables.Add(getDataAccessObject("KontrollArtenModell").GetDaten(new string[] { "0" }, "hilKontrollArtenModell"));

                dsMeta.Tables.Add(GetHilfsDaten("KonZertPrioritaeten", true, StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("Kriterienart", true, StDeletedRow.Show));

                dal = getDataAccessObject("STKontrollErgebnis");
                DataTable dtSTKontrollErgebnis = dal.GetDaten(new string[] { "" });
                dtSTKontrollErgebnis.TableName = "hilSTKontrollErgebnis";
                dsMeta.Tables.Add(dtSTKontrollErgebnis);


                dal = getDataAccessObject("STKontrollArt");
                DataTable dtSTKontrollArt = dal.GetDaten(new string[] { "" });
                dtSTKontrollArt.TableName = "hilSTKontrollArt";
                dsMeta.Tables.Add(dtSTKontrollArt);

                dsMeta.Tables.Add(GetAlleSprachen("ExportSprache", true));
                dsMeta.Tables.Add(GetAlleSprachen("ImportSprache", true));

                IDataAccessLayerBase.IDataAccessObject dalSanktionsstufenModell = getDataAccessObject("SanktionsstufenModell");
                DataTable dtSanktionsstufenModell = dalSanktionsstufenModell.GetDaten(new string[] { });
                dtSanktionsstufenModell.TableName = "hilSanktionsstufenModell";
                dsMeta.Tables.Add(dtSanktionsstufenModell);


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Eleven record queries take param unchanged, and the version and sanction queries use
        /// param[0], so param needs at least one element. Unlike LeitFaden, this method merges the
        /// sanction lookup without AcceptChanges, and the assigned-sanction query also gets
        /// language and user.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            IDataAccessLayerBase.IDataAccessObject dal = getDataAccessObject("LeitFaden");
            IDataAccessLayerBase.IDataAccessObject dal2 = getDataAccessObject("Kriterienart");
            IDataAccessLayerBase.IDataAccessObject dal3 = getDataAccessObject("KriterienArtZuLeitfaden");
            IDataAccessLayerBase.IDataAccessObject dal4 = getDataAccessObject("LeitfadenSpracheZugeordnet");
            IDataAccessLayerBase.IDataAccessObject dalDocLeitfaden = getDataAccessObject("DocumentZuLeitfaden");
            IDataAccessLayerBase.IDataAccessObject dalDocCheckliste = getDataAccessObject("DocumentZuCheckListe");

            IDataAccessLayerBase.IDataAccessObject dalCheckzuErgebnis = getDataAccessObject("CheckListeZuKontrollErgebnis");
            IDataAccessLayerBase.IDataAccessObject dalCheckzuArt = getDataAccessObject("CheckListeZuKontrollArt");
            IDataAccessLayerBase.IDataAccessObject dalAlleCheckzuArt = getDataAccessObject("AlleCheckListeZuKontrollArt");
            IDataAccessLayerBase.IDataAccessObject dalAlleCheckzuErgebnis = getDataAccessObject("AlleCheckListeZuKontrollErgebnis");
            IDataAccessLayerBase.IDataAccessObject dalSanktionsstufe = getDataAccessObject("SanktionsStufen");
            dal3.Sprache = Sprache;
            dal4.Sprache = Sprache;

            dal3.User = User;
            dal4.User = User;

            ds.Tables.Add(dal.GetDaten(param));
            ds.Tables.Add(dal2.GetDaten(param));
            ds.Tables.Add(dal3.GetDaten(param));
            ds.Tables.Add(dal4.GetDaten(param));
            ds.Tables.Add(dalDocLeitfaden.GetDaten(param));
            ds.Tables.Add(dalDocCheckliste.GetDaten(param));
            ds.Tables.Add(dalCheckzuErgebnis.GetDaten(param));
            ds.Tables.Add(dalCheckzuArt.GetDaten(param));
            ds.Tables.Add(dalAlleCheckzuArt.GetDaten(param));
            ds.Tables.Add(dalAlleCheckzuErgebnis.GetDaten(param));
            ds.Tables.Add(dalSanktionsstufe.GetDaten(param));
          
            //Leitfaden Versionsnummer updaten
            IDataAccessLayerBase.IDataAccessObject dal5 = getDataAccessObject("LeitfadenVersion");
            dal5.Sprache = Sprache;
            dal5.User = User;
            DataTable tempTabVersion = dal5.GetDaten(new string[] { param[0] });
            tempTabVersion.TableName = "hilLeitfadenVersion";

            // Clearing before merging keeps rows of a previously loaded guideline out of the
            // refreshed lookups.
            if (DsMetaDaten.Tables.Contains("hilLeitfadenVersion"))
                DsMetaDaten.Tables["hilLeitfadenVersion"].Clear();

            DsMetaDaten.Merge(tempTabVersion);


            IDataAccessLayerBase.IDataAccessObject dal6 = getDataAccessObject("SanktionsStufeZuLeitfaden");
            dal6.Sprache = Sprache;
            dal6.User = User;
            DataTable dtSanklist = dal6.GetDaten(new string[] { param[0] });
            dtSanklist.TableName = "hilSanktionsStufeZuLeitfaden";

            if (DsMetaDaten.Tables.Contains("hilSanktionsStufeZuLeitfaden"))
                DsMetaDaten.Tables["hilSanktionsStufeZuLeitfaden"].Clear();

            DsMetaDaten.Merge(dtSanklist, true, MissingSchemaAction.Add);

            IDataAccessLayerBase.IDataAccessObject dal7 = getDataAccessObject("SanktionsStufeZuLeitfadenZugeordnet");
            dal7.Sprache = Sprache;
            dal7.User = User;

            ds.Tables.Add(dal7.GetDaten(new string[] { param[0] }));


            // The first relation enforces a unique key on PK_LeitFaden and a foreign key on
            // FK_LeitFaden, so orphaned criterion rows make it throw. The second relation has no
            // constraints and accepts assignment rows whose criterion type is missing.
            ds.Relations.Add("LeitFadenKriterienart", ds.Tables["LeitFaden"].Columns["PK_LeitFaden"], ds.Tables["Kriterienart"].Columns["FK_LeitFaden"]);
            ds.Relations.Add("KriterienArtZuLeitfaden", ds.Tables["Kriterienart"].Columns["PK_Kriterienart"], ds.Tables["KriterienArtZuLeitfaden"].Columns["FK_KriterienArt"], false);
     
            // Clear keeps DsDaten's schema but drops its rows; the merges refill it with the
            // record tables and every lookup table.
            DsDaten.Clear();
            DsDaten.Merge(ds);
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            
        }
    }
}
