/*
 * Loads the KontrollAuftragsAutoVergabe helper data as metadata, keeping it in a DataSet that all
 * instances share. GetDaten(string[]) loads nothing. Update saves DsDaten.Tables[0] inside a
 * transaction and rolls back before rethrowing when any step fails.
 */
namespace Midetec.eCLib
{
    using System;
    using System.Data;
	using IDataAccessLayerBase;
	using ValnoVio.eCInterfaces;
    using Midetec.Core;

    /// <summary>	
    /// </summary>
    public class KontrollAuftragsAutoVergabe : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static, so GetMetaDaten on any instance replaces the metadata seen by all instances.
		/// </summary>
		private static DataSet _dsMeta;

		/// <summary>
		/// 
		/// </summary>
		protected override DataSet _DsMeta
		{
			get { return eCLib.KontrollAuftragsAutoVergabe._dsMeta; }
			set
			{
				eCLib.KontrollAuftragsAutoVergabe._dsMeta = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public KontrollAuftragsAutoVergabe()
			: base()
		{
		}

		#region IDataLib Members
		/// <summary>
		/// 
		/// </summary>
		public override void GetMetaDaten() 
		{
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                // eCDataLib.StDeletedRow.Show is passed so GetHilfsDaten includes rows marked as
                // deleted.
                ds.Tables.Add(this.GetHilfsDaten("KontrollAuftragsAutoVergabe", eCDataLib.StDeletedRow.Show));
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
 		}
		/// <summary>
		/// Its try block is empty, so DsDaten is left as it was.
		/// </summary>
		public void GetDaten(string[] param)
        {
            DataSet ds = DsDaten;

            try
            {

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
		#endregion

		public void Update() 
		{
            IDataAccessObject dataAccessLayerForKontrollAuftragsAutoVergabe = this.getDataAccessObject("KontrollAuftragsAutoVergabe", true);

			try  
			{
				this.BeginnTran();
			
				// Only the first table in DsDaten is saved; any other tables are ignored here.
				dataAccessLayerForKontrollAuftragsAutoVergabe.Update(this.DsDaten.Tables[0]);
			
				this.CommitTran();
			}
			catch (System.Exception ex)
			{
				this.RollBackTran();

                throw ex;
			}
		}
	}
}
