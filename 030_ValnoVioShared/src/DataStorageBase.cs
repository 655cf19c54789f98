/*
 * Base for stream-backed storage where every member is an empty virtual, so subclasses override
 * only what they support.
 */
using System;
using System.IO;

namespace ValnoVio.Shared
{
    public abstract class DataStorageBase : IDisposable
    {
        public virtual void Read(Stream stream)
        {
        }

        public virtual void Save(Stream stream)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
