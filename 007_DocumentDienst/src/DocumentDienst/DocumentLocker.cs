/*
 * Hands out one shared lock object per filename so that callers can serialize access to the same
 * file, and counts how many callers hold each object. Callers get the single instance from
 * CreateInstance, call RequestLockObject, lock on the returned object, and then call
 * ReturnLockObject with the same name. Instance creation uses syncRoot, while both dictionaries
 * are guarded by lockObject.
 */
using System.Collections.Generic;

namespace DocumentDienst
{
	/// <summary>
	/// LOck Objekte erstellen für jedes File und den einzelnen Zugriff synchronisieren.
	/// </summary>
	internal class DocumentLocker
	{
		private static DocumentLocker documentLocker;
		private static readonly object syncRoot = new object();
		private Dictionary<string, object> documents;
		private object lockObject = new object();
		/// <summary>
		/// Counts outstanding requests per filename; an entry exists exactly as long as the
		/// matching entry in documents.
		/// </summary>
		private Dictionary<string, int> referenceCounts = new Dictionary<string, int>();

		private DocumentLocker()
		{
			documents = new Dictionary<string, object>();
		}

		public static DocumentLocker CreateInstance()
		{
			lock (syncRoot)
			{
				if (documentLocker == null)
				{
					documentLocker = new DocumentLocker();
				}
				return documentLocker;
			}
		}

		public object RequestLockObject(string filename)
		{
			lock (lockObject)
			{
				if (documents.ContainsKey(filename))
				{
					int count;
					referenceCounts.TryGetValue(filename, out count);
					referenceCounts[filename] = count + 1;
					return documents[filename];
				}
				else
				{
					object o = new object();
					documents.Add(filename, o);
					referenceCounts[filename] = 1;
					return o;
				}
			}
		}

		/// <summary>
		/// Example: two requests for "a" leave a count of 2. The first return drops it to 1, and
		/// the second removes both entries, so a later request gets a fresh object. Names that are
		/// not present are ignored.
		/// </summary>
		public void ReturnLockObject(string filename)
		{
			lock (lockObject)
			{
				if (this.documents.ContainsKey(filename))
				{
					int count;
					this.referenceCounts.TryGetValue(filename, out count);
					if (count > 1)
					{
						this.referenceCounts[filename] = count - 1;
					}
					else
					{
						this.documents.Remove(filename);
						this.referenceCounts.Remove(filename);
					}
				}
			}
		}
	}
}
