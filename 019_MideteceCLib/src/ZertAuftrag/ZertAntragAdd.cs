/*
 * Prepares and saves a new certification application for a certification order. Also defines
 * ZertAuftragKeys and ZertAntragKeys, which read order and application ids from any DataRow.
 * ZertAntragAdd.GetDaten loads the master row and the per-KDL selection rows, with a child table
 * and relation beneath them. ZertAntragErstellen sets the chosen type on the master row, calls
 * Update and reads the saved row back into the keys. Update saves the master row, copies its
 * PK_ZertAntrag into the selected child rows and saves those, all in one transaction. The key
 * classes use whichever PK_ or FK_ column the row carries and default any missing optional
 * columns.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;

using IBWerkzeuge = IBusinessLayerBase.Werkzeuge.Werkzeuge;
using System.Diagnostics;

namespace Midetec.eCLib.ZertAuftrag
{
    public class ZertAntragAdd : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region constants
        #endregion

        #region table

        static DataSet _dsMeta;


        // constructors
        public ZertAntragAdd()
        {

        }

        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public override void GetMetaDaten()
        {
            // The application-type lookup is loaded with fixed arguments and stored in the
            // metadata set under the name hilZertAntragTypeCmb.
            var dsMeta = DsMeta = new DataSet();

            var dt1 = getDataAccessObject("ZertAntragTypeCmb").GetDaten("0", "1", "0");
            dt1.TableName = "hilZertAntragTypeCmb";
            dsMeta.Tables.Add(dt1);

        }

        public const string _ZertAntragAdd = "ZertAntragAdd";
        public const string _ZertAntragAddJeKDL = "ZertAntragAddJeKDL";

        public DataTable DtZertAntragAdd { get { return DsDaten.Tables[_ZertAntragAdd]; } }
        public DataTable DtZertAntragAddJeKDL { get { return DsDaten.Tables[_ZertAntragAddJeKDL]; } }

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {

        }

        #endregion

        #region get data

        public void GetDaten(Guid fk_ZertAuftrag, Guid fk_ZertAntrag)
        {
            var dt = addDsTable(_ZertAntragAdd, fk_ZertAuftrag.ToString(), fk_ZertAntrag.ToString());

            // The per-KDL rows are loaded with the same order and application ids as the master
            // row.
            GetZertAntragAddJeKDL(fk_ZertAuftrag, fk_ZertAntrag);

            mergeMetadatenToDsDaten();
        }

        public void GetZertAntragAddJeKDL(Guid fk_ZertAuftrag, Guid fk_ZertAntrag)
        {
            // Constraints stay off until the child table and the relation exist; re-enabling them
            // then validates the result.
            DsDaten.EnforceConstraints = false;

            // hole Mapping Data der Kunden
            var dtAntragJeKDL = addDsTable(_ZertAntragAddJeKDL, fk_ZertAuftrag.ToString(), fk_ZertAntrag.ToString());

            var dtZertAuftragJeKDL = Zertauftrag.createChildTable(dtAntragJeKDL, "FK_MasterZertAuftragZuKDL", "PK_ZertAuftragZuKDL");
            addDsTable(dtZertAuftragJeKDL);
            // The guard keeps repeated loads from adding a second relation with the same name,
            // which the DataSet would reject.
            if (dtAntragJeKDL.ChildRelations.Count == 0)
                dtAntragJeKDL.ChildRelations.Add(dtAntragJeKDL.TableName + "Rel", dtAntragJeKDL.Columns["PK_ZertAuftragZuKDL"], dtZertAuftragJeKDL.Columns["FK_MasterZertAuftragZuKDL"]);


            DsDaten.EnforceConstraints = true;
        }
        #endregion

        #region update data


        public void Update()
        {
            var fdAntragAdd = getDataAccessObject(_ZertAntragAdd, true);
            var fdAntragAddJeKDL = getDataAccessObject(_ZertAntragAddJeKDL, true);

            try
            {
                BeginnTran();

                // The master row is written first, so the child rows below receive the
                // PK_ZertAntrag value the master row holds after saving.
                fdAntragAdd.Update(DtZertAntragAdd);


                // setze PK bei allen untergeordneten Tabellen
                var row = DtZertAntragAdd.Rows[0];

                // Only rows with JaNein = 1 and existiert = 0 are linked and saved. For example,
                // of three child rows with JaNein/existiert 1/0, 1/1 and 0/0, only the first is
                // passed to the update. The table ZertAntragAddJeKDLChild must exist in DsDaten.
                var drs = DsDaten.Tables["ZertAntragAddJeKDLChild"].Select("JaNein = 1 and existiert = 0");
                for (int i = 0; i < drs.Length; i++)
                {
                    drs[i]["FK_ZertAntrag"] = row["PK_ZertAntrag"];
                }

                fdAntragAddJeKDL.Update(drs);

                CommitTran();

            }
            catch
            {
                RollBackTran();

                throw;
            }

        }
        #endregion


        #region Zertifikat erzeugung


        public ZertAntragKeys ZertAntragErstellen(ZertAntragKeys keys, int fk_ZertAntragType)
        {
            Debug.Assert(fk_ZertAntragType >= 0);

            // Works on the first master row, so GetDaten must have loaded one.
            var dr = DtZertAntragAdd.Rows[0];

            // The type is written and the row saved only for a non-negative type; otherwise the
            // keys are returned unchanged.
            if (fk_ZertAntragType > -1)
            {
                dr["FK_ZertAntragType"] = fk_ZertAntragType;

                Update();

                // The keys object passed in is filled from the saved row and returned; no new
                // object is created.
                keys.ReadRow(dr);

            }

            return keys;
        }

        #endregion

        #region helpers

        #endregion
    }



    /// <summary>
    /// Holds the ids of a certification order, its version, customer, person and workflow, filled
    /// either by the constructor or from a DataRow.
    /// </summary>
    public class ZertAuftragKeys
    {
        public bool isZertAntrag { get; protected set; }
        public bool hasWorkFlow { get; protected set; }
        // constructors
        public ZertAuftragKeys() { }
        public ZertAuftragKeys(Guid fk_ZertAuftrag, Guid fk_Kunde, Guid fk_Person)
        {
            FK_ZertAuftrag = fk_ZertAuftrag;
            FK_Kunde = fk_Kunde;
            FK_Person = fk_Person;
        }


        /// <summary>
        /// PK_ZertAuftrag takes precedence over FK_ZertAuftrag, so both a row from the order table
        /// and a row that only references an order fill FK_ZertAuftrag. The number, type and
        /// FK_Saison fall back to empty, 0 or Guid.Empty when their column is missing or null.
        /// FK_ZertAuftragVersion, FK_Kunde and FK_Person are read without a check, so the row must
        /// carry those columns or the indexer throws.
        /// </summary>
        public ZertAuftragKeys ReadRow(DataRow dr)
        {
            if (dr == null)
            {
                Reset();
            }
            else
            {
                isZertAntrag = false;

                DataColumnCollection coll = dr.Table.Columns;

                if (coll.Contains("PK_ZertAuftrag"))
                    FK_ZertAuftrag = IBWerkzeuge.ToGuid(dr["PK_ZertAuftrag"]);
                else
                    FK_ZertAuftrag = IBWerkzeuge.ToGuid(dr["FK_ZertAuftrag"]);

                ZertAuftragNummer = coll.Contains("ZertAuftragNummer") ? dr["ZertAuftragNummer"].ToString() : string.Empty;

                FK_ZertAuftragType = coll.Contains("FK_ZertAuftragType") &&
                                       dr["FK_ZertAuftragType"] != DBNull.Value
                                         ? dr.Field<int>("FK_ZertAuftragType")
                                         : 0;

                FK_Saison = coll.Contains("FK_Saison") &&
                            dr["FK_Saison"] != DBNull.Value
                                ? dr.Field<Guid>("FK_Saison")
                                : Guid.Empty;

                FK_ZertAuftragVersion = IBWerkzeuge.ToGuid(dr["FK_ZertAuftragVersion"]);
                FK_Kunde = IBWerkzeuge.ToGuid(dr["FK_Kunde"]);
                FK_Person = IBWerkzeuge.ToGuid(dr["FK_Person"]);

                // Workflow ids are read only when both columns exist; otherwise FK_WfInstanz,
                // FK_WfSchritt and hasWorkFlow keep their earlier values. hasWorkFlow becomes true
                // whenever the instance id is not empty.
                if (coll.Contains("FK_WfInstanz") && coll.Contains("FK_WfSchritt"))
                {
                    FK_WfInstanz = IBWerkzeuge.ToGuid(dr["FK_WfInstanz"]);
                    FK_WfSchritt = IBWerkzeuge.ToGuid(dr["FK_WfSchritt"]);

                    hasWorkFlow = FK_WfInstanz != Guid.Empty;
                }



            }
            return this;
        }

        /// <summary>
        /// Clears the number and the order, version, customer, person and workflow ids. The type,
        /// the season and the two flags keep their values.
        /// </summary>
        internal virtual ZertAuftragKeys Reset()
        {
            ZertAuftragNummer = String.Empty;
            FK_ZertAuftrag = Guid.Empty;
            FK_ZertAuftragVersion = Guid.Empty;
            FK_Kunde = Guid.Empty;
            FK_Person = Guid.Empty;

            FK_WfInstanz = Guid.Empty;
            FK_WfSchritt = Guid.Empty;

            return this;
        }

        public string ZertAuftragNummer { get; private set; }
        public Guid FK_ZertAuftrag { get; private set; }
        public Guid FK_ZertAuftragVersion { get; private set; }
        public Guid FK_Kunde { get; private set; }
        public Guid FK_Person { get; private set; }

        public Guid FK_WfInstanz { get; private set; }
        public Guid FK_WfSchritt { get; private set; }

        public int FK_ZertAuftragType { get; private set; }

        public Guid FK_Saison { get; private set; }

    }

    public class ZertAntragKeys : ZertAuftragKeys
    {

        // constructors
        public ZertAntragKeys() { }
        /// <summary>
        /// isZertAntrag is true only when the application id is not empty.
        /// </summary>
        public ZertAntragKeys(Guid fk_ZertAuftrag, Guid pk_ZertAntrag, Guid fk_Kunde, Guid fk_Person)
            : base(fk_ZertAuftrag, fk_Kunde, fk_Person)
        {

            FK_ZertAntrag = pk_ZertAntrag;
            isZertAntrag = FK_ZertAntrag != Guid.Empty;
        }

        /// <summary>
        /// Clears the application fields first, then the order fields through the base Reset.
        /// </summary>
        internal override ZertAuftragKeys Reset()
        {
            FK_ZertAntrag = Guid.Empty;
            ZertAntragNummer = String.Empty;
            FK_ZertAntragType = 0;
            ZertAntragType = String.Empty;
            Eingereicht = false;
            Abgeschlossen = false;

            return base.Reset();
        }

        /// <summary>
        /// Hides rather than overrides the base ReadRow, so it runs only when called through a
        /// ZertAntragKeys reference. The base call sets isZertAntrag to false, and this method then
        /// sets it back to true. Unlike the base, it prefers FK_ZertAntrag over PK_ZertAntrag.
        /// </summary>
        public ZertAuftragKeys ReadRow(DataRow dr)
        {
            if (dr == null)
            {
                Reset();
            }
            else
            {
                base.ReadRow(dr);

                isZertAntrag = true;

                DataColumnCollection coll = dr.Table.Columns;

                FK_ZertAntrag = Guid.Empty;

                if (coll.Contains("FK_ZertAntrag"))
                    FK_ZertAntrag = IBWerkzeuge.ToGuid(dr["FK_ZertAntrag"]);
                else
                    if (coll.Contains("PK_ZertAntrag"))
                        FK_ZertAntrag = IBWerkzeuge.ToGuid(dr["PK_ZertAntrag"]);
                    else
                    {
                        FK_ZertAntrag = Guid.Empty;

                        Debug.Fail("es wurde keine PK_ZertAntrag Spalte ermittelt");
                    }

                ZertAntragNummer = coll.Contains("ZertAntragNummer") ? dr["ZertAntragNummer"].ToString() : string.Empty;

                FK_ZertAntragType = coll.Contains("FK_ZertAntragType") &&
                                   dr["FK_ZertAntragType"] != DBNull.Value
                                       ? dr.Field<int>("FK_ZertAntragType")
                                       : 0;

                ZertAntragType =coll.Contains("ZertAntragType") ? dr["ZertAntragType"].ToString() : string.Empty;

                // Without an eingereicht or abgeschlossen column, the application counts as
                // submitted and closed (true).
                Eingereicht = coll.Contains("eingereicht") ? dr.Field<bool>("eingereicht") : true;

                Abgeschlossen = coll.Contains("abgeschlossen") ? dr.Field<bool>("abgeschlossen") : true;

                Debug.Assert(FK_ZertAntrag != Guid.Empty);
            }
            return this;
        }

        public bool Eingereicht { get; private set; }
        public bool Abgeschlossen { get; private set; }

        public Guid FK_ZertAntrag { get; private set; }
        public string ZertAntragNummer { get; private set; }

        public int FK_ZertAntragType { get; private set; }
        public string ZertAntragType { get; private set; }

    }
}
