/*
 * Keeps one FMU object per pool in memory, plus the child objects of the currently selected unit
 * and product. Category, forest, SLIMF and product objects are stored and read under the current
 * FMU filter, and species under the current product filter. A caller therefore sets FMUFilter, and
 * through AddProduct the product filter, before storing or reading. Every filter value ever set is
 * remembered and listed by AllFMUFilter and AllProductFilter. The get and count methods catch
 * lookup failures and return null, 0 or a new FMU instead.
 */
#region NameSpaces
using System;
using System.Collections;
using System.Collections.Specialized;
#endregion

namespace Midetec.eCLib
{

	/// <summary>
	/// Dient nur als Container für die Daten
	/// eines FMU. Es hat keine Datenbankzugriffe.
	/// </summary>
	public class FMUDataPool
	{
		#region Felder
		/// <summary>
		/// Keyed only by pk_Person, which never changes, so this holds at most one FMU.
		/// </summary>
		private ListDictionary dicFMU;
        private ListDictionary dicCategory;
        private ListDictionary dicForest;
        private ListDictionary dicSlimf;
        private ListDictionary dicProduct;
        private ListDictionary dicSpecies;

        /// <summary>
        /// Used as sets: every stored value is true and only the keys matter.
        /// </summary>
        private ListDictionary dicFilterFMU;
        private ListDictionary dicFilterProduct;

        private String pk_Person;
		
		private String curFMUFilter;
        private String curProductFilter;

		#endregion

		#region Properties

		public String PK_Person
		{
			get{return pk_Person;}
		}

        public String FMUFilter
		{
			get{return curFMUFilter;}
			set
			{
				curFMUFilter = value;
                // Setting the same filter again overwrites its entry, so each value is listed
                // once. A null value makes the indexer throw after curFMUFilter has already
                // changed.
                dicFilterFMU[value] = true;
			}
		}
        public String ProductFilter
        {
            get { return curProductFilter; }
            set
            {
                curProductFilter = value;
                // Same bookkeeping for product filters; AddProduct sets this for the caller.
                dicFilterProduct[value] = true;
            }
        }
        public Boolean HasCategory
        {
            // Contains throws on a null key, so these checks need a non-null filter.
            get { return dicCategory.Contains(curFMUFilter); }
        }
        public Boolean HasForest
        {
            get { return dicForest.Contains(curFMUFilter); }
        }
        public Boolean HasSlimf
        {
            get { return dicSlimf.Contains(curFMUFilter); }
        }

        public Boolean HasProduct
        {
            get { return dicProduct.Contains(curFMUFilter); }
        }

        public Boolean HasSpecies
        {
            // Unlike the other checks, species are looked up under the product filter.
            get { return dicSpecies.Contains(curProductFilter); }
        }
      
        public ArrayList AllFMUFilter
        {
            get 
            {
                ArrayList al = new ArrayList();
                // A new list is built on every read, so changes to the returned list never reach
                // the pool.
                foreach(DictionaryEntry de in dicFilterFMU)
                {
                    al.Add(de.Key);
                }
                return al;
            }
        }

        public ArrayList AllProductFilter
        {
            get
            {
                ArrayList al = new ArrayList();
                foreach (DictionaryEntry de in dicFilterProduct)
                {
                    al.Add(de.Key);
                }
                return al;
            }
        }

        #endregion

        #region Public Sub New
        public FMUDataPool(String pk_person)
        {
            dicFMU = null;
            dicCategory = null;
            dicForest = null;
            dicSlimf = null;
            dicProduct = null;
            dicSpecies = null;
            dicFilterFMU = null;
            dicFilterProduct = null;

            pk_Person = System.Guid.Empty.ToString();
            curFMUFilter = System.Guid.Empty.ToString();
            curProductFilter = System.Guid.Empty.ToString();
            
            // The person key is fixed for the life of the pool, because no setter exists.
            pk_Person = pk_person;

            dicFMU = new ListDictionary();
            dicCategory = new ListDictionary();
            dicForest = new ListDictionary();
            dicSlimf = new ListDictionary();
            dicProduct = new ListDictionary();
            dicSpecies = new ListDictionary();
            dicFilterFMU = new ListDictionary();
            dicFilterProduct = new ListDictionary();
        }
		#endregion

		#region Public Methods

		public void SetFMU(FMU objFMU)
		{
			dicFMU[pk_Person] = objFMU;
		}

		public FMU GetFMU()
		{
			try
			{
				// A missing key yields null and a cast of null succeeds, so this returns null. The
				// catch only turns a failing lookup or cast, such as a null pk_Person key, into a
				// new FMU.
				return (FMU)dicFMU[pk_Person];
			}
			catch
			{
				return new FMU();
			}
		}


        public void AddCategory(FMUToAAFCategory FMUCategory)
        {
            // Overwrites any earlier category under the same filter; to store one for another
            // unit, change FMUFilter first.
            dicCategory[curFMUFilter] = FMUCategory;
        }

        public FMUToAAFCategory GetCategory()
        {
            try
            {
                return (FMUToAAFCategory)dicCategory[curFMUFilter];
            }
            catch
            {
                return null;
            }
        }

        public void AddForest(FMUToForestType FMUForest)
        {
            dicForest[curFMUFilter] = FMUForest;
        }

        public FMUToForestType GetForest()
        {
            try
            {
                return (FMUToForestType)dicForest[curFMUFilter];
            }
            catch
            {
                return null;
            }
        }

        public void AddSlimf(FMUToTypeSLIMF FMUSlimf)
        {
            dicSlimf[curFMUFilter] = FMUSlimf;
        }

        public FMUToTypeSLIMF GetSlimf()
        {
            try
            {
                return (FMUToTypeSLIMF)dicSlimf[curFMUFilter];
            }
            catch
            {
                return null;
            }
        }


        public void AddProduct(COCToProduct FMUProduct)
        {
            dicProduct[curFMUFilter] = FMUProduct;
            // Moves the product filter to the key of the first product row, so later AddSpecies
            // and GetSpecies calls refer to that product. Example: rows with keys K1 and K2 give
            // ProductFilter = K1, and K1 joins AllProductFilter. With no rows it falls back to
            // Guid.Empty's text.
            if (FMUProduct.Daten.Tables["COCToProduct"].Rows.Count > 0)
                ProductFilter = FMUProduct.Daten.Tables["COCToProduct"].Rows[0]["PK_COCToProduct"].ToString();
            else
                ProductFilter = System.Guid.Empty.ToString();
        }

        public COCToProduct GetProduct()
        {
            return GetProduct(curFMUFilter);
        }

        /// <summary>
        /// Reads the product of any unit key without changing the current filter.
        /// </summary>
        public COCToProduct GetProduct(string explicitFMUmuFilter)
        {
            try
            {
                return (COCToProduct)dicProduct[explicitFMUmuFilter];
            }
            catch
            {
                return null;
            }
        }

        public int GetProductCount()
        {
            try
            {
                // Counts the rows of the product's first table. If nothing is stored, the null
                // reference lands in the catch and the result is 0.
                return ((COCToProduct)dicProduct[curFMUFilter]).Daten.Tables[0].Rows.Count;
            }
            catch
            {
                return 0;
            }
        }

        public void AddSpecies(COCToProductToSpecies FMUProductSpecies)
        {
            dicSpecies[curProductFilter] = FMUProductSpecies;
        }

        public COCToProductToSpecies GetSpecies()
        {
            try
            {
                return (COCToProductToSpecies)dicSpecies[curProductFilter];
            }
            catch
            {
                return null;
            }
        }

        public int GetSpeciesCount()
        {
            try
            {
                // Same count for species under the current product filter.
                return ((COCToProductToSpecies)dicSpecies[curProductFilter]).Daten.Tables[0].Rows.Count;
            }
            catch
            {
                return 0;
            }
        }
        #endregion
    }
}
