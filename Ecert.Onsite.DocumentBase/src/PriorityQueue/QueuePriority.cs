namespace Ecert.Onsite.DocumentBase.PriorityQueue
{
    /// <summary>
    /// Rank of a document in the DocumentQueue: the lower the value, the earlier it runs. A single
    /// document the user asked for comes first, then the running inspection, uploads, order
    /// downloads, and last the restarts of interrupted jobs (Queue512).
    /// </summary>
    public enum QueuePriority
    {
        INTERMEDIATE = 1,
        MiddleFocusedInspection = 64,
        Normal = 128,
        DEFAULT = 256,
        Queue512 = 512
    }
}
