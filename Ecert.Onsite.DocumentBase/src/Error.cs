namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// The last failure of a document transfer, shown in the document manager's Error column.
    /// </summary>
    public class Error
    {
        public Error()
        {
        }

        public Error(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; set; }
    }
}
