/*
 * Reads how persons are grouped as a master with children, and runs stored procedures that refresh
 * a child's rows from its master. GetDaten(Guid) builds a TraderGroupInfo from the first row of
 * the parent query and caches it. The list overload runs that query once per person and returns
 * the results without caching them. GetChildDaten returns child ids with their names. The update
 * methods pass the master id from a TraderGroupInfo, a child id, and an origin key (plus a table
 * name for the refresh procedure) together with User.Sprache. The IDataLib members
 * GetDaten(string[]) and Update() throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.TraderGroup
{
    public class TraderGroup : eCDataLib, IDataLib
    {
        /// <summary>
        /// Set only by the single-Guid GetDaten; the list overload leaves it unchanged.
        /// </summary>
        public TraderGroupInfo TraderGroupInfo { get; set; }
        /// <summary>
        /// get data
        /// </summary>
        public TraderGroupInfo GetDaten(Guid pk_Person)
        {
            IDataAccessObject daObject = getDataAccessObject("CloneRowsTraderGroupGetParent");

            DataTable dataTable = daObject.GetDaten(new string[] { pk_Person.ToString() });

            TraderGroupInfo traderGroupInfo_ = new TraderGroupInfo();
            // Only the first row is read. An empty result throws IndexOutOfRangeException, and a
            // DBNull in a bool column throws InvalidCastException through Field<bool>.
            traderGroupInfo_.IsParent = dataTable.Rows[0].Field<bool>("IsParent");
            traderGroupInfo_.IsChild = dataTable.Rows[0].Field<bool>("IsChild");
            traderGroupInfo_.ReadOnly = dataTable.Rows[0].Field<bool>("ReadOnly");
            // Read as Guid?, so a DBNull master or child id becomes null instead of throwing.
            traderGroupInfo_.PK_PersonMaster = dataTable.Rows[0].Field<Guid?>("PK_PersonMaster");
            traderGroupInfo_.PK_PersonChild = dataTable.Rows[0].Field<Guid?>("PK_PersonChild");
            traderGroupInfo_.NameMaster = dataTable.Rows[0].Field<string>("NameMaster");

            return TraderGroupInfo = traderGroupInfo_;
        }


        public List<TraderGroupInfo> GetDaten(List<Guid> pk_Persons)
        {

            List<TraderGroupInfo> traderGroupInfos = new List<TraderGroupInfo>();
            foreach (Guid pk_Person in pk_Persons)
            {
                // A data access object is created and a query run for each person. An empty list
                // returns an empty list with no query at all.
                IDataAccessObject daObject = getDataAccessObject("CloneRowsTraderGroupGetParent");

                DataTable dataTable = daObject.GetDaten(new string[] { pk_Person.ToString() });

                TraderGroupInfo traderGroupInfo_ = new TraderGroupInfo();
                traderGroupInfo_.IsParent = dataTable.Rows[0].Field<bool>("IsParent");
                traderGroupInfo_.IsChild = dataTable.Rows[0].Field<bool>("IsChild");
                traderGroupInfo_.ReadOnly = dataTable.Rows[0].Field<bool>("ReadOnly");
                traderGroupInfo_.PK_PersonMaster = dataTable.Rows[0].Field<Guid?>("PK_PersonMaster");
                traderGroupInfo_.PK_PersonChild = dataTable.Rows[0].Field<Guid?>("PK_PersonChild");
                traderGroupInfo_.NameMaster = dataTable.Rows[0].Field<string>("NameMaster");

                traderGroupInfos.Add(traderGroupInfo_);
            }
            
            return traderGroupInfos;
        }

        public List<Tuple<Guid, string>> GetChildDaten(Guid pk_Person)
        {
            IDataAccessObject daObject = getDataAccessObject("CloneRowsTraderGroupGetChilds");

            DataTable dataTable = daObject.GetDaten(new string[] { pk_Person.ToString() });

            List<Tuple<Guid, string>> childs = new List<Tuple<Guid, string>>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                // Both columns are direct casts, so a DBNull id or name throws
                // InvalidCastException. The list keeps the order in which the query returns rows.
                childs.Add(new Tuple<Guid, string>((Guid)dataRow["FK_PersonFacility"], (string)dataRow["Name"]));
            }

            return childs;
        }


        /// <summary>
        /// update
        /// </summary>
        public void Update(TraderGroupInfo traderGroupInfo, Guid fk_PersonChild)
        {
	        // Refreshes the table named in Tablename for the PK_Origin row. PK_PersonMaster is
	        // nullable and is passed through as it is.
	        ExecuteProcedur("eCert_CloneRowsTraderGroupRefreshTableWithChild@Upd", null, new ProzedurParameter[]
	        {
		        new ProzedurParameter {Name = "@FK_PersonMaster", Value = traderGroupInfo.PK_PersonMaster },
		        new ProzedurParameter {Name = "@FK_PersonChild", Value = fk_PersonChild },
		        new ProzedurParameter {Name = "@TableName", Value = traderGroupInfo.Tablename },
		        new ProzedurParameter {Name = "@PK_Origin", Value = traderGroupInfo.PK_Origin }
	        }, Midetec.eCLib.User.Sprache);
        }
        /// <summary>
        /// update for additional Table
        /// </summary>
        public void AdditionalUpdate(TraderGroupInfo traderGroupInfo, Guid fk_PersonChild)
        {
	        // Same procedure as Update, fed from AdditionalTablename and Additional_PK_Origin so a
	        // second table can be refreshed for the same master and child.
	        ExecuteProcedur("eCert_CloneRowsTraderGroupRefreshTableWithChild@Upd", null, new ProzedurParameter[]
	        {
		        new ProzedurParameter {Name = "@FK_PersonMaster", Value = traderGroupInfo.PK_PersonMaster },
		        new ProzedurParameter {Name = "@FK_PersonChild", Value = fk_PersonChild },
		        new ProzedurParameter {Name = "@TableName", Value = traderGroupInfo.AdditionalTablename },
		        new ProzedurParameter {Name = "@PK_Origin", Value = traderGroupInfo.Additional_PK_Origin }
	        }, Midetec.eCLib.User.Sprache);
        }


        public void UpdateZertifizierungDruck(TraderGroupInfo traderGroupInfo, Guid fk_PersonChild)
        {
	        // Runs the @Del procedure with master, child and origin; unlike the refresh procedure,
	        // no table name is passed.
	        ExecuteProcedur("eCert_CloneRowsTraderGroupZertifizierungDruck@Del", null, new ProzedurParameter[]
	        {
		        new ProzedurParameter {Name = "@FK_PersonMaster", Value = traderGroupInfo.PK_PersonMaster },
		        new ProzedurParameter {Name = "@FK_PersonChild", Value = fk_PersonChild },
		        new ProzedurParameter {Name = "@PK_Origin", Value = traderGroupInfo.PK_Origin }
	        }, Midetec.eCLib.User.Sprache);
        }
        public void UpdateGruppeZuProduktInfo(TraderGroupInfo traderGroupInfo, Guid fk_PersonChild)
        {
            // Same three parameters as UpdateZertifizierungDruck, sent to the GruppeZuProduktInfo
            // procedure.
            ExecuteProcedur("eCert_CloneRowsTraderGroupGruppeZuProduktInfo@Upd", null, new ProzedurParameter[]
            {
                new ProzedurParameter {Name = "@FK_PersonMaster", Value = traderGroupInfo.PK_PersonMaster },
                new ProzedurParameter {Name = "@FK_PersonChild", Value = fk_PersonChild },
		        new ProzedurParameter {Name = "@PK_Origin", Value = traderGroupInfo.PK_Origin }
            }, Midetec.eCLib.User.Sprache);
        }
        
        /// <summary>
        /// Neither IDataLib member is supported; callers use the typed overloads.
        /// </summary>
        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        public void Update()
        {
            throw new NotSupportedException();
        }

    }
}
