/*
 * Holds a person's form data plus a lock record. GetDaten rebuilds DsDaten with the
 * PersonSubFormFormulare and PersonZuUser tables. SetBlockPersonForm saves a PersonZuUser row
 * linking the person to the current user and machine, and DelBlockPersonForm deletes that row
 * again. Because the lock key is kept in an instance field, one instance must call GetDaten, then
 * SetBlockPersonForm, then DelBlockPersonForm.
 */
using System;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// handelt und verwendet Personen
    /// </summary>
    public class PersonMain : 
        eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Statisches DataSet für Metadaten der Klasse
        /// </summary>
		private static System.Data.DataSet _dsMeta;
        /// <summary>
        /// Key of the lock row written by the last SetBlockPersonForm call. It is Guid.Empty until
        /// then, so DelBlockPersonForm finds no row and deletes nothing.
        /// </summary>
        private Guid PK_BlockUser;

        protected override System.Data.DataSet _DsMeta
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
        /// <summary>
        /// Konstruktor
        /// </summary>
        public PersonMain()
        {

        }

        public override void GetMetaDaten()
        {

            DsMeta = new System.Data.DataSet();
            DsMeta.EnforceConstraints = false;
            
        }

        public void GetDaten()
        {
            // A one-element array whose only entry is null, so the PersonZuUser query receives
            // Guid.Empty and null.
            GetDaten(new string[1]);
        }

        public void GetDaten(String[] param)
        {

            // Reset drops tables as well as rows. Without it, a second call would make the
            // Tables.Add calls below throw a duplicate-name error.
            this.DsDaten.Reset();

            IDataAccessObject DaoPersonSubFormFormulare = getDataAccessObject("PersonSubFormFormulare");
            IDataAccessObject DaoPersonZuUser = getDataAccessObject("PersonZuUser");
            
            this.DsDaten.Tables.Add(DaoPersonSubFormFormulare.GetDaten(param));
            // param[0] is read here, so param must hold at least one element; an empty array
            // throws.
            this.DsDaten.Tables.Add(DaoPersonZuUser.GetDaten(new String[2] { Guid.Empty.ToString(), param[0] }));

        }

        /// <summary>
        /// Personsubform zum Bearbeiten blockieren
        /// </summary>
        /// <param name="PK_Person"></param>
        /// <returns></returns>
        public Guid SetBlockPersonForm(Guid PK_Person)
        {
           
            // Needs the PersonZuUser table loaded by GetDaten. Before that, the table lookup
            // returns null and this line throws.
            System.Data.DataRow PersonZuUser =  DsDaten.Tables["PersonZuUser"].NewRow();
            PK_BlockUser = Guid.NewGuid();     
            PersonZuUser["PK_PersonZuUser"] = PK_BlockUser;
            PersonZuUser["FK_Person"] = PK_Person; 
            PersonZuUser["FK_User"] = new Guid(Midetec.eCLib.User.PK_Person);
            PersonZuUser["ComputerName"] = Midetec.eCLib.User.ComputerInfo.ComputerName;
            PersonZuUser["UserDomainName"] = Midetec.eCLib.User.ComputerInfo.ComputerDomain;
            PersonZuUser["UserName"] = Midetec.eCLib.User.ComputerInfo.ComputerUser;
            

            DsDaten.Tables["PersonZuUser"].Rows.Add(PersonZuUser);
            
            IDataAccessObject DaoPersonZuUser = getDataAccessObject("PersonZuUser",false);
            // Saved at once and outside any BeginnTran call, so the lock row is already in the
            // database when this method returns.
            DaoPersonZuUser.Update(DsDaten.Tables["PersonZuUser"]);
            return PK_BlockUser;
        }

        /// <summary>
        /// löscht den temporären Datensatz zum Blockieren der Personsubform
        /// </summary>
        public void DelBlockPersonForm()
        {

            if (DsDaten.Tables["PersonZuUser"].Rows.Count > 0)
            {
                // Rows.Find searches by primary key and matches the PK_PersonZuUser value set in
                // SetBlockPersonForm.
                System.Data.DataRow drPersonZuUser = DsDaten.Tables["PersonZuUser"].Rows.Find(PK_BlockUser);
                if (drPersonZuUser != null)
                {
                    drPersonZuUser.Delete();

                    IDataAccessObject DaoPersonZuUser = getDataAccessObject("PersonZuUser",false);
                    DaoPersonZuUser.Update(DsDaten.Tables["PersonZuUser"]);
                }
            }
        }

        /// <summary>
        /// Prüft ob Mandantenänderung für bestehende Person erlaubt ist
        /// </summary>
        /// <param name="PK_Person"></param>
        /// <returns></returns>
        public bool IsMandantValid(Guid PK_Person)
        {
            // The scalar result is unboxed to bool, so a null or DBNull result throws instead of
            // returning false.
            return (bool)this.ExecuteProcedurScalar("eCert_PersonZuMandantCheck@Sel", new ProzedurParameter("@PK_Person", PK_Person), new ProzedurParameter("@FK_Client",Midetec.eCLib.User.FK_Client));
        }

        /// <summary>
        /// Speichert Datensatz
        /// </summary>
        public void Update()
        {   
            try
            {
                IDataAccessObject DaoPersonSubForm = getDataAccessObject("Person",true);

                this.BeginnTran();
                DaoPersonSubForm.Update(this.DsDaten.Tables["Person"]);
                this.CommitTran();

            }
            catch
            {
                // Undoes the open transaction before rethrowing; the bare throw keeps the original
                // stack trace.
                this.RollBackTran();
                throw;
            }

        }
    }
}
