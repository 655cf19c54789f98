/*
 * Keeps the UsdaCertificationDataImport instance passed to its constructor in a private field and
 * inherits data access from eCDataLib.
 */
using System;
using Midetec.eCLib.TypedObjects.Tables;

namespace Midetec.eCLib.Reminder.UsdaCertificationDataImportJob
{
    public class UsdaImportCertificationData : eCDataLib
    {
        private UsdaCertificationDataImport _objImport;

        public UsdaImportCertificationData(UsdaCertificationDataImport objImport)
        {
            _objImport = objImport;

        }

        public void UpdateCertificationData(Guid pkPerson)
        {
            
        }


    }
}
