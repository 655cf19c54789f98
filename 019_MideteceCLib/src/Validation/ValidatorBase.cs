/*
 * Base class for validators. It holds the configuration set by the factory, the argument set and
 * the references. The public Validate hands a fresh results collection to the subclass override.
 * CanExecute requires every non-optional argument to be non-null. CreateResult formats the
 * configured texts with values supplied by the subclass into a result whose Source is this
 * validator.
 */
using System;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Diagnostics;
using ValnoVio.eCInterfaces.Validation;

namespace Midetec.eCLib.Validation
{
    public abstract class ValidatorBase : IValidator, IDisposable
    {
        protected ILog m_logger = LogManager.GetLogger(typeof(ValidatorBase));

        /// <summary>
        /// The row is not read here; subclasses and the factory read it themselves.
        /// </summary>
        protected ValidatorBase(System.Data.DataRow row)
        {
            this.Arguments = new ValidatorArguments(this);
            this.References = new ValidatorRefCollection();
        }

        public bool CanExecute()
        {
            return ValidateArguments();
        }

        public IValidationResults Validate()
        {
            IValidationResults result = new ValidationResults();
            Validate(result);
            return result;
        }

        protected abstract void Validate(IValidationResults results);

        public bool HasArguments
        {
            get { return (this.Arguments != null && this.Arguments.Count > 0); }
        }

        public Guid ID { get; set; }

        public ValidatorSeverity Severity { get; set; }

        public ValidationTime ValidationTime { get; set; }

        public Guid FK_Objekt { get; set; }

        public ValidatorObjectType ObjectType { get; set; }

        public string Text { get; set; }

        public string Description { get; set; }

        public string Name { get; set; }

        public string BubbleText { get; set; }

        public ValidatorArguments Arguments { get; set; }

        public ValidatorRefCollection References { get; set; }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
                return base.ToString();
            else
                return Name;
        }

        /// <summary>
        /// Raises BeforeValidate when at least one handler is attached; OnAfterValidate below does
        /// the same for AfterValidate.
        /// </summary>
        protected void OnBeforeValidate(ValidatorEventArgs args)
        {
            if (BeforeValidate != null)
                    this.BeforeValidate(this, args);
        }

        protected void OnAfterValidate(ValidatorEventArgs args)
        {
            if (AfterValidate != null)
                    this.AfterValidate(this, args);
        }

        protected bool ValidateArguments()
        {
            if (Arguments == null)
                return true;

            // The first required argument whose value IsNull reports as null disables the
            // validator and logs a warning. Optional null arguments are passed over.
            foreach (string key in Arguments.Keys)
            {
                if (Arguments.Eval(key).IsNull())
                {
                    if (Arguments.IsOptional(key))
                        continue;

                    if (m_logger.IsWarnEnabled)
                        m_logger.WarnFormat("Argument {0} of Validator {1} is not set, Validator disabled!", key, Name);

                    return false;
                }
            }
            return true;
        }

        protected IValidationResult CreateResult(params object[] args)
        {
            var result = new ValidationResult() { Source = this };

            // Arguments that convert to decimal stay unchanged. Others that convert to a DateTime
            // at exactly midnight are replaced by their short date string, so date-only values
            // print without a time. Example: 5 stays 5, while a midnight timestamp loses its time
            // part.
            for (int i = 0; i < args.Length; i++)
            {
                bool sucess;
                var num = args[i].ToType<decimal>(out sucess);
                if (sucess) continue;
                var date = args[i].ToType<DateTime>(out sucess);

                if (sucess && (date.Hour == 0 && date.Minute == 0 && date.Second == 0))
                    args[i] = date.ToShortDateString();
            }

            // Description is formatted only when it contains {0}, Text when it contains {0} or
            // {1}, and BubbleText only with {0}. string.Format throws FormatException if a
            // placeholder index is beyond the number of args.
            if (Description != null && Description.Contains("{0}"))
                result.Description = string.Format(this.Description, args);
            else
                result.Description = this.Description;

            if (Text != null && (Text.Contains("{0}") || Text.Contains("{1}")))
                result.Message = string.Format(this.Text, args);
            else
                result.Message = this.Text;

            if (BubbleText != null && BubbleText.Contains("{0}"))
                result.BubbleText = string.Format(this.BubbleText, args);
            else
                result.BubbleText = BubbleText.ValueOrDefault(result.Message);

            return result;
        }

        public virtual void Dispose()
        {
        }

        public event EventHandler<ValidatorEventArgs> BeforeValidate;

        public event EventHandler<ValidatorEventArgs> AfterValidate;
    }
}
