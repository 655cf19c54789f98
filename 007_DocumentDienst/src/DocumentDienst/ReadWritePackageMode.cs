/*
 * Chooses between whole-file and package transfer in DocumentServer.
 */
namespace DocumentDienst
{
    internal enum ReadWritePackageMode : short
    {
        /// <summary>
        /// The field's default, so a server without the setting uses plain reads and writes.
        /// </summary>
        None = 0,
        Package = 1
    }
}
