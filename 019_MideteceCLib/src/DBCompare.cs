/*
 * Exposes the MetaDatenTable query under the table name DBCompare. GetMetaDaten installs an empty
 * class-wide meta set. GetDaten loads the table and renames it so Update can find it under that
 * name. Update writes it back without a transaction.
 */
using System;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using eCDAL = Midetec.eCDal;
using Midetec.eCLib.eCLibBuilder;


namespace Midetec.eCLib
{
	/// <summary>
    /// Description of the Lib object.
	/// </summary>
	public class DBCompare : eCDataLib, IDataLib
	{
	    private static System.Data.DataSet _dsMeta = null;
	    /// <summary>
	    /// Backed by the static field, so every instance shares one meta DataSet.
	    /// </summary>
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

        public DBCompare() { }

        public override void GetMetaDaten()
        {
            base.DsMeta = new System.Data.DataSet();
            System.Data.DataSet ds = base.DsMeta;
            try
            {
            }
            catch (System.Exception exc)
            {
                throw exc;
            }

        }

        public void GetDaten(string[] param)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                // hier der Zugriff auf die Datenbank
                IDataAccessObject cmd = getDataAccessObject("MetaDatenTable");
                ds.Tables.Add(cmd.GetDaten());
                // The rename must happen before the merge, because Update looks the table up as
                // DBCompare. DsMetaDaten is not merged here.
                ds.Tables[0].TableName = "DBCompare";
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception exc)
            {
                throw exc;
            }

        }

        public void Update()
        {
            try
            {
		IDataAccessObject cmd = getDataAccessObject("MetaDatenTable");
	    		// Runs outside BeginnTran/CommitTran, so a failure is rethrown without any
	    		// rollback.
	    		cmd.Update(this.DsDaten.Tables["DBCompare"]);
            }
            catch (System.Exception exc)
            {
                throw exc;
            }

        }
	}
}
