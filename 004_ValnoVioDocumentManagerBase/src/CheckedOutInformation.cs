/*
 * Plain holder pairing the nullable id of a checked-out user with a computer name; the constructor
 * sets both, and both can be changed later through their properties.
 */
using System;

namespace ValnoVio.DocumentManagerBase
{
    public class CheckedOutInformation
    {
        public CheckedOutInformation(Guid? fk_CheckedOutUser, string checkedOutComputerName)
        {
            // Neither argument is checked, so a null for either is stored as it is.
            this.fk_CheckedOutUser = fk_CheckedOutUser;
            this.checkedOutComputerName = checkedOutComputerName;
        }

        //Attribute
        private Guid? fk_CheckedOutUser;
        private string checkedOutComputerName;

        public Guid? FK_CheckedOutUser
        {
            get
            {
                return fk_CheckedOutUser;
            }
            set
            {
                fk_CheckedOutUser = value;
            }
        }

        public string CheckedOutComputerName
        {
            get
            {
                return checkedOutComputerName;
            }
            set
            {
                checkedOutComputerName = value;
            }
        }
    }
}
