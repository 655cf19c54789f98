/*
 * Marks an existing file read-only by adding the ReadOnly attribute while keeping its other
 * attributes; a missing or already read-only file is left untouched.
 */
using System.IO;

namespace Ecert.Onsite.Document
{
    public class NoCheckOutActivator
    {
        public void CheckOutReadOnly(string fileName)
        {

            if (File.Exists(fileName))
            {
                if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                {
                    File.SetAttributes(fileName, File.GetAttributes(fileName) | FileAttributes.ReadOnly);
                }
            }
        }


    }
}
