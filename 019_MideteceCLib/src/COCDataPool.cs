/*
 * Holds the detail objects of one COC, keyed by product filter. The constructor takes the COC's
 * key from its loaded data. Setting ProductFilter selects the current key and records it. After
 * that, AddSpecies, AddMainOutPut, AddInput and AddOutput store objects under that key, and the
 * parameterless Get and Has members read from it. The explicit-filter getters read any key and
 * return null instead of throwing.
 */
using System;
using System.Collections.Specialized;
using System.Collections;

namespace Midetec.eCLib
{
	public class COCDataPool
	{
		private string pk_Person;
        private COC coc;
		private string pk_coc; 
        private COCToProduct cocToProduct;
		private ListDictionary dicSpecies;
		private ListDictionary dicMainOutPut;
		private ListDictionary dicInput;
		private ListDictionary dicOutput;
        private ListDictionary dicFilterProduct;
		private string curProductFilter;

        public COCDataPool(string pk_Person, COC coc)
		{
            this.pk_Person = "";
            this.coc = null;
			pk_coc = "";
			cocToProduct = null;
			dicSpecies = null;
			dicMainOutPut = null;
			dicInput = null;
			dicOutput = null;
            dicFilterProduct = null;

			// Until ProductFilter is set, the current key is the empty-GUID string, which
			// AllProductFilter does not list because only the setter records keys.
			curProductFilter = Guid.Empty.ToString();
			
			this.pk_Person = pk_Person;
			this.coc = coc;
			// coc must already have a first table with at least one row, otherwise this index
			// throws; the value of that row's first column becomes PK_COC.
			pk_coc = coc.Daten.Tables[0].Rows[0][0].ToString();

			dicSpecies = new ListDictionary();
            dicInput = new ListDictionary();
            dicOutput = new ListDictionary();
            dicFilterProduct = new ListDictionary();
            dicMainOutPut = new ListDictionary();
		}
		
        public string PK_Person
		{
			get
            {
                return pk_Person;
            }
		}
		public string PK_COC
		{
			get
            {
                return pk_coc;
            }
		}
		public COC COC
		{
			get
            {
                return coc;
            }
		}
		public string ProductFilter
		{
			get
            {
                return curProductFilter;
            }
			set
			{
				curProductFilter = value;
                // The dictionary works as a set: each filter ever assigned stays as a key, and
                // assigning it again only overwrites the true value.
                dicFilterProduct[value] = true;
            }
		}
		public bool HasSpecies
		{
			get{ return dicSpecies.Contains(curProductFilter); }
		}
		public bool HasMainOutPut
		{
			get{ return dicMainOutPut.Contains(curProductFilter); }
		}
		public bool HasInput
		{
			get{ return dicInput.Contains(curProductFilter); }
		}
		public bool HasOutput
		{
			get{ return dicOutput.Contains(curProductFilter); }
		}
        public ArrayList AllProductFilter
        {
            get
            {
                // A new list is built on each call, so changes to it do not touch the recorded
                // filters.
                ArrayList alFilter = new ArrayList();
                foreach (DictionaryEntry de in dicFilterProduct)
                    alFilter.Add(de.Key);
                return alFilter;
            }
        }
		
        public void SetProduct(COCToProduct cocToProduct)
		{
			this.cocToProduct = cocToProduct;	
		}
		public COCToProduct GetProduct()
		{
            return cocToProduct;
		}
		public int GetProductCount()
		{
			try
			{
				// Returns 0 both when no product has been set and when its data has no first
				// table, since the catch swallows those exceptions.
				return cocToProduct.Daten.Tables[0].Rows.Count;
			}
			catch
			{
				return 0;
			}
		}
		

		public void AddSpecies(COCToProductToSpecies COCProductSpecies)
		{			
			// Replaces any object already stored for the current filter; set ProductFilter first
			// or the entry lands under the empty-GUID key.
			dicSpecies[curProductFilter] = COCProductSpecies;
		}
		public void AddMainOutPut(COCProductToMainOutput COCToMainOutPut)
		{			
			dicMainOutPut[curProductFilter] = COCToMainOutPut;
		}
		
		public COCToProductToSpecies GetSpecies()
		{
			return GetSpecies(curProductFilter);
		}
		public COCProductToMainOutput GetMainOutPut()
		{
			return GetMainOutPut(curProductFilter);
		}
		public COCProductToMainOutput GetMainOutPut(string explicitProductFilter)
		{
			try
			{
				// ListDictionary yields null for a missing key; the catch also turns a null key or
				// an object of another type into null.
				return (COCProductToMainOutput)dicMainOutPut[explicitProductFilter];
			}
			catch
			{
				return null;
			}
		}
		public COCToProductToSpecies GetSpecies(string explicitProductFilter)
		{
			try
			{
				return (COCToProductToSpecies)dicSpecies[explicitProductFilter];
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
				// Counts the rows of the first table of the current filter's species object,
				// falling back to 0 when none is stored.
				return ((COCToProductToSpecies)dicSpecies[curProductFilter]).Daten.Tables[0].Rows.Count;
			}
			catch
			{
				return 0;
			}
		}

		public void AddInput(COCToProductToInput COCProductInput)
		{			
			dicInput[curProductFilter] = COCProductInput;
		}
		public void AddOutput(COCToProductToOutput COCProductOutput)
		{			
			dicOutput[curProductFilter] = COCProductOutput;
		}
		
		public COCToProductToInput GetInput()
		{
			return GetInput(curProductFilter);
		}
		public COCToProductToOutput GetOutput()
		{
			return GetOutput(curProductFilter);
		}
		public COCToProductToInput GetInput(string explicitProductFilter)
		{
			try
			{
				return (COCToProductToInput)dicInput[explicitProductFilter];
			}
			catch
			{
				return null;
			}
		}
		public COCToProductToOutput GetOutput(string explicitProductFilter)
		{
			try
			{
				return (COCToProductToOutput)dicOutput[explicitProductFilter];
			}
			catch
			{
				return null;
			}
		}
	}
}
