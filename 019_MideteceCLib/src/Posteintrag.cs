/*
 * Abstract base for post entries: subclasses supply loading, saving and document handling, and
 * they share DocumentList.
 */
using System;
using System.Collections;
using DocUtil;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for Posteintrag.
	/// </summary>
	public abstract class Posteintrag: eCDataLib, IDataLib
	{
		protected ArrayList DocumentList = new ArrayList();

		public Posteintrag()
		{
		}

		public abstract void GetDaten(string[] param);
		public abstract void Update();
		public abstract void AddDocument(string DocumentPfad);
		public abstract void RemoveDocument(string GUIDfilename);
		public abstract void RemoveDocument(Guid PK);
		public abstract void UpdateDocument(string PK);
		public abstract void RollebackDocuments();
	}
}
