/*
 * Base class for this library's business objects. A static constructor runs Factory.Init once,
 * before the class is first used. Every data access object is then built against
 * DBConnectionInfo.ConnectionString. User and Sprache come from the shared Ticket. The FillDaten
 * overloads pass their search values as strings to the base FillDaten and always use the flags
 * false and true.
 */
using System.Data;
using BusinessLayerBase;
using Midetec.eCDal;
using IBusinessLayerBase.Authentication;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using System;

namespace Midetec.eCLib
{
	/// <summary>
	/// Base for the business objects of this library; binds them to the "Midetec.eCDal" data layer
	/// and the connection string from DBConnectionInfo.
	/// </summary>
	public class ECertBaseObject : BusinessBaseObject
	{
		static ECertBaseObject()
		{
			// The runtime runs this once per application domain, before any ECertBaseObject member
			// or subclass instance is used.
			Factory.Init();
		}

		/// <summary>
		/// Liefert den Namen des Datenlayers
		/// </summary>
		protected override string DataLayerName
		{
			get
			{
				return "Midetec.eCDal";
			}
		}

		protected ECertBaseObject() : base() { }

        protected ECertBaseObject(string objectName)
            : base(objectName) 
        { }

		protected ECertBaseObject(string[] objectName)
            : base(objectName) 
        { }



        protected override IDataAccessObject getDataAccessObject(string dataAccessObjectName)
		{
            // The connection string is read on each call, so a change to DBConnectionInfo applies
            // to the next data access object built.
            return GetDataAccessObject(DBConnectionInfo.ConnectionString, dataAccessObjectName);
		}

        protected override IDataAccessObject getDataAccessObject(string dataAccessObjectName, bool sp_Update)
        {
            return GetDataAccessObject(DBConnectionInfo.ConnectionString, dataAccessObjectName, sp_Update);
        }

        public String User
        {
            get
            {
                // Returns null when no ticket is set; otherwise it returns the key of the ticket's
                // user.
                return Ticket == null ? null : Ticket.User.PK_User;
            }
        }

        public String Sprache
        {
            get
            {
                return Ticket == null ? null : Ticket.User.Sprache;
            }
        }

        //Nicht löschen, kann für Lookups verwendet werden
        public DataTable FillDaten(string dataTable, Guid pk, SearchMethod sm = SearchMethod.Equal)
        {
            // The Guid becomes the single search value in its string form; the search method
            // defaults to Equal.
            return base.FillDaten(getDataAccessObject(DALName.Daten, dataTable), dataTable, new[] { pk.ToString() }, false, true, sm);
        }

        public DataTable FillDaten(string dataTable, Guid pk, SearchMethod sm, string optionalTableName)
        {
            return base.FillDaten(getDataAccessObject(DALName.Daten, dataTable), dataTable, new[] { pk.ToString() }, false, true, sm, optionalTableName);
        }

        public DataTable FillDaten(string dataTable, string[] val, SearchMethod sm = SearchMethod.Equal)
        {
            return base.FillDaten(getDataAccessObject(DALName.Daten, dataTable), dataTable, val, false, true, sm);
        }

        public DataTable FillDaten(string dataTable, string[] val, SearchMethod sm, string optionalTableName)
        {
            return base.FillDaten(getDataAccessObject(DALName.Daten, dataTable), dataTable, val, false, true, sm, optionalTableName);
        }
    }
}
