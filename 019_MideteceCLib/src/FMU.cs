/*
 * Loads, defaults and saves FMU rows, and checks a person's group table for four group keys.
 * GetMetaDaten puts three helper tables into the meta set. GetDaten replaces the FMU table in
 * DsDaten, merges the lookup data in and then calls SetDefaultValues, which needs that table to
 * exist. A caller that knows the person's role calls SetDefaultValues again to make FK_CFH and
 * FK_FM required. Update writes the table in one transaction, and GetDatenHistory fills DsHistory,
 * a separate set that no other method here reads or saves.
 */
#region NameSpaces
using System;
using System.Data;
using ValnoVio.eCInterfaces;
#endregion

namespace Midetec.eCLib
{
	public class FMU : eCDataLib, IDataLib
    {
        #region Felder
        public enum CertType
        {
            SingleCert,
            MultiCert,
            GroupCert
        }

        public enum CertView
		{
            CFH,
			FMCOC
        }
        #endregion

        #region Properties
        /// <summary>
        /// Static, so every FMU instance shares one backing value behind _DsMeta, and what one
        /// instance stores there is seen by all the others.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
		{
			get { return _dsMeta ; }
			set	{_dsMeta = value;}
        }
        /// <summary>
        /// Holds the journal rows from GetDatenHistory apart from DsDaten, so Update never writes
        /// them back.
        /// </summary>
        public System.Data.DataSet DsHistory = new System.Data.DataSet();

        #endregion
        
        #region Public Sub New()
        public FMU()
		{
		}
        #endregion

        #region Public Methods

        public override void GetMetaDaten()
		{
			DsMeta = new System.Data.DataSet();
			DataSet dsMeta = DsMeta;
			try
			{
                dsMeta.Tables.Add(GetHilfsDatenLeer("OwnerShip", eCDataLib.StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDatenLeer("ForestZone", eCDataLib.StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDatenLeer("FMUOwnership", eCDataLib.StDeletedRow.Show));
            }
			catch(Exception ex)
			{
				throw ex;
			}
		}

        public void GetDaten(string fk_FMCOC, string fk_CFH)
        {
            // The order matters: the FMCOC key goes first and the CFH key second in the parameter
            // array.
            GetDaten(new string[] { fk_FMCOC, fk_CFH});
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMU");
                ds.Tables.Add(dao.GetDaten(param));
                // Clear empties the rows of every table already in DsDaten, so the merge replaces
                // the previous load instead of adding to it.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
                // With all flags false, only the plain column defaults are set and FK_CFH and
                // FK_FM keep their nullability. Role rules need a second call with the proper
                // flags.
                SetDefaultValues(false, false, false, false, null, null, null);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public void GetDatenHistory(string fk_Id)
        {
            DataSet ds = new DataSet();
            try
            {
				IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMUJournal");
				ds.Tables.Add(dao.GetDaten(new string[] { fk_Id }));
                // Only DsHistory is cleared, so loading history leaves the FMU rows in DsDaten as
                // they were.
                DsHistory.Clear();
				DsHistory.Merge(ds);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Needs the FMU table from GetDaten; a missing table or column throws here. fk_cfh and
        /// fk_fm must be Guid text in the branches that read them, or new Guid throws.
        /// </summary>
        public void SetDefaultValues(bool isGM, bool isCFH, bool isFM, bool isCOC, String fk_cfh, String fk_gm, string fk_fm)
        {
            DsDaten.Tables["FMU"].Columns["Code"].DefaultValue ="";
            DsDaten.Tables["FMU"].Columns["ID"].DefaultValue = "";
            DsDaten.Tables["FMU"].Columns["NrCFH"].DefaultValue="---";
            DsDaten.Tables["FMU"].Columns["CFH"].DefaultValue = "---";
            DsDaten.Tables["FMU"].Columns["NrFM"].DefaultValue = "---";
            DsDaten.Tables["FMU"].Columns["FM"].DefaultValue = "---";
            DsDaten.Tables["FMU"].Columns["FK_ForestZone"].DefaultValue =0;
            DsDaten.Tables["FMU"].Columns["ForestZone"].DefaultValue = "---";
            DsDaten.Tables["FMU"].Columns["FK_OwnerShip"].DefaultValue = 0;
            DsDaten.Tables["FMU"].Columns["OwnerShip"].DefaultValue = "---";
            DsDaten.Tables["FMU"].Columns["FK_FMUOwnership"].DefaultValue =0;
            DsDaten.Tables["FMU"].Columns["Anmerkung"].DefaultValue = "";
            DsDaten.Tables["FMU"].Columns["Del"].DefaultValue = 0;
			DsDaten.Tables["FMU"].Columns["RowStateID"].DefaultValue = 0;
			// DateTime.Now is read once, so every row added later gets the time of this call, not
			// the time the row was created.
			DsDaten.Tables["FMU"].Columns["TimeStamp"].DefaultValue = System.DateTime.Now;
			DsDaten.Tables["FMU"].Columns["FK_User"].DefaultValue = new Guid(Midetec.eCLib.User.PK_Person);
            // The branches are tested in order and at most one runs. For example, isGM = true with
            // isFM = true takes only this branch, and FK_FM is left as it was. isCFH on its own
            // changes nothing.
            if (isGM) 
            {
                DsDaten.Tables["FMU"].Columns["FK_CFH"].AllowDBNull = false;
                DsDaten.Tables["FMU"].Columns["FK_CFH"].DefaultValue = new Guid(fk_cfh);
            }
            else if (isFM & isCFH)
            {
                DsDaten.Tables["FMU"].Columns["FK_CFH"].AllowDBNull = false;
                DsDaten.Tables["FMU"].Columns["FK_CFH"].DefaultValue = new Guid(fk_cfh);
                DsDaten.Tables["FMU"].Columns["FK_FM"].AllowDBNull = false;
                DsDaten.Tables["FMU"].Columns["FK_FM"].DefaultValue = new Guid(fk_fm);
            }
            else if (isFM)
            {
                DsDaten.Tables["FMU"].Columns["FK_CFH"].AllowDBNull = false;
                DsDaten.Tables["FMU"].Columns["FK_FM"].AllowDBNull = false;
                DsDaten.Tables["FMU"].Columns["FK_FM"].DefaultValue = new Guid(fk_fm);
            }
        }

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FMU", true);
                // If the save fails, the transaction is rolled back and the exception goes on to
                // the caller.
                BeginnTran();
                dao.Update(DsDaten.Tables["FMU"]);
                CommitTran();
            }
            catch(Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public Boolean IsGroupManager(DataTable dtSysGruppe)
        {
            // Select returns every row that matches both conditions, and one match is enough for
            // true. The table needs FK_Gruppe and JaNein columns, or Select throws.
            DataRow[] rows = dtSysGruppe.Select("FK_Gruppe = 3017981 and JaNein = 1");
            if (rows.Length > 0) return  true;
            return false;
        }

        public Boolean IsFM_COC(DataTable dtSysGruppe)
        {
            // Same test as IsGroupManager, with a different group key.
            DataRow[] rows = dtSysGruppe.Select("FK_Gruppe = 3017978 and JaNein = 1");
            if (rows.Length > 0) return true;
            return false;
        }

       public Boolean IsCertificateHolder(DataTable dtSysGruppe)
        {
            // Same test again, with its own group key.
            DataRow[] rows = dtSysGruppe.Select("FK_Gruppe =3017972 and JaNein = 1");
            if (rows.Length > 0) return true;
            return false;
        }
        
       public Boolean IsCOC(DataTable dtSysGruppe)
        {
            // Same test, with the fourth group key.
            DataRow[] rows = dtSysGruppe.Select("FK_Gruppe =3017975 and JaNein = 1");
            if (rows.Length > 0) return true;
            return false;
        }        
        #endregion
 }
}
