/*
 * Loads and saves the ConfigFSAndEMail table through the data-access object of that name.
 * GetMetaDaten only installs an empty class-wide meta set. GetDaten replaces DsDaten with the
 * queried rows plus DsMetaDaten. Update writes the first table of DsDaten inside a transaction
 * that is rolled back on error.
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
	/// LIberies für E-Mail-Versand und Vouchersheets
	/// </summary>
	public class ConfigFSAndEMail : eCDataLib, IDataLib
	{

        /// <summary>
        /// Shared across all instances, must be synchronized for multi-threading.
        /// </summary>
	    private static System.Data.DataSet _dsMeta = null;
        /// <summary>
        /// Backed by the static field, so every instance reads and replaces the same meta DataSet.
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

        public ConfigFSAndEMail() { }

        public override void GetMetaDaten()
        {
            // No helper tables are added, so the meta set stays empty after this call.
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
                // der Zugriff auf die Datenbank
                IDataAccessObject cmd = getDataAccessObject("ConfigFSAndEMail");
                // param is passed to the query unchanged.
                ds.Tables.Add(cmd.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);

            }
            catch (System.Exception exc)
            {
                throw exc;
            }

        }

        public void Update()
        {
            IDataAccessObject cmd
                  = getDataAccessObject("ConfigFSAndEMail", true);
            try
            {
                BeginnTran();

                    // Saves whichever table comes first in DsDaten; GetDaten merges the queried
                    // table ahead of the meta tables.
                    cmd.Update(this.DsDaten.Tables[0]);

                CommitTran();
            }
            catch (System.Exception exc)
            {
                // Undoes the partial update before rethrowing.
                RollBackTran();
                throw exc;
            }

        }
	}
}
