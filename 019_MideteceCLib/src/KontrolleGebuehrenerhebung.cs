/*
 * Loads the GebuehrenErhebung data together with an article list into DsDaten and adds the
 * GebuehrenErhebungZuLizenzNehmer rows when asked. Update saves both tables together in one
 * transaction. The metadata holds the table returned by GetAlleWaehrungen.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class KontrolleGebuehrenErhebung : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public KontrolleGebuehrenErhebung()
        {
           
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetAlleWaehrungen());
        }

        public void GetDaten(string[] param)
        {
            // DsDaten is emptied first, so each call replaces every row loaded before, including
            // any GebuehrenErhebungZuLizenzNehmer rows.
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("GebuehrenErhebung");
            IDataAccessLayerBase.IDataAccessObject daAllArtikel = getDataAccessObject("GebuehrenErhebungAllArtikelToLizenzNehmer");
            DsDaten.Merge(da.GetDaten(param));
            DsDaten.Merge(daAllArtikel.GetDaten("Artikel"));
        }

        public void GetGebuehrenErhebungZuLizenzNehmer(Guid PK_GebuehrenErhebung, Guid PK_KonZertSammelauftrag, Guid PK_Person)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("GebuehrenErhebungZuLizenzNehmer");
            // Clearing before the merge keeps rows from an earlier load from piling up beside the
            // new ones.
            if (DsDaten.Tables.Contains("GebuehrenErhebungZuLizenzNehmer")) DsDaten.Tables["GebuehrenErhebungZuLizenzNehmer"].Clear();
            // Keys in order: PK_GebuehrenErhebung, PK_KonZertSammelauftrag, PK_Person.
            DsDaten.Merge(da.GetDaten(new string[] {PK_GebuehrenErhebung.ToString(),PK_KonZertSammelauftrag.ToString(),PK_Person.ToString()}));
        }

        public void Update()
        {

            IDataAccessLayerBase.IDataAccessObject daGE = getDataAccessObject("GebuehrenErhebung", true);
            IDataAccessLayerBase.IDataAccessObject daGEzu = getDataAccessObject("GebuehrenErhebungZuLizenzNehmer", true);
            try
            {
                // Both tables are written in one transaction, GebuehrenErhebung first, so a
                // failure in either one rolls back both.
                BeginnTran();
                daGE.Update(DsDaten.Tables["GebuehrenErhebung"]);
                daGEzu.Update(DsDaten.Tables["GebuehrenErhebungZuLizenzNehmer"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
            
        }

    }
}
