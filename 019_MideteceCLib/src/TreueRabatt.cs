/*
 * Loads the TreueRabatt table into DsDaten and writes its changes back in a transaction; no lookup
 * metadata is used.
 */
using System;
using System.Data;  
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// eCLib-EditTreueRabatt Klasse für Stammdaten Treurabatt
	/// </summary>
	public class TreueRabatt: eCDataLib, IDataLib
	{
		#region EigenschaftenDeklaration

		private static DataSet _dsMeta;
		#endregion
	
		#region Konstanten

		#endregion
	
		#region Variablen

		#endregion
	
		protected override DataSet _DsMeta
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
		#region Methodenaufrufe

		public override void GetMetaDaten() 
		{	
			// The metadata stays an empty DataSet.
			DsMeta = new DataSet();
			DataSet doDataSet = DsMeta;

			try 
			{
            }
			catch(Exception ex) 
			{
				throw (ex);			
			}
			
			return;
		}

		public void GetDaten(string[] param) 
		{
            DataSet doDataSet = new DataSet(); 

			try 
			{
                IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("TreueRabatt");doDataAccessObject.Sprache = Sprache;doDataAccessObject.User = User;

                doDataSet.Tables.Add(doDataAccessObject.GetDaten(param));
				
                 // Clearing first removes rows of an earlier load, since Merge would otherwise
                 // keep them.
                 DsDaten.Clear();
                 DsDaten.Merge(doDataSet);
			 }
			catch(Exception ex) 
			{
			    throw (ex);			
			}
		}

		public void Update() 
		{
			IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("TreueRabatt", true);
						
			try 
			{
				BeginnTran();
                // Saves the first table in DsDaten, which must be the TreueRabatt table merged by
                // GetDaten; a failure rolls back and rethrows.
                doDataAccessObject.Update(DsDaten.Tables[0]);
                CommitTran();
            }
			catch(Exception ex) 
			{
			    RollBackTran();
			    throw (ex);
			}
		}

		#endregion
	}
};
