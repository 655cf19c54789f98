/*
 * Keeps a process-wide registry of inspection-order validators and runs them against an order. The
 * static constructor fills the registry, Find looks a validator up by its Identifier, and
 * ValidateOrder drives the run. The rows of the order's Dt_WorkflowValidators table decide which
 * registered validators run, in which order, and with which message text. All of them append to
 * one shared ValidationResult.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public static class Validators
    {

        #region Fields

        #region private static List<IInspectionOrderValidator> m_validators



        /// <summary>
        /// List containing all available validators.
        /// </summary>
        private static List<IInspectionOrderValidator> m_validators; 

        #endregion

        
        #endregion

        #region Constructors

        #region static Validators()

        /// <summary>
        /// Static Constructor
        /// </summary>
        static Validators()
        {
            // Registration order matters only to Find, which returns the first validator with a
            // matching Identifier. The run order comes from the workflow table rows instead.
            m_validators = new List<IInspectionOrderValidator>();
            m_validators.Add(new FileartenUploadValidator());
            m_validators.Add(new ChecklistValidValidator());
            m_validators.Add(new KontrolleResultValidator());
            m_validators.Add(new AbweichungTextBeiNeinValidator());
            m_validators.Add(new KontrollDatumVonValidator());
            m_validators.Add(new KontrollDatumBisValidator());
            m_validators.Add(new KontrollDatumValidator());
            m_validators.Add(new SchemeSpecificDataValidator());
            m_validators.Add(new KontrolleChecklisteMassnahmeValidator());
            m_validators.Add(new MassnahmentextValid());
            m_validators.Add(new KontrolleChecklisteUebMethodeValidator());
            m_validators.Add(new KontrollTimeVonValidator());
            m_validators.Add(new KontrollTimeBisValidator());
            m_validators.Add(new KontrollTimeVonBisCalculatedValidator());
            m_validators.Add(new KontrolleChecklisteCustomFieldsValidator());    
            m_validators.Add(new KontrolleChecklistePlaceholderReplacedValidator());
            m_validators.Add(new RiskCategoryValidator());
            m_validators.Add(new IntroductionValidator());
            m_validators.Add(new ClientRepresentativeValidator());
        }

        #endregion


        #endregion

        #region Properties

        #region public static IInspectionOrderValidator[] All { get; }

        /// <summary>
        /// Returns all available validators.
        /// </summary>
        public static IInspectionOrderValidator[] All
        {
            get
            {
                // ToArray returns a new array, so callers cannot change the registry through it.
                return m_validators.ToArray();
            }
        }

        #endregion

        #endregion

        #region Methods

        #region public static void Add(IInspectionOrderValidator validator)

        /// <summary>
        /// Adds a validator to the list.
        /// </summary>
        /// <param name="validator"></param>
        public static void Add(IInspectionOrderValidator validator)
        {
            // Nothing stops duplicates here: a validator whose Identifier is already registered is
            // appended but never returned by Find, because the earlier one matches first.
            m_validators.Add(validator);
        }

        #endregion

        #region public static IInspectionOrderValidator Find(Guid identifier)

        /// <summary>
        /// Searched through the available validators by the given identifier and returns the match.
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public static IInspectionOrderValidator Find(Guid identifier)
        {
            // List.Find returns null when no validator has the identifier.
            return m_validators.Find(
                delegate(IInspectionOrderValidator match) { return match.Identifier == identifier; });
        }

        #endregion

        #region public static ValidationResult ValidateOrder(InspectionOrder order)

        /// <summary>
        /// Checks the given order with the assigned validators.
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public static ValidationResult ValidateOrder(InspectionOrder order)
        {


            DataTable dt_WorkflowValidators = order.Storage.Dt_WorkflowValidators;
            DataTable dt_KDLWorkflowValidators = order.Storage.Dt_KDLWorkflowValidators;


            ValidationResult result = new ValidationResult();

            foreach (DataRow row in dt_WorkflowValidators.Rows)
            {
                // The key is parsed from its string form, so a value that is not a GUID throws
                // FormatException. A GUID with no registered validator is skipped silently.
                IInspectionOrderValidator oValidator = Validators.Find(new Guid(row["PK_KonZertWorkFlowValidation"].ToString()));
                if (oValidator != null)
                {
                    ValidatorProperties Properties = new ValidatorProperties(row, dt_KDLWorkflowValidators);
                    // Each validator is one shared instance, so its MessagePattern must be set
                    // from this row before Validate runs, and it keeps that text afterwards.
                    oValidator.MessagePattern = row["ValidierungsText"].ToString();
                    oValidator.Validate(order, Properties, result);  // Aufruf der Validierung
                }
            }

            // The result holds items from every validator that ran; it is empty when none reported
            // anything or the workflow table has no rows.
            return result;
        }
        #endregion

        #endregion
    }
}
