/*
 * Holds a person's assignments to system groups in one table named SystemGruppe and can switch
 * assignments on. AddSystemGruppeZuPerson reloads that table for one person, marks the matching
 * group rows and calls Update. Update writes the table in a transaction and, in a web application,
 * stores a freshly read page table for the person in the ticket. The static
 * GetGruppenPKFromPK_Person reads one group's FK value through a separate query on a new instance.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Kapselt die Zuordnungen der Person zu den Gruppen 
    /// </summary>
    public class SystemGruppe : eCDataLib, IDataLib
    {
        public const string SYSTEMGRUPPE = "SystemGruppe";
        #region private
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion private

        /// <summary>
        /// Constructor
        /// </summary>
        public SystemGruppe()
        {
        }

        public SystemGruppe(DataSet daten)
        {
            Daten = daten;
        }

        public override void GetMetaDaten()
        {
        }

        /// <summary>
        /// Gibt die Systemgruppen zurück
        /// </summary>
        public DataTable DtSystemGruppen
        {
            get { return DsDaten.Tables[SYSTEMGRUPPE]; }
        }

        public void GetDaten(string[] param)
        {
            addDsTable(SYSTEMGRUPPE, SYSTEMGRUPPE, true, false, param);
        }

        public void GetDaten(Guid PK_Person, bool ingnoreClient = true)
        {            
            // The person key goes first, a fixed "0" second and the flag as text third, e.g.
            // "True" for the default.
            addDsTable(SYSTEMGRUPPE, SYSTEMGRUPPE, true, false, new string[] { PK_Person.ToString(), "0", ingnoreClient.ToString() });
        }

        public void Update()
        {
            //Stellt die Änderung in die Datenbank
            try
            {
                IDataAccessObject doStatus = getDataAccessObject(SYSTEMGRUPPE, true);
                BeginnTran();
                doStatus.Update(DtSystemGruppen);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
            // Runs only after a successful commit; if there is at least one row, the first row's
            // FK_Person selects whose page table is stored under "__PageZuContextZuPerson".
            if (ApplicationSettings.IsWebApp && DsDaten.Tables[0].Rows.Count > 0)
                BusinessLayerBase.BusinessBaseObject.Ticket["__PageZuContextZuPerson"] = PageZuContextZuPerson(DsDaten.Tables[0].Rows[0]["FK_Person"].ToString());
        }

        public DataTable PageZuContextZuPerson(string fkPerson)
        {
            // The group table is loaded first only when nothing is loaded yet; the page table
            // itself is fetched anew on every call.
            if (DsDaten == null || DsDaten.Tables.Count == 0)
                GetDaten(new string[] { fkPerson });
            IDataAccessObject doPagesZuContextPerson = getDataAccessObject("PageZuContextZuPerson");
            return doPagesZuContextPerson.GetDaten(new string[] { fkPerson });
        }

        public DataTable SystemGruppePerson(string fkPerson)
        {
            return getDataAccessObject("SystemGruppePerson").GetDaten(new string[] { fkPerson }, SYSTEMGRUPPE);
        }

        public bool AddSystemGruppeZuPerson(Guid fkPerson, bool ignoreClient, params SystemGruppenEnum[] gruppen)
        {
            this.GetDaten(fkPerson, ignoreClient);
            bool changed = false;            
            DataTable dtGruppen = this.DtSystemGruppen;
            for (int i = 0; i < gruppen.Length; i++)
            {
                // With ignoreClient false only unset rows match, e.g. a group value of 5 gives
                // "FK_Gruppe = 5 and JaNein = false"; with ignoreClient true the JaNein test is
                // dropped, so a row that is already set still counts as a change.
                string filter = string.Format("FK_Gruppe = {0} and JaNein = false", (int)gruppen[i]);                
                if (ignoreClient)
                    filter = string.Format("FK_Gruppe = {0}", (int)gruppen[i]);
                
                DataRow[] rows = dtGruppen.Select(filter); 
                // A group is set only when exactly one row matches; no match, or several matches,
                // leave it untouched.
                if (rows.Length == 1)
                {
                    rows[0]["JaNein"] = true;
                    changed = true;
                }
            }

            if (changed)
                this.Update();
            return changed;
        }

        public static string GetGruppenPKFromPK_Person(string pk_Person, SystemGruppenEnum gruppe)
        {
            SystemGruppe gruppen = new SystemGruppe();
            using (DataTable dts = gruppen.SystemGruppePerson(pk_Person))
            {
                // Making FK_Gruppe the primary key lets Rows.Find look up the enum value;
                // duplicate groups make this assignment throw, and a missing group returns null.
                dts.PrimaryKey = new DataColumn[] { dts.Columns["FK_Gruppe"] };
                DataRow dr = dts.Rows.Find((int)gruppe);
                if (dr != null)
                    return dr["FK"].ToString();
            }

            return null;
        }
    }
}
