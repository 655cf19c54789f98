namespace Midetec.eCLib.Reminder.SAIQuotationGenerateJob
{
    /// <summary>
    /// Key of the person a report is generated for (handed to the report function in alKeys).
    /// </summary>
    public class PersonKeys
    {
        public string FK_Person { get; set; }

        public override string ToString()
        {
            return FK_Person;
        }
    }
}
