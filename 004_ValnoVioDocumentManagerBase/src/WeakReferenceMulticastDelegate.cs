/*
 * Keeps a list of WeakReferenceDelegate entries behind a lock object. Combine wraps and adds a
 * delegate, Invoke passes the same argument array to each entry in insertion order, and Remove or
 * RemoveAll drop entries whose Target_.Target is the same object as the given delegate's Target.
 * The list is created on the first Combine and set back to null by Dispose, so Invoke and the
 * removals do nothing until something has been added.
 */
using System;
using System.Collections.Generic;

namespace ValnoVio.DocumentManagerBase
{
	/// <summary>
	/// Mit dieser Klasse ist es möglich zur MulticastDelegate zusätzlich Garbage Collector fähige Delegates zu entfernen.
	/// Nach </summary>
	/// <link>https://msdn.microsoft.com/en-us/library/ms752322(v=vs.110).aspx#weak_events_and_multicastdelegates</link>
	internal class WeakReferenceMulticastDelegate: IDisposable
	{
		private object weakReferenceLockObject = new object();
		List<WeakReferenceDelegate> weakReferenceDelegates;

		public void Invoke(params object[] arguments)
		{
			if (weakReferenceDelegates != null)
			{
				// Handlers run while the lock is held, in the order they were added.
				lock (weakReferenceLockObject)
				{
						foreach (var weakReferenceDelegate in weakReferenceDelegates)
						{
							weakReferenceDelegate.Invoke(arguments);
						}
				}
			}
		}

		public void Combine(Delegate delegate_)
		{
			if (weakReferenceDelegates == null)
			{
				weakReferenceDelegates = new List<WeakReferenceDelegate>();
			}

			lock (weakReferenceLockObject)
			{
				weakReferenceDelegates.Add(new WeakReferenceDelegate(delegate_));
			}
		}

		public void Remove(Delegate delegate_)
		{
			if (weakReferenceDelegates != null)
			{
				lock (weakReferenceLockObject)
				{
					// Matches by target object only, not by method, and removes just the first
					// entry added for that object; RemoveAll drops every entry with that target.
					var weakReferenceDelegate = weakReferenceDelegates.Find(localweakReferenceDelegates =>
					{
						if(localweakReferenceDelegates.Target_.Target == delegate_.Target)
						{
							return true;
						}
						return false;
					});
					if (weakReferenceDelegate != null)
					{
						weakReferenceDelegates.Remove(weakReferenceDelegate);
					}
				}
			}
		}

		public void RemoveAll(Delegate delegate_)
		{
			if (weakReferenceDelegates != null)
			{
				lock (weakReferenceLockObject)
				{
					var allWeakReferenceDelegate = weakReferenceDelegates.FindAll(localweakReferenceDelegates =>
					{
						if (localweakReferenceDelegates.Target_.Target == delegate_.Target)
						{
							return true;
						}
						return false;
					});

					if (allWeakReferenceDelegate.Count > 0)
					{
						foreach (var weakReferenceDelegate in allWeakReferenceDelegate)
						{
							weakReferenceDelegates.Remove(weakReferenceDelegate);
						}
					}
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && weakReferenceDelegates != null)
			{
				lock (weakReferenceLockObject)
				{
					// After Clear the list is set to null, and a later Combine starts a new one.
					weakReferenceDelegates.Clear();
					weakReferenceDelegates = null;
				}
			}
		}
	}
}
