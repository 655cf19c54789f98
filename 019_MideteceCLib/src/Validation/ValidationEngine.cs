/*
 * Loads the validator definitions and runs sets of validators against a shared argument set. In
 * web applications the definition data is cached per session in the ticket; otherwise it is held
 * in a static field. Reset clears both, so the next access reloads. The constructor builds
 * Validators from the DataValidation table through ValidationFactory. Validate copies every
 * argument into each validator and then runs only those whose CanExecute succeeds.
 */
using Midetec.Core;
using System.Linq;
using System.Web;
using System.Collections.Generic;
using System.Data;
using IBusinessLayerBase;
using ValnoVio.eCInterfaces.Validation;

namespace Midetec.eCLib.Validation
{
    public class ValidationEngine
    {
        public static void Reset()
        {
            m_validation = null;
            if (BusinessLayerBase.BusinessBaseObject.Ticket != null)
            {
                BusinessLayerBase.BusinessBaseObject.Ticket["ValidationEngine"] = null;
            }
        }

        private static DataValidation m_validation;
        private static DataValidation M_validation
        {
            get
            {
                DataValidation validation;
                if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                {
                    // A missing entry, or one that is not a DataValidation, is treated as absent
                    // and replaced by freshly loaded data.
                    validation = BusinessLayerBase.BusinessBaseObject.Ticket["ValidationEngine"] as DataValidation;
                    if (validation == null)
                    {
                        BusinessLayerBase.BusinessBaseObject.Ticket["ValidationEngine"] = validation = new DataValidation();
                        validation.GetDatenValidationEngine();
                    }
                }
                else
                {
                    if (m_validation == null)
                    {
                        m_validation = validation = new DataValidation();
                        validation.GetDatenValidationEngine();
                    }
                    else
                        validation = m_validation;
                }
                return validation;
                
            }
        }

        public ValidationEngine()
        {
            // Select is deferred, so ValidationFactory.Create runs again on every enumeration of
            // Validators and yields new instances each time.
            this.Validators = M_validation.DsDaten.Tables["DataValidation"].Select("", "").Select(dr => ValidationFactory.Create(dr));
        }

        public IEnumerable<IValidator> Validators { get; private set; }

        public IValidationResults Validate(IEnumerable<IValidator> validators, ValidatorArguments arguments)
        {
            IValidationResults result = new ValidationResults();
            foreach (IValidator validator in validators)
            {
                foreach (string key in arguments.Keys)
                    validator.Arguments.Set(key, arguments.Eval(key));

                // A validator with a required argument that is still null is skipped without error
                // and adds no results.
                if (validator.CanExecute())
                    result.AddRange(validator.Validate());
            }
            return result;
        }
    }
}
