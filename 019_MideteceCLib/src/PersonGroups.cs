using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Soap;
using System.Xml.Serialization;
using BusinessLayerBase;
using Midetec.Core.Data;



namespace Midetec.eCLib
{
    public class PersonGroups:eCDataLib
    {

        public const string DataTableName = "PersonGroups";
        public DataTable DtPersonGroups
        {
            get { return base.Daten.Tables[DataTableName]; }
        }

        public Guid LastSearchFkPageZuContext { get; private set; }
        public Guid LastSearchFkPerson { get; private set; }

        /// <summary>
        /// The keys are kept so callers can tell which page context and person the loaded rows
        /// belong to.
        /// </summary>
        public void GetDaten(Guid fkPageZuContext, Guid fkPerson)
        {
            LastSearchFkPageZuContext = fkPageZuContext;
            LastSearchFkPerson = fkPerson;
            FillDaten(DataTableName, new string[] { fkPageZuContext.ToString(), fkPerson.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Exact
                                   );
        }

        #region Methods
        /// <summary>
        /// Add a list of Guids to the DtPersonGroups table.
        /// </summary>
        /// <param name="liPkGruppeZuPersonId">A list of Guids of the PK_GruppeZuPerson to add</param>
        public void AddAndSaveGroups(List<Guid> liPkGruppeZuPersonId)
        {
            //Check if list is empty  
            if (liPkGruppeZuPersonId == null || liPkGruppeZuPersonId.Count == 0) return;
            //Set all rows with a guid in the list to selected = true
            foreach (Guid guidId in liPkGruppeZuPersonId)
            {
                // Rows.Find needs a primary key on the table, so the loaded table is expected to
                // be keyed by PK_GruppeZuPerson.
                DataRow dr = DtPersonGroups.Rows.Find(guidId);
                //selected property is stored on MainMandant row only, save this row only
                if (dr != null &&
                    dr.FieldI<bool>("Selected", false) == false &&
                    dr.FieldI<bool>("MeinMandant", false) == true)
                    dr.SetFieldI("Selected", true, false);
            }

            // Update always runs, even when no row changed, and it also saves any other pending
            // edits.
            this.Update();
        }
        /// <summary>
        /// Remove a list of Guids to the DtPersonGroups table.
        /// </summary>
        /// <param name="liPkGruppeZuPersonId">A list of guids of the PK_GruppeZuPerson to remove</param>
        public void RemoveAndSaveGroups(List<Guid> liPkGruppeZuPersonId)
        {
            //Check if list is empty  
            if (liPkGruppeZuPersonId == null || liPkGruppeZuPersonId.Count == 0) return;
            //Set all rows with a guid in the list to selected = false
            foreach (Guid guidId in liPkGruppeZuPersonId)
            {
                //Find the right row
                DataRow dr = DtPersonGroups.Rows.Find(guidId);
                //selected property is stored on MainMandant row only, save this row only
                //also we only allow to delete groups with allow flag on


                if (dr != null &&
                    dr.FieldI<bool>("Selected", false) == true &&
                    dr.FieldI<bool>("MeinMandant", false) == true &&
                    dr.FieldI<bool>("AllowDel", false) == true)
                    dr.SetFieldI("Selected", false, false);
            }

            // Groups can only be removed when AllowDel is set, so ids of protected groups are
            // skipped silently without an error.
            this.Update();
        }


        #region Private Helper Methods
        /// <summary>
        /// All pending changes of DtPersonGroups are written in one transaction; on failure they
        /// are rolled back and the exception is rethrown.
        /// </summary>
        public void Update()
        {

            this.BeginnTran();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableName, true);
                dao.Update(this.DtPersonGroups);
                this.CommitTran();
            }
            catch (Exception)
            {
                this.RollBackTran();
                throw;
            }
        }
        #endregion
        #endregion
    }
}
