using System;

namespace Midetec.eCLib.UploadExcel
{
    /// <summary>
    /// Contains error messages.
    /// </summary>
    public class ErrorMessages
    {
        /// <summary>
        /// Country not found.
        /// </summary>
        public const string ErrorCountryNotFound = "Country not found.";
        /// <summary>
        /// State not found.
        /// </summary>
        public const string ErrorStateNotFound = "State not found.";
        /// <summary>
        /// No Company Full Name found.
        /// </summary>
        public const string ErrorCompanyFullNameNotFound = "No Company Full Name found.";
        /// <summary>
        /// No Street found.
        /// </summary>
        public const string ErrorStreetNotFound = "No Street found.";
        /// <summary>
        /// No Town found.
        /// </summary>
        public const string ErrorTownNotFound = "No Town found.";
        /// <summary>
        /// No Transaction Count found.
        /// </summary>
        public const string ErrorTransactionCountNotFound = "No Transaction Count found.";
        /// <summary>
        /// No Supplier ID found.
        /// </summary>
        public const string ErrorSellerIDNotFound = "No Supplier ID found.";
        /// <summary>
        /// Supplier ID not allowed.
        /// </summary>
        public const string ErrorSellerIDNotAllowed = "Supplier ID not allowed.";
        /// <summary>
        /// No Customer ID found.
        /// </summary>
        public const string ErrorBuyerIDNotFound = "No Customer ID found.";
        /// <summary>
        /// Customer ID not allowed.
        /// </summary>
        public const string ErrorBuyerIDNotAllowed = "Customer ID not allowed.";
        /// <summary>
        /// No Invoice number found.
        /// </summary>
        public const string ErrorInvoiceNumberNotFound = "No Invoice number found.";
        /// <summary>
        /// No Invoice Date found.
        /// </summary>
        public const string ErrorInvoiceDateNotFound = "No Invoice Date found.";
        /// <summary>
        /// No Product Count found.
        /// </summary>
        public const string ErrorProductCountNotFound = "No Product Count found.";
        /// <summary>
        /// No Product ID found.
        /// </summary>
        public const string ErrorProductIDInternalNotFound = "No Product ID found.";
        /// <summary>
        /// No Product Description found.
        /// </summary>
        public const string ErrorProductDescriptionNotFound = "No Product Description found.";
        /// <summary>
        /// No Species ID found.
        /// </summary>
        public const string ErrorSpeciesIDNotFound = "No Species ID found.";
        /// <summary>
        /// No Net Weight found.
        /// </summary>
        public const string ErrorNetWeightNotFound = "No Net Weight found.";
        /// <summary>
        /// No Weight unit ID found.
        /// </summary>
        public const string ErrorWeightUnitIDNotFound = "No Weight unit ID found.";
        /// <summary>
        /// No Product Form ID found.
        /// </summary>
        public const string ErrorProductFormIDNotFound = "No Product Form ID found.";
        /// <summary>
        /// No MSC Claim Status ID found.
        /// </summary>
        public const string ErrorMSCClaimStatusIDNotFound = "No MSC Claim Status ID found.";
        /// <summary>
        /// No FAO Catch Area found.
        /// </summary>
        public const string ErrorFaoCatchAreaNotFound = "No FAO Catch Area found.";
        /// <summary>
        /// No Catch Method found.
        /// </summary>
        public const string Error_CatchMethod_Not_Found = "No Catch Method found.";
        /// <summary>
        /// Invoice Number already submitted.
        /// </summary>
        public const string ErrorInvoiceNumberAlreadyExists = "Invoice Number already submitted.";
        /// <summary>
        /// Transaction count sequence not correct.
        /// </summary>
        public const string ErrorTransactionCountNotValid = "Transaction count sequence not correct.";
        /// <summary>
        /// Product count sequence not correct.
        /// </summary>
        public const string ErrorProductCountNotValid = "Product count sequence not correct.";
        /// <summary>
        /// Transaction has different Invoice numbers/dates.
        /// </summary>
        public const string ErrorEqualInvoiceNumberOrDateNotValid = "Transaction has different Invoice numbers/dates.";
        /// <summary>
        /// Different Transaction line data.
        /// </summary>
        public const string ErrorEqualTransactionLineDataNotValid = "Different Transaction line data.";
        /// <summary>
        /// Transaction has more than one Customer/Supplier.
        /// </summary>
        public const string ErrorEqualSellerOrBuyerNotValid = "Transaction has more than one Customer/Supplier.";
        /// <summary>
        /// Entry already exists. Making update.
        /// </summary>

        public const string Info_Make_Update = "Entry already exists. Making update.";
        /// <summary>
        /// Product not found.
        /// </summary>        
        public const string ERRORInvalidProduct = "Product not found.";
        /// <summary>
        /// Product is inactive.
        /// </summary>
        public const string ERRORProductInactive = "Product is inactive.";

        /// <summary>
        /// Number is Negative.
        /// </summary>
        public const string WARN_NegativeNumber = "Number is Negative.";

        /// <summary>
        /// Invalid value '{0}' in column {1}.
        /// </summary>
        public const string InvalidValueInColumn = "Invalid value '{0}' in column {1}.";

        /// <summary>
        /// Progress text shown while rows are validated before import.
        /// </summary>
        public const string CheckingRows = "Checking rows. Please wait ...";

        /// <summary>
        /// Check status.
        /// </summary>
        public const string CheckStatus = "Check status.";

        /// <summary>
        /// Webservice returned null. Please contact the MSC Administrator.
        /// </summary>
        public const string WebServiceResultNull = "Webservice returned null. Please contact the MSC Administrator.";
        /// <summary>
        /// Shown when the localization data needed for the upload cannot be loaded.
        /// </summary>
        public const string FailedLoadingLocalization = "Failed to load localization data. Please contact the MSC Administrator.";
        /// <summary>
        /// Shown when the workbook cannot be opened, for example when it is damaged or not a
        /// spreadsheet.
        /// </summary>
        public const string ErrorOpeningFile = "Error by opening file. The file can be damaged. Please try another file.";
        /// <summary>
        /// Shown when the workbook opened but reading its contents failed part way.
        /// </summary>
        public const string ErrorReadingFile = "Error during reading file. Please try again.";
        /// <summary>
        /// Fallback message for failures that match no more specific message.
        /// </summary>
        public const string UndefinedError = "Undefined error. Please contact the MSC Administrator.";
        /// <summary>
        /// Captions naming the upload template that is in use.
        /// </summary>
        public const string UploadTemplateGroupMember = "Upload template.";
        public const string UploadTemplatePurchase = "Purchase upload template.";
        public const string UploadTemplateSales = "Sales upload template.";
        public const string UploadTemplateSubcontractor = "Sub-contractor upload template";
        public const string UploadReady = "Import finished successfully.";
        /// <summary>
        /// Format string; {0} takes the count of rows that failed validation.
        /// </summary>
        public const string RowsHaveErrors = "{0} row(s) contain errors. Please correct the data before proceed.";
        /// <summary>
        /// Format string; {0} takes the count of rows still waiting for a contact person to be
        /// chosen.
        /// </summary>
        public const string RowsNeedSelection = "{0} row(s) need a selection of the contact person.";
        public const string ImportingRows = "Importing rows. Please wait ...";

        /// <summary>
        /// Captions for the contact mapping choices offered for each imported row.
        /// </summary>
        public const string MapNoContact = "No Contact.";
        public const string MapSelectContact = "Select Contact.";

        public const string MapInsertContact = "Insert new contact.";

        public const string MapLinkContact = "Link to.";

        /// <summary>
        /// Status texts shown while the upload is idle, loading data or stopped.
        /// </summary>
        public const string Idle = "Idle.";

        public const string LoadingLocalization = "Loading localization data. Please wait ...";

        public const string LoadingTableDef = "Loading table definition. Please wait ...";

        public const string Stop = "Stop.";

        /// <summary>
        /// Fewer worksheets than expected.
        /// </summary>
        public const string ErrorFewerWorksheetsthanexpected = "Fewer Worksheets than expected.";

        /// <summary>
        /// Shown when the file cannot be opened because another process holds it, usually the
        /// spreadsheet program itself.
        /// </summary>
        public const string ErrorFileLocked = "File seems to be locked. Please close Excel and try again!";
        public const string ErrorBrandNotValid = "Brand ID is invalid.";
        public const string ErrorCatchMethodNotFound = "Catch method ID is invalid.";
        public const string ErrorClientNotFound = "Client does not exist.";
        public const string ErrorContractDuplicates = "The contract exists multiple times.";

        /// <summary>
        /// Messages for the certification data upload. Texts with {0} and {1} are format strings,
        /// so callers must pass the field name and, for ErrorFieldMaxLen, the maximum length.
        /// </summary>
        public const string ErrorContractStatusNotValid = "Code Contract status is invalid.";
        public const string ErrorCreateType = "Error creating dynamic type. Please contact the Administrator.";
        public const string ErrorDateIsNotValid = "Date of field '{0}' is not valid. Please enter a valid date.";  
        public const string ErrorDateMostRecentInspectionRequired = "Date of most recent inspection is mandatory! Please enter a value.";

        /// <summary>
        /// The country check expects two-letter ISO 3166-1 alpha-2 codes.
        /// </summary>
        public const string ErrorDistributionCountryNotValid = "Country of distribution has to be entered as ISO 3166-1 Alpha 2 Code.";
        public const string ErrorDuplicateMainContactPerson = "The contact person exists already in Ecert multiple times. Data for contact person can't be imported.";

        public const string ErrorEANNumberNotValid = "EAN is invalid.";
        public const string ErrorFacilityDuplicates = "The facility exists multiple times.";
        public const string ErrorFacilityStatusNotValid = "Code Facility status is invalid.";
        public const string ErrorFieldMaxLen = "Max length of field {0} exceeds {1} characters! Please correct the relevant data.";

        /// <summary>
        /// Two constants carry the same text, so callers cannot tell an invalid TA ID from one that
        /// was not found by its message alone.
        /// </summary>
        public const string ErrorInspectionBodyInvalid = "TA ID is invalid.";
        public const string ErrorInspectionBodyNotFound = "TA ID is invalid.";
        public const string ErrorInspectionServiceAndTAIDInvalid = "TA ID doesn't match with assigned inspection body to the client.";
        public const string ErrorInspectionServiceNonGmoNotFound = "Inspection service 'NON-GMO Project' does not exist.";
        public const string ErrorInspectionServiceOCNotFound = "Inspection service 'Organic Certification' does not exist.";
        public const string ErrorInvalidClientID = "Client ID is invalid.";
        public const string ErrorInvalidProductBrandID = "Product/Brand ID is invalid.";
        public const string ErrorFieldMandatory = "Field '{0}' is mandatory. ";
        public const string ErrorMainContactPersonDifferentContact = "The contact person is assigned multiple times with different contact data.";
        public const string ErrorMainContactPersonFirstnameWithoutLastname = "The contact person has only the first name entered. Please enter also the last name.";
        public const string ErrorMultipleInvoicesNotValid = "Transaction level data does not match.";
        /// <summary>
        /// Shown when the uploaded workbook does not match the current template layout.
        /// </summary>
        public const string ErrorOldFileUsed = "Please use new template file for the upload.";
        public const string ErrorPackageDataError = "Package data not correct.";
        public const string ErrorPackageDuplicates = "The package data exists multiple times.";
        public const string ErrorPackageTypeNotFound = "Code Package type is invalid.";
        public const string ErrorPersonDuplicates = "The client exists multiple times.";
        public const string ErrorProductCategoryAdditionalNotValid = "Code Product category - additional is invalid.";
        public const string ErrorProductCategoryNotValid = "Code Product category is invalid.";
        public const string ErrorProductDuplicates = "The product exists multiple times.";
        public const string ErrorUnitNotFound = "Code Unit is invalid.";
        public const string ErrorUPCNotUnique = "UPC is not unique.";
        public const string ErrorUPCNumberNotValid = "UPC is invalid.";

        /// <summary>
        /// Messages for the vessel data upload.
        /// </summary>
        public const string ErrorSiteTypeNotFound = "Site type is invalid.";

        public const string ErrorVesselNameNotFound = "Vesselname does not exist.";

        public const string ErrorRegistrationNumberNotFound = "Registration number does not exist.";

        public const string ErrorVesselNumberTypeNotFound = "Type does not exist.";

        public const string ErrorRegistrationNumberDuplicateNotValid = "Registration number is not unique.";

        public const string ErrorLengthNotANumber = "Length is not a number.";

        public const string ErrorUnitNotValid = "Unit is not valid.";
    }
}
