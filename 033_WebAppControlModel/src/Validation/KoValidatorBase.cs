/*
 * Common base for control validators: implements IValidator with fixed answers, links the
 * validator to its view through WebControl, and leaves Validate, getValidatorDictionary and
 * RenderValidator to subclasses. Severity starts as Error.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using ValnoVio.eCInterfaces.Validation;

using WebApp.ControlModel.Interfaces;

namespace WebApp.ControlModel.Validation
{
    public abstract class KoValidatorBase : IControlModelValidator, System.IDisposable
    {
        public KoValidatorBase()
            : base()
        {
            this.Severity = ValidatorSeverity.Error;
        }
        #region default validator properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IWebAppControlModelView WebControl { get; set; }

        /// <summary>
        /// Handlers added here are dropped and never called, since add and remove are empty; the
        /// same holds for AfterValidate.
        /// </summary>
        event EventHandler<ValidatorEventArgs> IValidator.BeforeValidate
        {
            add 
            {
            }
            remove
            {
            }
        }

        event EventHandler<ValidatorEventArgs> IValidator.AfterValidate
        {
            add 
            {
            }
            remove
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Guid FK_Objekt { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        ValidatorObjectType IValidator.ObjectType { get; set; }

        [DefaultValue(ValidatorSeverity.Error)]
        public ValidatorSeverity Severity { get; set; }

        [DefaultValue(default(ValidationTime))]
        public ValidationTime ValidationTime { get; set; }

        /// <summary>
        /// These members are explicit IValidator implementations, reachable only through an
        /// IValidator reference, and only store what is set.
        /// </summary>
        string IValidator.Name { get; set; }

        string IValidator.Text { get; set; }

        string IValidator.Description { get; set; }

        string IValidator.BubbleText { get; set; }

        Guid IValidator.ID { get; set; }

        /// <summary>
        /// Always false, with null Arguments and References, so callers see a validator without
        /// arguments or references.
        /// </summary>
        bool IValidator.HasArguments { get { return false; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        ValidatorArguments IValidator.Arguments { get { return null; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        ValidatorRefCollection IValidator.References { get { return null; } }

        /// <summary>
        /// Always true, so IValidator callers never skip this validator.
        /// </summary>
        bool IValidator.CanExecute()
        {
            return true;
        }

        #endregion

        #region abstract members

        public abstract IValidationResults Validate();
        public abstract Dictionary<string, object> getValidatorDictionary();
        public abstract void RenderValidator(System.Text.StringBuilder sb);
        #endregion


        #region IDisposable Members

        /// <summary>
        /// Only drops the WebControl link; it is virtual so subclasses can extend the cleanup.
        /// </summary>
        public virtual  void Dispose()
        {
            WebControl = null;
        }

        #endregion

    }
}
