/*
 * Wraps one DataRow and maps each column to a typed property. Each property reads through FieldI
 * and writes through SetFieldI, using the same literal column name in both.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.TypedObjects.DataRows
{
	public class NummerRow
	{
		public DataRow Row { get; private set; }

		public NummerRow(DataRow row)
		{
			Row = row;
		}

		/// <summary>
		/// In this wrapper, Del and both timestamps are requested as non-nullable types. The other
		/// row wrapper uses bool? for Del and DateTime? for TimeStamp.
		/// </summary>
		public Guid PK_Nummer
		{
			get => Row.FieldI<Guid>("PK_Nummer");
			set => Row.SetFieldI("PK_Nummer", value);
		}

		public Guid FK_NummerArt
		{
			get => Row.FieldI<Guid>("FK_NummerArt");
			set => Row.SetFieldI("FK_NummerArt", value);
		}

		public Guid? FK_Person
		{
			get => Row.FieldI<Guid?>("FK_Person");
			set => Row.SetFieldI("FK_Person", value);
		}

		public string Vorspann
		{
			get => Row.FieldI<string>("Vorspann");
			set => Row.SetFieldI("Vorspann", value);
		}

		public string Nummer
		{
			get => Row.FieldI<string>("Nummer");
			set => Row.SetFieldI("Nummer", value);
		}

		public bool Del
		{
			get => Row.FieldI<bool>("Del");
			set => Row.SetFieldI("Del", value);
		}

		/// <summary>
		/// Time_Stamp and TimeStamp name two distinct columns. Each property reads and writes only
		/// its own column.
		/// </summary>
		public DateTime Time_Stamp
		{
			get => Row.FieldI<DateTime>("Time_Stamp");
			set => Row.SetFieldI("Time_Stamp", value);
		}

		public DateTime TimeStamp
		{
			get => Row.FieldI<DateTime>("TimeStamp");
			set => Row.SetFieldI("TimeStamp", value);
		}

		public int FK_Client
		{
			get => Row.FieldI<int>("FK_Client");
			set => Row.SetFieldI("FK_Client", value);
		}

		public DateTime? Datum
		{
			get => Row.FieldI<DateTime?>("Datum");
			set => Row.SetFieldI("Datum", value);
		}

		public string Comment
		{
			get => Row.FieldI<string>("Comment");
			set => Row.SetFieldI("Comment", value);
		}
	}
}
