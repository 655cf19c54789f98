/*
 * Keeps inspection orders as XML files in one folder and lists them. The shared instance uses the
 * Orders folder under the runtime service's application data folder, and the constructor creates
 * that folder when it is missing. Items is read from the folder on first use and then cached;
 * Refresh re-reads it and raises AfterRefresh, and Import and Delete each end with a Refresh. Each
 * readable file with at least one header row becomes an item whose ID, status and customer fields
 * come from the order parsed from it, and Load looks orders up in that cached list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ecert.Onsite.Core.IO;
using Ecert.Onsite.Core.Services;
using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder
{
	/// <summary>
	/// The local store of inspection orders: one &lt;ID&gt;.xml file per order in the Orders folder
	/// under the program's application data folder. Items lists the orders by their header data.
	/// </summary>
	public class InspectionOrderStorage
	{
		private const string ORDERDIRECTORY = "Orders";
		/// <summary>
		/// Created on the first read of Instance and kept for the rest of the run.
		/// </summary>
		private static InspectionOrderStorage instance;
		/// <summary>
		/// Null until the first read of Items; each Refresh replaces the whole list rather than
		/// updating it.
		/// </summary>
		private List<InspectionOrderStorageItem> items;

		public event EventHandler AfterRefresh;

		public static InspectionOrderStorage Instance
		{
			get
			{
				if (instance == null)
				{
					var runtime = ServiceManager.Current.GetService<IRuntimeService>();
					instance = new InspectionOrderStorage(new DirectoryInfo(Path.Combine(runtime.ApplicationDataDirectory.FullName, ORDERDIRECTORY)));
				}
				return instance;
			}
		}

		public InspectionOrderStorage(DirectoryInfo directory)
		{
			this.Directory = directory;
			EnsureDirectory();
		}

		public DirectoryInfo Directory { get; private set; }

		public List<InspectionOrderStorageItem> Items
		{
			get
			{
				if (items == null)
				{
					items = ReadItems();
				}
				return items;
			}
		}

		public void Refresh()
		{
			items = ReadItems();
			if (AfterRefresh != null)
			{
				AfterRefresh(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Searches the cached list, so an order whose file arrived after the last read is found
		/// only after Refresh; an unknown ID gives null.
		/// </summary>
		public Ecert.Onsite.Core.Data.Classes.InspectionOrder Load(Guid id)
		{
			var item = Items.FirstOrDefault(i => i.ID == id);
			return item == null ? null : item.Load();
		}

		public Ecert.Onsite.Core.Data.Classes.InspectionOrder LoadFirst()
		{
			var item = Items.FirstOrDefault();
			return item == null ? null : item.Load();
		}

		public FileInfo GetFile(InspectionOrderStorageItem item)
		{
			return new FileInfo(Path.Combine(Directory.FullName, item.Filename));
		}

		/// <summary>
		/// Only the file's name is checked against the store folder; the folder the FileInfo points
		/// into plays no part.
		/// </summary>
		public bool GetLocalFileExists(FileInfo file)
		{
			return File.Exists(Path.Combine(Directory.FullName, file.Name));
		}

		public void Delete(InspectionOrderStorageItem item)
		{
			GetFile(item).Delete();
			Refresh();
		}

		public void Import(FileInfo file)
		{
			using (var stream = file.OpenRead())
			{
				Import(file.Name, stream);
			}
		}

		/// <summary>
		/// Writes the order read from stream as &lt;name&gt; into the store (an existing file of that
		/// name is overwritten) and refreshes the items.
		/// </summary>
		public void Import(string name, Stream stream)
		{
			// Path.GetFileName keeps only the last part of the name, so "In\A.xml" is written as
			// A.xml in the store folder.
			using (var target = File.Create(Path.Combine(Directory.FullName, Path.GetFileName(name))))
			{
				stream.CopyTo(target);
			}
			Refresh();
		}

		public void Export(InspectionOrderStorageItem item, DirectoryInfo folder)
		{
			GetFile(item).CopyTo(Path.Combine(folder.FullName, item.Filename), true);
		}

		private void EnsureDirectory()
		{
			if (!Directory.Exists)
			{
				Directory.Create();
				// DirectoryInfo caches Exists, and refreshing it makes the property true after the
				// create.
				Directory.Refresh();
			}
		}

		private List<InspectionOrderStorageItem> ReadItems()
		{
			var result = new List<InspectionOrderStorageItem>();
			// Only .xml files lying directly in the folder are read, and a file that parses but
			// has no header row is skipped below.
			foreach (FileInfo file in Directory.GetFiles("*.xml"))
			{
				InspectionDataSetStorage storage;
				try
				{
					using (var stream = file.OpenRead())
					{
						storage = new DataSetStorageReader().Read<InspectionDataSetStorage>(stream, OfflineFileFormat.Xml).FirstOrDefault();
					}
				}
				catch (Exception)
				{
					// A file that is no order is not listed.
					continue;
				}
				if (storage == null || storage.Dt_HeaderData == null || storage.Dt_HeaderData.Rows.Count == 0)
				{
					continue;
				}
				result.Add(CreateItem(file, new Ecert.Onsite.Core.Data.Classes.InspectionOrder(file.FullName, storage)));
			}
			return result;
		}

		private static InspectionOrderStorageItem CreateItem(FileInfo file, Ecert.Onsite.Core.Data.Classes.InspectionOrder order)
		{
			var item = new InspectionOrderStorageItem();
			item.ID = order.IDKonzertSammelauftrag;
			item.Filename = file.Name;
			item.Version = order.Version;
			item.LastChange = file.LastWriteTime;
			item.CreateDate = file.CreationTime;

			// The first state that holds wins, so an order that is both uploading and finished
			// shows Uploading; when none holds, the item keeps the status it was created with.
			if (order.Uploading)
				item.Status = StorageItemStatus.Uploading;
			else if (order.Uploaded)
				item.Status = StorageItemStatus.Uploaded;
			else if (order.Finished)
				item.Status = StorageItemStatus.Finished;
			else if (order.Version != Ecert.Onsite.Core.Data.Classes.InspectionOrder.ORDERVERSION)
				item.Status = StorageItemStatus.VersionConflict;
			else if (order.HasChanges() || IsTrue(order.Storage.Dt_HeaderData.Rows[0], "HasLocalChanges"))
				item.Status = StorageItemStatus.Modified;

			// The customer and inspection fields stand on the entrance row, which an order may lack.
			var entrance = order.Storage.Data.Tables["Einstiegsseite"];
			if (entrance != null && entrance.Rows.Count > 0)
			{
				item.No1 = order.ClientNumber1;
				item.CustomerName = order.Customer;
				item.InspectionNo = order.InspectionNumber;
				item.Inspector = order.InspectorName;
				item.InspectionBody = order.InspectionBodyName;
				item.KOUnannounced = order.KOUnannounced;
				item.Address = order.CustomerAddress;
				item.EMail = order.CustomerEMail;
				item.Phone = order.CustomerPhone;
				item.Mobile = order.CustomerMobile;
				item.Homepage = order.CustomerHomepage;
				item.PlannedDate = order.PlannedDate;
				item.InspectionPeriodFrom = order.AuditFromDate;
				item.InspectionPeriodTo = order.AuditToDate;
			}

			var header = order.Storage.Dt_HeaderData;
			// Sprache is read only when the header has a filled Language column, and a culture
			// name the system does not know leaves Culture unset instead of failing the whole
			// listing.
			if (header.Columns.Contains("Language") && !header.Rows[0].IsNull("Language"))
			{
				try
				{
					item.Culture = order.Sprache;
				}
				catch (CultureNotFoundException)
				{
				}
			}
			return item;
		}

		private static bool IsTrue(System.Data.DataRow row, string column)
		{
			// True only when the column exists, is not null and holds true; a missing column
			// counts as false.
			return row.Table.Columns.Contains(column) && !row.IsNull(column) && (bool)row[column];
		}
	}
}
