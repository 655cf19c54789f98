/*
 * Describes one stored inspection order as a set of summary fields and loads the full order on
 * demand. The setters are internal, so values are filled in from inside this assembly, while the
 * constructor only marks the item as Normal. Load resolves Filename against the directory of the
 * shared InspectionOrderStorage instance, reads the file as XML data sets and builds an
 * InspectionOrder from the first set it finds.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.IO;
using ValnoVio.Shared;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace Ecert.Onsite.Modules.InspectionOrder
{
	public class InspectionOrderStorageItem
	{
		public InspectionOrderStorageItem()
		{
			// Every new item starts as Normal; any other status can only be assigned from inside
			// this assembly.
			this.Status = StorageItemStatus.Normal;
		}


		public StorageItemStatus Status { get; internal set; }
		
		[Bindable(false), Browsable(false)]
		public Guid ID { get; internal set; }
		public string No1 { get; internal set; }
		public string No2 { get; internal set; }
		public string Filename { get; internal set; }
		
		public string CustomerName { get; internal set; }

		public string InspectionNo { get; internal set; }
		
		public string Inspector { get; internal set; }
		public string InspectionBody { get; internal set; }

		public string InspectionServices { get; internal set; }
		public string InspectionType { get; internal set; }
		public string InspectionRiskRating{ get; internal set; }
		public bool KOUnannounced { get; internal set; }
		public string InspectionRiskRatingCalculated{ get; internal set; }
		public decimal InspectionDuration { get; internal set; }
		public decimal MandatedTime { get; internal set; }

		public string Address { get; internal set; }
		public string EMail { get; internal set; }
		public string Phone { get; internal set; }
		public string Mobile { get; internal set; }
		public string Homepage { get; internal set; }

		public DateTime? PlannedDate { get; internal set; }
		public string PlannedTime { get; internal set; }
		public string Language
		{
			get
			{
				// Reports the native name of the parent culture, so a specific culture such as
				// de-AT yields the name of de; with no Culture set the result is null.
				return Culture == null ? null : Culture.Parent.NativeName;
			}
		}

		public string AdditionalAddressStreet { get; internal set; }
		public string AdditionalAddressStreet2 { get; internal set; }
		public string AdditionalAddressPostalCode { get; internal set; }
		public string AdditionalAddressCity { get; internal set; }
		public string AdditionalAddressCountry { get; internal set; }
		public string AdditionalAddressState { get; internal set; }
		public string AdditionalAddressMunicipality { get; internal set; }
		public string AdditionalAddressDistrict { get; internal set; }

		[Browsable(false)]
		public int Version { get; internal set; }
		[Browsable(false), Bindable(false)]
		public CultureInfo Culture { get; internal set; }

		public DateTime LastChange { get; internal set; }				
		public DateTime CreateDate { get; internal set; }
		public DateTime? HarvestDate { get; internal set; }
		public DateTime? InspectionPeriodFrom { get; internal set; }
		public DateTime? InspectionPeriodTo { get; internal set; }
		
		public int Priority { get; internal set; }
		public int HasKontakt { get; internal set; }

		public string AnmerkungZertifizierer { get; internal set; }
		public string Facilities { get; internal set; }
		public string MainPersonNamesForFacility { get; internal set; }

        public string AnmerkungKontrollor { get; internal set; }
        public string AnmerkungKontrollor2 { get; internal set; }
		        
        public bool SamplingRequired { get; internal set; }

        /// <summary>
        /// Returns null both when the file yields no data sets and when opening or reading fails;
        /// on failure a message box shows the exception text first, so callers must check for null.
        /// </summary>
        public Ecert.Onsite.Core.Data.Classes.InspectionOrder Load()
        {
            try
            {
                // Path.Combine returns Filename unchanged when it is already an absolute path.
                string fullFilename = Path.Combine(InspectionOrderStorage.Instance.Directory.FullName, this.Filename);

                // The using block disposes the stream even when the loop returns early from inside
                // it.
                using (var stream = FileInfoFactory.Create(fullFilename).Open(FileMode.Open, FileAccess.Read))
                {
                    var manager = new DataSetStorageReader();

                    var items = manager.Read<InspectionDataSetStorage>(stream, OfflineFileFormat.Xml);
                    // Only the first data set is used, because the loop returns on its first pass;
                    // any further sets in the file are ignored.
                    foreach (var item in items)
                    {
                        return new Ecert.Onsite.Core.Data.Classes.InspectionOrder(fullFilename, item);
                    }
                }
            }
            catch(Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("InspectionOrderStorageItem.Load " + ex.Message);
            }
            return null;
        }
    }
}
