/*
 * Loads the UmsatzVerteilung table into DsDaten, with a Jahr list and the Kostentraeger lookup as
 * metadata, and saves its changes in one transaction.
 */
using System;
using System.Data;  
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// eCLib-UmsatzVerteilung Klasse für Stammdaten UmsatzVerteilung
	/// </summary>
	public class UmsatzVerteilung: eCDataLib, IDataLib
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
			DsMeta = new DataSet();
			DataSet doDataSet = DsMeta;

			IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("ReJahr");
			// ReJahr gets a one-element array whose element is null, and its result is renamed
			// Jahr before it is added.
			DataTable dt = doDataAccessObject.GetDaten(new string[1]);
			dt.TableName = "Jahr";
			doDataSet.Tables.Add(dt);
			
			doDataSet.Tables.Add(GetAlleKostentraeger("Kostentraeger", true));

			return;
		}

		public void GetDaten(string[] param) 
		{
            DataSet doDataSet = new DataSet(); 

			try 
			{
				IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("UmsatzVerteilung");
                doDataSet.Tables.Add(doDataAccessObject.GetDaten(param));
				
                // Clearing first removes rows of an earlier load, since Merge would otherwise keep
                // them.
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
            IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("UmsatzVerteilung", true);
			try 
			{
			    BeginnTran();
                doDataAccessObject.BatchSize = 1;
                // Writes the first DsDaten table, which GetDaten fills with UmsatzVerteilung; on
                // failure the transaction is rolled back and the exception rethrown.
                doDataAccessObject.Update(DsDaten.Tables[0]);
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
};
