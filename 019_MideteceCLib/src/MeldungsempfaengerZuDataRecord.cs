/*
 * Loads the notification recipients of one person, together with the rows linking recipients to
 * records of one table kind, and saves changed link rows. GetDaten stores its arguments in
 * properties that Update relies on, so it must run before Update. When several records are linked,
 * Update sets one recipient on every row before writing the table inside a transaction.
 */
namespace Midetec.eCLib
{
	using System;
	using System.Data;
	using System.Linq;

	using Midetec.Core;
	using Midetec.Core.Data;
	using ValnoVio.eCInterfaces;
	using IDataAccessLayerBase;


	public class MeldungsempfaengerZuDataRecord : eCDataLib, IDataLib
	{
		public enum TableArtEnum
		{
			Fristenmanagement = 3103069,
		}

		public const string _TableMeldungsempfaengerZuDataRecord = "MeldungsempfaengerZuDataRecord";
		public const string _TableMeldungsempfaenger = "Meldungsempfaenger";

		/// <summary>
		/// Static, so every instance shares the same metadata through the _DsMeta override.
		/// </summary>
		static DataSet _dsMeta = null;

		public Guid FK_Person { get; private set; }
		public Guid[] FK_Objekt { get; private set; }
		public TableArtEnum TableArt { get; private set; }

		protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

		public override void GetMetaDaten()
		{
			// The metadata set is created empty; this class adds no lookup tables to it.
			DataSet dsMeta = DsMeta = new DataSet();
		}

		public DataTable DtMeldungsempfaengerZuDataRecord
		{
			get
			{
				return DsDaten.Tables[_TableMeldungsempfaengerZuDataRecord];
			}
		}

		public DataTable DtMeldungsempfaenger
		{
			get
			{
				return DsDaten.Tables[_TableMeldungsempfaenger];
			}
		}

		void IDataLib.GetDaten(string[] param)
		{
		}

		public void GetDaten(Guid fkPerson, Guid[] fkObjekt, TableArtEnum tableArt)
		{
			// Stored for Update, which reads FK_Objekt to decide whether the recipients are made
			// uniform.
			FK_Person = fkPerson;
			FK_Objekt = fkObjekt;
			TableArt = tableArt;

			DataTable dt = addDsTable(_TableMeldungsempfaenger, new string[] { fkPerson.ToString() });
			// The table kind is passed as its number, e.g. Fristenmanagement gives "3103069", and
			// the record keys are joined with "|".
			DataTable dtMeldungsempfaengerZuDataRecord = addDsTable(_TableMeldungsempfaengerZuDataRecord, new string[] { Convert.ToString((int)tableArt), string.Join("|", fkObjekt) });
		}

		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_TableMeldungsempfaengerZuDataRecord, true);

			try
			{
				// With more than one record, each row whose recipient differs from the value
				// FieldWithCheck returns is set to that value.
				if (FK_Objekt.Length > 1)
				{
					var firstFkMeldungsempfaenger = DtMeldungsempfaengerZuDataRecord.FieldWithCheck<Guid>("FK_PersonMeldungsempfaenger");
					foreach (DataRow dr in DtMeldungsempfaengerZuDataRecord.Rows)
					{
						if (ConvertEx.GuidFromValue(dr["FK_PersonMeldungsempfaenger"]) != firstFkMeldungsempfaenger)
						{
							dr["FK_PersonMeldungsempfaenger"] = firstFkMeldungsempfaenger;
						}
					}
				}
				// Only the database update runs inside the transaction; on any exception it is
				// rolled back and the exception is rethrown.
				BeginnTran();
				dao.Update(DtMeldungsempfaengerZuDataRecord);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

	}
}
