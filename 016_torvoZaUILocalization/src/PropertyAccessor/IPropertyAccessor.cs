/*
 * Contract for reading and writing a named property on a context object; implementations are
 * disposable.
 */
using System;

namespace torvoZa.UI.Localization.PropertyAccessor
{
    public interface IPropertyAccessor : IDisposable
    {
        object GetValue(object context, string property);

        void SetValue(object context, string property, object value);
    }
}
