using System.Collections.Generic;

namespace DocumentDienst
{
	/// <summary>
	/// LOck Objekte erstellen für jedes File und den einzelnen Zugriff synchronisieren.
	/// </summary>
	internal class DocumentLocker
	{
		private static DocumentLocker documentLocker;
		private Dictionary<string, object> documents;
		private object lockObject = new object();

		private DocumentLocker()
		{
			documents = new Dictionary<string, object>();
		}

		public static DocumentLocker CreateInstance()
		{
			if (documentLocker == null)
			{
				documentLocker = new DocumentLocker();
			}
			return documentLocker;
		}

		public object RequestLockObject(string filename)
		{
			lock (lockObject)
			{
				if (documents.ContainsKey(filename))
				{
					return documents[filename];
				}
				else
				{
					object o = new object();
					documents.Add(filename, o);
					return o;
				}
			}
		}

		public void ReturnLockObject(string filename)
		{
			lock (lockObject)
			{
				if (this.documents.ContainsKey(filename))
				{
					this.documents.Remove(filename);
				}
			}
		}
	}
}
