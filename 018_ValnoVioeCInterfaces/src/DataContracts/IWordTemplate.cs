using System.ServiceModel;

namespace ValnoVio.eCInterfaces.DataContracts
{
    /// <summary>
    /// Defines the eCert Word Template Service interface.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IWordTemplate
    {
        /// <summary>
        /// Returns the avaialbility state of the service.
        /// </summary>
        /// <returns>Returns a boolean Value. Is true if service can be reached otherwise false.</returns>
        [OperationContract]
        bool IsAlive();

        /// <summary>
        /// Generates one WordTemplate.
        /// </summary>
        /// <param name="wordTemplateDataObject">Object containing the document ids to generate.</param>
        /// <returns>WordTemplateResultObject containing status and error messages as well as the content of the generated document as a byte[].</returns>
        [OperationContract]
        WordTemplateResultObject GenerateWordTemplate(WordTemplateDataObject wordTemplateDataObject);

        /// <summary>
        /// Generates one WordTemplate.
        /// </summary>
        /// <param name="wordTemplateDataObject">Object containing the document ids to generate.</param>
        /// <returns>WordTemplateResultObject containing status and error messages as well as the content of the generated document as a byte[].</returns>
        [OperationContract]
        WordTemplateMultibleResultObjects GenerateWordTemplateMultibleResults(WordTemplateDataObject wordTemplateDataObject);

        /// <summary>
        /// Generates the WordTemplates.
        /// </summary>
        /// <param name="wordTemplateDataObjects">An array of objects containing the ids of the documents to generate.</param>
        /// <returns>Returns an array containing WordTemplateResultObjects with each status and error messages as well as the content of the generated document as a byte[].</returns>
        [OperationContract]
        WordTemplateResultObject[] GenerateWordTemplates(WordTemplateDataObject[] wordTemplateDataObjects);

        /// <summary>
        /// Generates the WordTemplates.
        /// </summary>
        /// <param name="wordTemplateDataObjects">An array of objects containing the ids of the documents to generate.</param>
        /// <returns>Returns an array containing WordTemplateResultObjects with each status and error messages as well as the content of the generated document as a byte[].</returns>
        [OperationContract]
        WordTemplateMultibleResultObjects[] GenerateWordTemplatesMultibleResults(WordTemplateDataObject[] wordTemplateDataObjects);

        /// <summary>
        /// Generates one WordTemplate.
        /// </summary>
        /// <param name="wordTemplatePrintJobIdDataObject">Object containing the PrintJobId</param>
        /// <returns>WordTemplateResultObject containing status and error messages as well as the content of the generated document as a byte[].</returns>

        [OperationContract]
        WordTemplateResultObject GenerateWordTemplateFromPrintJob(WordTemplatePrintJobIdDataObject wordTemplatePrintJobIdDataObject);

        /// <summary>
        /// Generates the WordTemplates.
        /// </summary>
        /// <param name="wordTemplatePrintJobIdDataObjects">An array of objects containing the ids of the documents to generate.</param>
        /// <returns>Returns an array containing WordTemplateResultObjects with each status and error messages as well as the content of the generated document as a byte[].</returns>
        [OperationContract]
        WordTemplateResultObject[] GenerateWordTemplatesFromPrintJobs(WordTemplatePrintJobIdDataObject[] wordTemplatePrintJobIdDataObjects);
    }
}
