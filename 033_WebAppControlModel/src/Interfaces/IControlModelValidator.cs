/*
 * Validator contract that ties a validator to its view control and exposes its rules as a
 * name-to-value dictionary.
 */
using System;
using System.Collections.Generic;
using ValnoVio.eCInterfaces.Validation;

namespace WebApp.ControlModel.Interfaces
{
    public interface IControlModelValidator : IValidator, IDisposable
    {
        IWebAppControlModelView WebControl { get; set; }
        Dictionary<string, object> getValidatorDictionary();
    }
}
