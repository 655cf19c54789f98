/*
 * Loads ForgottenPassword rows into DsDaten either by key parameters or by a search, and saves
 * them in one transaction. Both load methods clear DsDaten before merging, so each one replaces
 * the previous result, and neither merges lookup data. GetMetaDaten only sets a new meta set and
 * adds nothing to it.
 */
#region NameSpaces
using System;
using System.Data;
using ValnoVio.eCInterfaces;
#endregion

namespace Midetec.eCLib
{
	public class ForgottenPassword : eCDataLib, IDataLib
    {
        #region Felder

        #endregion

        #region Properties
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
		{
			get { return _dsMeta ; }
			set	{_dsMeta = value;}
        }

        #endregion
        
        #region Public Sub New()
        public ForgottenPassword()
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
            }
			catch(Exception ex)
			{
				throw ex;
			}
		}

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ForgottenPassword");
                ds.Tables.Add(dao.GetDaten(param));
                // Clear empties every table's rows first, so only this result remains.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public void GetDatenSuche(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ForgottenPassword");
                // Same flow as GetDaten, but through the accessor's search call.
                ds.Tables.Add(dao.GetDatenSuche(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ForgottenPassword", true);
                BeginnTran();
                // Looks the table up by name, so it relies on the loaded table being called
                // ForgottenPassword.
                dao.Update(DsDaten.Tables["ForgottenPassword"]);
                CommitTran();
            }
            catch(Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion
    }
}
