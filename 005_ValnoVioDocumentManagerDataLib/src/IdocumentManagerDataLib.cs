/*
 * Contract for data classes that load metadata and rows into datasets and write changes back.
 */
using System.Data;

namespace ValnoVio.DocumentManager.DataLib
{
	interface IDocumentManagerDataLib
	{
		void GetMetaDaten();
		void GetDaten(string[] param);
		void Update();

		DataSet DsDaten
		{
			get; set;
		}

		DataSet DsMetaDaten
		{
			get; set;
		}
	}
}
