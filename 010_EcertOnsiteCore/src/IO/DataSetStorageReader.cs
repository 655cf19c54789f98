/*
 * Reads one or more DataStorageBase instances from a stream, and each instance fills itself
 * through its Read method. XML input yields one instance from the whole stream. Zip input yields
 * one instance per archive entry, and each entry is first copied into its own memory stream. Any
 * other format gives an empty array, and ToArray in Read runs the lazy iterators before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using torvoZa.UI.Localization;
using ICSharpCode.SharpZipLib.Zip;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.IO
{
	public class DataSetStorageReader : IDisposable
	{
		public T[] Read<T>(Stream stream, OfflineFileFormat format) where T : DataStorageBase, new()
		{
			List<T> retVal = new List<T>();

			switch (format)
			{
				case OfflineFileFormat.Xml:
					retVal.AddRange(ReadXml<T>(stream));
					break;
				case OfflineFileFormat.Zip:
					retVal.AddRange(ReadZip<T>(stream));
					break;
			}

			return retVal.ToArray();
		}

		public void Dispose()
		{
		}

		private IEnumerable<T> ReadZip<T>(Stream stream) where T : DataStorageBase, new()
		{
			//Ziparchiv einlesen ....
			ZipInputStream zipInput = new ZipInputStream(stream);
			ZipEntry entry = zipInput.GetNextEntry();
			while (entry != null)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					// Copies only the bytes of the current entry.
					zipInput.CopyTo(ms);
					ms.Position = 0;

					T storageInstance = new T();
					storageInstance.Read(ms);

					yield return storageInstance;
				}

				entry = zipInput.GetNextEntry();
			}
		}

		private IEnumerable<T> ReadXml<T>(Stream stream) where T : DataStorageBase, new()
		{
			T storageInstance = new T();
			storageInstance.Read(stream);

			yield return storageInstance;
		}
	}
}
