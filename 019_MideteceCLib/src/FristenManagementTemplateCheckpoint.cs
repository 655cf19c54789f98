/*
 * Loads guideline and checkpoint tables and keeps, for each guideline key, a copy of its
 * checkpoint table in a dictionary. GetGuidelineCheckpoints fills the cache on first request and
 * serves later requests from it until ClearCache empties it.
 */
namespace Midetec.eCLib
{
	using System;
	using Midetec.Core;
	using System.Collections.Generic;
	using System.Data;
	using ProzedurAdapter = Midetec.eCLib.ProzedurAdapter;
	using ValnoVio.eCInterfaces;
	using IDataAccessLayerBase;

	public class FristenManagementTemplateCheckpoint : eCDataLib, IDataLib
	{
		/// <summary>
		/// Copies are stored, so later loads into the shared checkpoint table leave cached entries
		/// unchanged.
		/// </summary>
		private Dictionary<Guid, DataTable> CheckpointCache = new Dictionary<Guid, DataTable>();

		private const string STR_FristenManagementTemplateGuidelines = "FristenManagementTemplateGuidelines";
		private const string STR_FristenManagementTemplateCheckpoint = "FristenManagementTemplateCheckpoint";

		public void GetDaten()
		{
			IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(STR_FristenManagementTemplateGuidelines);
			addDsTable(STR_FristenManagementTemplateGuidelines, new string[0]);
		}

		public void GetDaten(Guid Pk_Leitfaden)
		{
			addDsTable(STR_FristenManagementTemplateCheckpoint, STR_FristenManagementTemplateCheckpoint, true, false, new string[] {
				GuidEx.ToSelParamStr(Pk_Leitfaden)
			});

			// Dictionary.Add throws for a key already present, so calling this directly twice for
			// one guideline fails; GetGuidelineCheckpoints checks the cache first.
			CheckpointCache.Add(Pk_Leitfaden, Daten.Tables[STR_FristenManagementTemplateCheckpoint].Copy());
		}

		public void GetDaten(string[] param)
		{
			throw new NotSupportedException();
		}

		public void Update()
		{
			throw new NotSupportedException();
		}

		public DataTable GetGuidelineCheckpoints(Guid Pk_Leitfaden)
		{
			string cacheName = string.Format("{0}_{1}", STR_FristenManagementTemplateCheckpoint, Pk_Leitfaden.ToString());
			// On a miss the data is loaded and cached; every later call returns the same DataTable
			// instance.
			if (!CheckpointCache.ContainsKey(Pk_Leitfaden))
			{
				GetDaten(Pk_Leitfaden);
			}

			return CheckpointCache[Pk_Leitfaden];
		}

		public void ClearCache()
		{
			CheckpointCache.Clear();
		}
	}
}
