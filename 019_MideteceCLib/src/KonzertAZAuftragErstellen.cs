using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class KonzertAZAuftragErstellen : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static backing field, so every instance of this class shares one metadata DataSet;
		/// assigning DsMeta on any instance replaces it for all.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		public KonzertAZAuftragErstellen()
		{
			
		}
      
        public override void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
			DataSet pDsMeta = DsMeta;	

		}

		public void GetDaten(string[] param)
		{
         
		}
		
		public void Update()
		{
			try
			{
				// A commit that throws is rolled back and the exception is passed on
				// to the caller.
				CommitTran();
			}
			catch 
			{
				RollBackTran();
				throw;
			}
		}

		public  string FillAZAuftrag(string []param)
		{
			AZAuftrag aZAuftrag = new AZAuftrag();
			return aZAuftrag.FillAZAuftrag(param);
		}
	}
}
