/*
 * Loads and saves sales-declaration calculation data through the eCDataLib base, one table per
 * instance. The constructor maps the chosen Art to one of six table names, and the Get methods
 * load that table by key parameters through addDsTable. The product-line, person and payment SetTo
 * methods reload only when their key is missing from the loaded list or the table is absent, then
 * narrow the table's DefaultView with a row filter. A Get call clears and seeds that list, so it
 * should come before its matching SetTo calls. Update and OverrideChildren write inside a
 * transaction that is rolled back and rethrown on failure.
 */
namespace Midetec.eCLib.UmsatzDeklarationLizenzen
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using ValnoVio.eCInterfaces;

    public  class UmsatzdeklarationBerechnungDaten : eCDataLib, IDataLib
    {
       

        #region Properties

        /// <summary>
        /// Static, so every instance shares one metadata DataSet through the _DsMeta override,
        /// whatever its Art.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return UmsatzdeklarationBerechnungDaten._dsMeta; }
            set { UmsatzdeklarationBerechnungDaten._dsMeta = value; }
        }

        #endregion Properties

        #region Methoden

        public override void GetMetaDaten()
        {
            // Assigns a new, empty DataSet as the metadata.
            DataSet ds = DsMeta = new DataSet();
        }




        #endregion Methoden

        #region internal Properties


        /// <summary>
        /// Looks up TableName in DsDaten; the SetTo methods treat a null result as not loaded and
        /// reload.
        /// </summary>
        public DataTable DtUmsatzdeklarationBerechnungDaten
        {
            get { return DsDaten.Tables[TableName]; }
        }

        #endregion internal Properties

        #region Konstanten

        public const string _UmsatzdeklarationBerechnungDaten = "UmsatzdeklarationBerechnungDaten";
        public const string _UmsatzdeklarationBerechnungDatenPS = "UmsatzdeklarationBerechnungDatenPS";
        public const string _UmsatzdeklarationBerechnungDatenPerson = "UmsatzdeklarationBerechnungDatenPerson";
        public const string _UmsatzdeklarationBerechnungDatenProdukt = "UmsatzdeklarationBerechnungDatenProdukt";
		public const string _UmsatzdeklarationBerechnungDatenPaymentMethod = "UmsatzdeklarationBerechnungDatenPaymentMethod";
        public const string _UmsatzdeklarationBerechnungDatenPaymentMethodProdukt = "UmsatzdeklarationBerechnungDatenPaymentMethodProdukt";
        public const string _UmsatzDeklarationProduktKategorieCmb = "UmsatzDeklarationProduktKategorieCmb";


        /// <summary>
        /// Chooses the table the instance works on: Stammdaten maps to the base name, ProduktStamm
        /// to the PS name, and each other value to the constant of the same name.
        /// </summary>
        public enum UmsatzdeklarationBerechnungDatenArt
        {
            Stammdaten,ProduktStamm,Person,Produkt,PaymentMethod, PaymentMethodProdukt
        }

        #endregion Konstanten

        #region Konstruktoren

        public UmsatzdeklarationBerechnungDaten(UmsatzdeklarationBerechnungDatenArt art)
        {

            // An Art value outside these six cases leaves TableName null.
            switch (art)
            {

                case UmsatzdeklarationBerechnungDatenArt.Stammdaten:
                    this.TableName = _UmsatzdeklarationBerechnungDaten;
                    break;                   
                case UmsatzdeklarationBerechnungDatenArt.ProduktStamm:
                    this.TableName = _UmsatzdeklarationBerechnungDatenPS;
                    break;                   
                case UmsatzdeklarationBerechnungDatenArt.Person:
                    this.TableName = _UmsatzdeklarationBerechnungDatenPerson;
                    break;                   
                case UmsatzdeklarationBerechnungDatenArt.Produkt:
                    this.TableName = _UmsatzdeklarationBerechnungDatenProdukt;
                    break;
				case UmsatzdeklarationBerechnungDatenArt.PaymentMethod:
					this.TableName = _UmsatzdeklarationBerechnungDatenPaymentMethod;
					break;
                case UmsatzdeklarationBerechnungDatenArt.PaymentMethodProdukt:
                    this.TableName = _UmsatzdeklarationBerechnungDatenPaymentMethodProdukt;
                    break;
            }
            // The Get and SetTo methods use this list to remember which keys are already in the
            // table.
            loaded = new List<Guid>();
            this.Art = art;
        }

        #endregion Konstruktoren

       
        #region Properties


        public string TableName { get; private set; }
        public UmsatzdeklarationBerechnungDatenArt Art { get; private set; }

        #endregion Properties
        
        #region IDataLib Member

        /// <summary>
        /// Does nothing here; loading goes through the typed Get methods below.
        /// </summary>
        void IDataLib.GetDaten(String[] param)
        {
        }

      


        #endregion

        #region Interne Methoden
        /// <summary>
        /// Keys loaded into TableName since the last clearing Get call: product-line Guids,
        /// PersonKey values or processing-product Guids, depending on the method pair.
        /// </summary>
        List<Guid> loaded;


        public void GetDatenPS(Guid fk_ProduktStamm)
        {
            // Clearing first makes a later SetTo call reload any other product line rather than
            // assume it is present.
            loaded.Clear();
            string rowFilter = string.Format("FK_ProduktStamm = '{0}'", fk_ProduktStamm);
            DataTable tbl = addDsTable(_UmsatzdeklarationBerechnungDatenPS, TableName, true, false, new[] { fk_ProduktStamm.ToString() });
            loaded.Add(fk_ProduktStamm);
            tbl.DefaultView.RowFilter = rowFilter;
        }

        public void setToProduktStamm(Guid fk_ProduktStamm)
        {
            string rowFilter = string.Format("FK_ProduktStamm = '{0}'", fk_ProduktStamm);
            DataTable tbl = DtUmsatzdeklarationBerechnungDaten;
            // Reload when this product line is not recorded or the table is missing; otherwise
            // only the filter changes, so returning to an earlier product line runs no query.
            if (!loaded.Contains(fk_ProduktStamm) || tbl == null)
            {
                tbl = addDsTable(_UmsatzdeklarationBerechnungDatenPS, TableName, true, true, new[] { fk_ProduktStamm.ToString() });
                loaded.Add(fk_ProduktStamm);
            }
            tbl.DefaultView.RowFilter = rowFilter;
        }
        #endregion

        #region Person
        /// <summary>
        /// Also loads the product line tables with the parameters "0" and "1" next to the person
        /// data; the records kept are keys combined from product line and person.
        /// </summary>
        public void GetDatenPerson(Guid fk_ProduktStamm, Guid fk_Person)
        {
            loaded.Clear();
            
            DataTable topPSTbl = addDsTable("ProduktStamm","TopProduktStamm", true, new[] { "0" });
            DataTable psTbl = addDsTable("ProduktStamm", new[] { "1" });

            DataTable tbl = addDsTable(_UmsatzdeklarationBerechnungDatenPerson, TableName, true, false, new[] { fk_ProduktStamm.ToString(),fk_Person.ToString() });
            // Records the combined key so that SetToPersonProduktStamm does not reload this pair.
            loaded.Add(PersonKey(fk_ProduktStamm, fk_Person));

        }

        /// <summary>
        /// Combines the two Guids byte by byte with XOR, e.g. bytes 0x0F and 0x03 give 0x0C; XOR is
        /// order-independent, so PersonKey(a, b) equals PersonKey(b, a).
        /// </summary>
        private static Guid PersonKey(Guid fk_ProduktStamm, Guid fk_Person)
        {
            byte[] a = fk_ProduktStamm.ToByteArray();
            byte[] b = fk_Person.ToByteArray();
            // Guid.ToByteArray always yields 16 bytes, so b has an entry for each index of a.
            for (int i = 0; i < a.Length; i++)
                a[i] ^= b[i];
            return new Guid(a);
        }

        /// <summary>
        /// Reload is decided by the product line and person together, so each person on a product
        /// line is loaded once.
        /// </summary>
        public void SetToPersonProduktStamm(Guid fk_ProduktStamm, Guid fk_Person)
        {
            // Unlike the product-line filter, this narrows the view to rows that match both the
            // product line and the person.
            string rowFilter = string.Format("FK_ProduktStamm = '{0}' and FK_Person = '{1}'", fk_ProduktStamm, fk_Person);
            DataTable tbl = DtUmsatzdeklarationBerechnungDaten;
            if (!loaded.Contains(PersonKey(fk_ProduktStamm, fk_Person)) || tbl == null)
            {
                tbl = addDsTable(_UmsatzdeklarationBerechnungDatenPerson, TableName, true, true, new[] { fk_ProduktStamm.ToString(), fk_Person.ToString() });
                loaded.Add(PersonKey(fk_ProduktStamm, fk_Person));
            }
            tbl.DefaultView.RowFilter = rowFilter;
        }


        #endregion Person

        #region Produkt

        public void GetDatenProdukt(Guid fk_ProduktStamm, Guid fk_Person, Guid fk_VerarbeitungsProduktZuVerarbeiter,Guid fk_UmsatzDeklarationAbsatzPosten)
        {
            loaded.Clear();
            // Loads product rows by all four keys, but records only the processing-product Guid as
            // loaded.
            DataTable tbl = addDsTable(_UmsatzdeklarationBerechnungDatenProdukt, TableName, true, false, new[] { fk_ProduktStamm.ToString(),fk_Person.ToString(), fk_VerarbeitungsProduktZuVerarbeiter.ToString(), fk_UmsatzDeklarationAbsatzPosten.ToString() });
            loaded.Add(fk_VerarbeitungsProduktZuVerarbeiter);

        }

        public void SetToVerarbeitungsprodukt(Guid fk_ProduktStamm, Guid fk_Person, Guid fk_VerarbeitungsProduktZuVerarbeiter, Guid fk_UmsatzDeklarationAbsatzPosten)
        {
            string rowFilter = string.Format("FK_VerarbeitungsProduktZuVerarbeiter = '{0}'", fk_VerarbeitungsProduktZuVerarbeiter);
            DataTable tbl = DtUmsatzdeklarationBerechnungDaten;
            // Unlike the other SetTo methods, this reloads on every call without consulting
            // loaded, replacing the table read on the line before.
            tbl = addDsTable(_UmsatzdeklarationBerechnungDatenProdukt, TableName, true, false, new[] { fk_ProduktStamm.ToString(), fk_Person.ToString(), fk_VerarbeitungsProduktZuVerarbeiter.ToString(), fk_UmsatzDeklarationAbsatzPosten.ToString() });
            DataRow[] rows = tbl.Select(rowFilter);
            // In debug builds, checks that exactly one row matches the processing product; release
            // builds drop the check.
            System.Diagnostics.Debug.Assert(rows.Length == 1);
            tbl.DefaultView.RowFilter = rowFilter;
        }

        #endregion Produkt

        #region PaymentMethod
        public void GetDatenPaymentMethod(Guid fk_ProduktStamm, Guid fk_Person, Guid fk_KonZertSaison)
        {
            loaded.Clear();
            string rowFilter = string.Format("FK_ProduktStamm = '{0}'", fk_ProduktStamm);
            DataTable tbl = addDsTable(_UmsatzdeklarationBerechnungDatenPaymentMethod, TableName, true, false, new[] { fk_ProduktStamm.ToString(), fk_Person.ToString(), fk_KonZertSaison.ToString() });
            // The payment rows are recorded by product line alone, although they are loaded with
            // person and season as well.
            loaded.Add(fk_ProduktStamm);
            tbl.DefaultView.RowFilter = rowFilter;
        }

        public void SetToProduktStammPaymentMethod(Guid fk_ProduktStamm, Guid fk_Person, Guid fk_KonZertSaison)
        {
            string rowFilter = string.Format("FK_ProduktStamm = '{0}'", fk_ProduktStamm);
            DataTable tbl = DtUmsatzdeklarationBerechnungDaten;
            // Keyed by product line only, so a call with the same product line but another person
            // or season reuses the rows already loaded.
            if (!loaded.Contains(fk_ProduktStamm) || tbl == null)
            {
                tbl = addDsTable(_UmsatzdeklarationBerechnungDatenPaymentMethod, TableName, true, true, new[] { fk_ProduktStamm.ToString(), fk_Person.ToString(), fk_KonZertSaison.ToString() });
                loaded.Add(fk_ProduktStamm);
            }
            tbl.DefaultView.RowFilter = rowFilter;
        }

        public DataTable GetDatenUnlockedData()
        {
            // Loads the Locked query with no parameters and returns it, leaving TableName and
            // loaded untouched.
            return addDsTable("UmsatzdeklarationBerechnungDatenLocked", new string[0]);
        }

        /// <summary>
        /// When the third Guid is omitted, the string of the default Guid is passed; loaded is
        /// neither cleared nor updated, so keys recorded earlier stay.
        /// </summary>
        public void GetDatenPaymentMethodProdukt(Guid fk_Person, Guid fk_KonZertSaison, Guid fk_VerarbeitungsProduktZuVerarbeiter = default(Guid))
        {
            DataTable tbl = addDsTable(_UmsatzdeklarationBerechnungDatenPaymentMethodProdukt, TableName, true, false, new[] { fk_Person.ToString(), fk_KonZertSaison.ToString(), fk_VerarbeitungsProduktZuVerarbeiter.ToString() });
        }
        #endregion PaymentMethod

        #region Update
        public void Update()
        {
            // The access object is fetched for the base table name before the transaction opens,
            // so a failure here needs no rollback.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_UmsatzdeklarationBerechnungDaten, true);

            try
            {
                BeginnTran();

                // Writes the current table through that access object, whatever Art this instance
                // has.
                dao.Update(DtUmsatzdeklarationBerechnungDaten);


                CommitTran();
            }
            catch
            {
                // Any failure rolls back and rethrows the original exception with its stack trace
                // intact.
                RollBackTran();
                throw;
            }
        }

        public void OverrideChildren(DataRow dr)
        {
            try
            {
                // The access object is fetched inside the try here, so a failure to get it also
                // rolls back the open transaction.
                BeginnTran();

                // Sends only the single given row, wrapped in an array, through the override
                // access object.
                getDataAccessObject("UmsatzDeklarationBerechnunDatenOverrideChildren").Update(new[] { dr });

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion Update
    }
}
