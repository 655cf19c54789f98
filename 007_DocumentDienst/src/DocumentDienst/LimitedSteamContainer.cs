/*
 * Process-wide byte-array cache keyed by string and capped at ten entries. Every access goes
 * through the single instance and the one static lock, which also guards its creation. Mode
 * removes an entry whenever it rewrites the matching file in full.
 */
using System.Collections.Generic;

namespace DocumentDienst
{
	/// <summary>
	/// LimitedStreamContainer is cashing data on the server. The amount of Items is limited.
	/// </summary>
	public class LimitedSteamContainer
	{
		#region Properties
		private Dictionary<string, byte[]> dictionary;
		private const int MAXITEMS = 10;
		private static LimitedSteamContainer limitedStreamContainer;
		private static readonly object syncRoot = new object();
		#endregion Properties

		#region Konstruktor
		private LimitedSteamContainer()
		{
			this.dictionary = new Dictionary<string, byte[]>();
		}
		#endregion Konstruktor

		#region Methoden
		public static LimitedSteamContainer CreateInstance()
		{
			lock (syncRoot)
			{
				if (limitedStreamContainer == null)
				{
					limitedStreamContainer = new LimitedSteamContainer();
				}

				return limitedStreamContainer;
			}
		}

		public byte[] Item(string key)
		{
			lock (syncRoot)
			{
				if (this.dictionary.ContainsKey(key))
				{
					return this.dictionary[key];
				}

				// Null means the key is not cached.
				return null;
			}
		}

		public void Add(string key, byte[] data)
		{
			lock (syncRoot)
			{
				// When the cache is full, whichever entry the dictionary enumerator yields first
				// is dropped before adding. Add still throws for a key that is already present,
				// after that eviction has happened.
				if (dictionary.Count >= MAXITEMS)
				{
					Dictionary<string, byte[]>.Enumerator enumerator = dictionary.GetEnumerator();
					enumerator.MoveNext();
					KeyValuePair<string, byte[]> item = enumerator.Current;
					dictionary.Remove(item.Key);
				}

				this.dictionary.Add(key, data);
			}
		}

		public void Remove(string key)
		{
			lock (syncRoot)
			{
				if (dictionary.ContainsKey(key))
				{
					dictionary.Remove(key);
				}
			}
		}
		#endregion Methoden
	}
}
