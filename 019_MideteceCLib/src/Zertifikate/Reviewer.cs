/*
 * Loads the Reviewer row for one organ, keeps its primary key in PK_Reviewer and writes the table
 * back inside a transaction; the metadata is an empty DataSet held in a static field shared by all
 * instances.
 */
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using System;
using System.Data;

namespace Midetec.eCLib.Zertifikate
{
	/// <summary>
	/// Summary description for Reviewer.
	/// </summary>
    public class Reviewer : eCDataLib, IDataLib
    {
        #region Members
        public const string _Reviewer = "Reviewer";
        private static DataSet _dsMeta;
        #endregion

       public Reviewer()
        {
        }

        #region MetaDaten
        override protected DataSet _DsMeta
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


        public override void GetMetaDaten()
        {
            DataSet ds = this.DsMeta = new DataSet();
         }
       #endregion

        public DataTable DtReviewer
        {
            get { return this.DsDaten.Tables[_Reviewer]; }
        }

        public Guid PK_Reviewer { get; private set; }

        #region IDataLib Members 

		/// <summary>
		/// Empty; the Guid overload is the one that loads data.
		/// </summary>
		void IDataLib.GetDaten(string[] param)
		{
         }

        public void GetDaten(Guid fk_Organ)
        {
            DataTable dt;

            dt = addDsTable(_Reviewer, new string[] { fk_Organ.ToString() });
            // Takes the first row returned; an organ with no Reviewer row makes Rows[0] throw
            // IndexOutOfRangeException.
            PK_Reviewer = (Guid)dt.Rows[0]["PK_Reviewer"];
            mergeMetadatenToDsDaten();
       }
     
         public void Update()
		{
            IDataAccessObject da = getDataAccessObject(_Reviewer, true);

			try
			{
				BeginnTran();

                // Only the first row goes through BeginEdit and EndEdit before the whole table is
                // passed to the DAO.
                DataRow row = DsDaten.Tables[_Reviewer].Rows[0];
                row.BeginEdit();
                row.EndEdit();

                    da.Update(DsDaten.Tables[_Reviewer]);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
        #endregion 
	}
}
