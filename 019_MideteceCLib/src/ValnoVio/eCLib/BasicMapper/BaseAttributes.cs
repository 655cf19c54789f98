/*
 * Common abstract base class of the mapping attributes; it adds no members.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    public abstract class BaseAttributes:System.Attribute
    {

        protected BaseAttributes()
        {
        }
    }
}
