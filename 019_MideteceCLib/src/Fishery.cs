/*
 * Handles fishery records. GetMetaDaten fills a static, shared meta set with lookup tables,
 * including the control-body codes in hilCodeKST. GetDaten loads the Fishery table and its client
 * links (FisheryClientZuFishery) into DsDaten and merges the meta set in. CreateNewRecord builds a
 * new fishery row with a generated number. Update, SaveUOC and the client add and delete methods
 * each save in their own transaction. IsCBMember runs a check on first use and caches the result.
 * FK_KontrollStelle is filled only when that check finds a control body.
 */
using System;
using System.Data;
using System.IO;
using Midetec.eCDal;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using IBusinessLayerBase.Authentication;
using Midetec.eCLib.eCLibBuilder;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Objekt für den Ticketservice
    /// </summary>
    public class Fishery : eCDataLib, IDataLib
    {
        public DataTable DtFishery
        {
            get
            {
                // Returns null until GetDaten or CreateNewRecord has put the Fishery table into
                // DsDaten.
                return DsDaten.Tables[TABLENAME];
            }
        }

        public DataTable DtFisheryClient
        {
            get
            {
                return DsDaten.Tables[TABLENAME_CLIENTS];
            }
        }

        public Guid FKPersonKontrollstelle { get; set; }

        /// <summary>
        /// Cache for IsCBMember: null means not yet checked; checkForCB sets it to "true" or
        /// "false".
        /// </summary>
        String isCBMember = null;
        /// <summary>
        /// does this member belongs to CB and shows the FSC-Link
        /// </summary>
        public bool IsCBMember
        {
            get
            {
                bool val = false;
                // While the cache is null, TryParse fails, so the first access queries the
                // database and later accesses use the cached value.
                if (bool.TryParse(isCBMember, out val))
                    return val;
                return checkForCB();
            }
        }

        String kst = null;
        /// <summary>
        /// the CBContact, if the Fishery dataset belongs to
        /// </summary>
        public string FK_KontrollStelle
        {
            get
            {
                // Stays null until IsCBMember has run checkForCB and found a row with a control
                // body.
                return kst;
            }
        }

        public static string OBJEKT = "Fishery";
        public static string FISHERY_ALL = "FisheryAll";
        public static string TABLENAME = "Fishery";
        public static string TABLENAME_CLIENTS = "FisheryClientZuFishery";


        public static string PK_KDL_FISHERY = "F680E86F-61DD-4127-A741-A1FF3BD7A77B";

        //------------------------------------
        //STATIC
        //------------------------------------

        #region submethodes - static

        private static DataSet _dsMeta;

        #endregion submethodes - static


        #region objektspezifisch - static

        #endregion objektspezifisch - static

        //------------------------------------
        //Properties
        //------------------------------------

        #region Properties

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

        #endregion Properties

        //------------------------------------
        //NON-STATIC
        //------------------------------------

        #region Constructors

        public Fishery() : base() { }

        public Fishery(DataSet daten) : this() { Daten = daten; }

        #endregion Constructors

        #region submethodes - non static

        #endregion submethodes - non static

        #region abstract methods

        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();

            IDataAccessObject myObject = getDataAccessObject(OBJEKT);

            DataSet ds = DsMeta;

            //database: fisherygeartype
            ds.Tables.Add(GetHilfsDatenLeer("FisheryGearType", StDeletedRow.Hide));


            //database: fisheryregion
            ds.Tables.Add(GetHilfsDatenLeer("FisheryRegion", StDeletedRow.Show));

            ds.Tables.Add(GetHilfsDatenLeer("CFHWorkflowProcess", StDeletedRow.Show));

            ds.Tables.Add(GetHilfsDatenLeer("UOCStatus", StDeletedRow.Show));

            //database: Zertstatus
            ds.Tables.Add(GetHilfsDaten("Zertstatus", StDeletedRow.Show));

            IDataAccessObject kulturStammSuche = getDataAccessObject("KulturStammSuche");
            ds.Tables.Add(kulturStammSuche.GetDaten(new[] { //Code, Name, pk_kulturstammkategorie, tablename, language
												null,null, "0", "0", "0"}));

            IDataAccessObject personSuche = getDataAccessObject("PersonSuche");
            ds.Tables.Add(personSuche.GetDaten(new[]{ //Name,PK_AdresseArt, Kontrollstelle, FBOStatus, top(Count), language
           "", "65", "false", "false","1", null})); //Adressart 65 ist Fischerei

            DataSet tmp = new DataSet();
            // Adds a small inferred table "tmp" with string columns pk and t and three rows, the
            // first with an empty key; it is merged into the meta set as a choice list.
            tmp.ReadXml(new StringReader(
                "<r>" +
                "<tmp pk='' t='---'/>" +
                "<tmp pk='CB' t='CB'/>" +
                "<tmp pk='MSC' t='MSC'/>" +
                "</r>"));
            ds.Merge(tmp);

            ds.Tables.Add(GetHilfsDatenLeer("CFHKonZertStatus", StDeletedRow.Show));

            // GetHilfsDatenLeer stores the lookup under the name "hilCFHKonZertStatus"; the copy
            // is a separate public list and leaves the original intact.
            var publicStatus = ds.Tables["hilCFHKonZertStatus"].Copy();

            publicStatus.TableName = "hilCFHKonZertStatusPublic";
            foreach (DataRow r in publicStatus.Rows)
            {
                // Only rows with PK_ST 0, 3021463 or 3021465 survive, and 3021465 is shown as
                // "Suspended"; every other row is marked deleted.
                if (r["PK_ST"].ToString() != "0" && r["PK_ST"].ToString() != "3021463" && r["PK_ST"].ToString() != "3021465") 
                    r.Delete();
                else if (r["PK_ST"].ToString() == "3021465")
                    r["Bezeichnung"] = "Suspended";
            }
            // AcceptChanges removes the rows marked deleted, so the public table holds only the
            // kept rows.
            publicStatus.AcceptChanges();
            ds.Tables.Add(publicStatus);

            // The code table is added last; checkForCB later sets a row filter on it.
            ds.Tables.Add(loadKST());
        }

        public void GetDatenClients(Guid pkpersonFishery)
        {
            // Loads the client links of one fishery, selected by the fishery person's key.
            addDsTable(TABLENAME_CLIENTS, new[] { pkpersonFishery.ToString() });
        }

        public void GetDaten(string[] param)
        {
            // Both tables are filled with the same parameters before the meta tables are merged
            // in.
            FillDaten(TABLENAME, param);
            FillDaten(TABLENAME_CLIENTS, param);
            mergeMetadatenToDsDaten();
        }

        public void GetDatenSuche(string[] param)
        {
            IDataAccessObject myObject = getDataAccessObject(OBJEKT);
            DsDaten.Clear();

            DataTable ft = myObject.GetDatenSuche(param);
            DsDaten.Merge(ft);
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            IDataAccessObject myObject = getDataAccessObject(OBJEKT, true);

            try
            {
                // Only the first Fishery row is normalised; the code expects exactly one record to
                // be loaded.
                var r = DsDaten.Tables[OBJEKT].Rows[0];

                foreach (string field in new[] { "Longitude", "Latitude", "Accuracy" })
                {
                    if (!string.IsNullOrEmpty(StringFromColumn(r, field)))
                    {
                        // The value is cut to 12 characters, divided by 10 until its absolute
                        // value is at most 360, then cut to 12 characters again; "4512.5" gives
                        // 4512.5, then 451.25, then 45.125.
                        decimal v = Convert.ToDecimal(r[field].ToString().Substring(0, Math.Min(12, r[field].ToString().Length)));
                        while (v * Math.Sign(v) > 360) v /= 10;

                        r[field] = Convert.ToDecimal(v.ToString().Substring(0, Math.Min(12, v.ToString().Length)));
                    }
                }

                // The transaction starts only after normalisation, so only the database write
                // takes part in it.
                BeginnTran();
                myObject.Update(DsDaten.Tables[OBJEKT]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

		public Guid CreateNewRecord(Guid fkPersonKST)
		{
			IDataAccessObject myObject = getDataAccessObject(OBJEKT);
			DsDaten.Clear();

			// Querying with a freshly generated key serves to get the table's columns for the new
			// row.
			DataTable dt = myObject.GetDaten(new[] {Guid.NewGuid().ToString() });

			DataRow r = newRow(dt);
			
			Guid pk_person = Guid.NewGuid();

			var builder = new eCLibBuilder.eCLibBuilder();
			// The next fishery number comes from the NewNumber object; the first returned row's Nr
			// is used.
			IDataLib el = builder.Create("NewNumber");
			el.GetDaten(new[] {"FisheryNumber" , "3041484"});

			r["PK_Person"] = pk_person;
			// A new record starts with Total 0 and Website 1, and is tied to the given control
			// body.
			r["Total"] = 0;
			r["Nr"] = el.DsDaten.Tables["NewNumber"].Rows[0]["Nr"];
			r["Website"] = 1;
			r["FK_PersonKST"] = fkPersonKST;

			DsDaten.Merge(dt);

			// Client links are loaded for the new key, so the clients table exists in DsDaten for
			// later add and delete calls.
			FillDaten(TABLENAME_CLIENTS, new[] { pk_person.ToString() });

			mergeMetadatenToDsDaten();

			return pk_person;
		}

        public void GetDatenLkp(string name)
        {
            DsDaten.Clear();
            // BeginsWith search on the name: "Nor" matches every fishery whose name starts with
            // "Nor".
            FillDaten(FISHERY_ALL, new[] { name }, SearchMethod.BeginsWith);
            DsDaten.Merge(DsMetaDaten);
        }

        public DataTable LoadUOC(string pk_person)
        {
            IDataAccessObject myObject = getDataAccessObject("FisheryZuCertificationUnitOverView");
            return myObject.GetDaten(new[] { pk_person });
        }

        public void SaveUOC(DataTable uoc)
        {
            IDataAccessObject myObject = getDataAccessObject("FisheryZuCertificationUnitOverView", true);

            try
            {
                BeginnTran();
                myObject.Update(uoc);
                CommitTran(); 
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public Guid GetZertAuftragZuFishery(Guid fkPersonFishery)
        {
            // The parameters are no order key, the fishery key and a top count of 1, so at most
            // one order row comes back.
            FillDaten("FisheryZertAuftrag", new[] { null, fkPersonFishery.ToString(), "1" }); //PK_ZertAuftrag, FK_personfishery, top        
            // Reads PK_ZertAuftrag from row 0 through FieldWithCheck, which decides the result
            // when no row came back.
            return Daten.Tables["FisheryZertAuftrag"].FieldWithCheck<Guid>("PK_ZertAuftrag", 0);
        }

        private bool checkForCB()
        {
            bool ret = false;
            IDataAccessObject cst = getDataAccessObject("ConformationKontrollstelle");
            DataTable dt = cst.GetDaten();

            // The first row with a control body decides membership; its key is cached in kst.
            DataRow[] rows = dt.Select("FK_PersonKST is not null");
            if(rows.Length > 0)
            {
                kst = rows[0]["FK_PersonKST"].ToString();
                isCBMember = "true";
                ret = true;

				//Kontrollstelle für Suche vorauswählen
				if (DsMetaDaten.Tables.Contains("hilCodeKST"))
				{
					// The row filter is applied only when the key exists in hilCodeKST, so the
					// preselection never hides every code; the filter sits on the static meta
					// table shared by all instances.
					var drs = DsMetaDaten.Tables["hilCodeKST"].Select("PK_Person ='" + kst + "'");
					if (drs.Length > 0)
						DsMetaDaten.Tables["hilCodeKST"].DefaultView.RowFilter = "PK_Person='" + kst + "'";
				}
            }
            else
                isCBMember = "false";

            return ret;
        }

        private DataTable loadKST()
        {
            IDataAccessObject codes = getDataAccessObject("AlleNummernZuArt");

            // The number type comes from the setting FSCKSTCodeFK_Nummerart; the result is renamed
            // so other code can find it as hilCodeKST.
            DataTable dtnew = codes.GetDaten(new[] { LoadEinstellung("FSCKSTCodeFK_Nummerart") }); //FSCK Kontrollstellencodes
            dtnew.TableName = "hilCodeKST";

            return dtnew;
        }

        #endregion

        /// <summary>
        /// create a new relationship from fishery to client
        /// </summary>
        /// <param name="fkClient"></param>
        public void saveNewClientToFishery(Guid fkClient, Guid fkPerson)
        {
            // Works on Daten, so the client links must already be loaded (GetDaten,
            // GetDatenClients or CreateNewRecord); the new link is saved at once.
            DataTable clientzufishery = Daten.Tables[TABLENAME_CLIENTS];

            
            DataRow r = clientzufishery.NewRow(); 
            r["PK_FisheryClientZuFishery"] = Guid.NewGuid();
            r["FK_Fishery"] = fkPerson;
            r["FK_FisheryClient"] = fkClient;
            clientzufishery.Rows.Add(r);
            updateClientsToFishery();
        }

        public void deleteClientFromFishery(Guid fkClient)
        {
            // Every link to the client is marked deleted; updateClientsToFishery then sends the
            // deletes.
            DataRow[] rows = Daten.Tables[TABLENAME_CLIENTS].Select(string.Format("FK_FisheryClient = '{0}'", fkClient));
            for (int i = 0; i < rows.Length; i++)
                rows[i].Delete();
            updateClientsToFishery();
        }

        private void updateClientsToFishery()
        {
            // Writes all pending changes of the client-link table in one transaction; a failure
            // rolls back and rethrows.
            IDataAccessObject myObject = getDataAccessObject(TABLENAME_CLIENTS, true);

            try
            {
                BeginnTran();
                myObject.Update(Daten.Tables[TABLENAME_CLIENTS]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
