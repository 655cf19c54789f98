#region

using System;
using IBusinessLayerBase;

#endregion

namespace Midetec.ActiveDirectoryAccessLib
{
    /// <summary>
    /// Only supplies the temporary password; every data method of the interface throws
    /// NotSupportedException.
    /// </summary>
    public class TempPassword : ActiveDirectoryAccessBaseDataLib, IActiveDirectoryAccessLib
    {
        public string GetTempPassword()
        {
            // Uses the "temppassword" system setting, falling back to the built-in default when it
            // is missing, empty or there is no Ticket.
            return LoadEinstellung<string>("temppassword", "Hallo123!");
        }

        #region IActiveDirectoryAccessLib Member

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        public void GetDaten<T>(T param)
        {
            throw new NotSupportedException();
        }

        public void GetDaten<T1, T2>(T1 param1, T2 param2)
        {
            throw new NotSupportedException();
        }

        public void GetDaten<T1, T2, T3>(T1 param1, T2 param2, T3 param3)
        {
            throw new NotSupportedException();
        }

        public void GetDaten<T1, T2, T3, T4>(T1 param1, T2 param2, T3 param3, T4 param4)
        {
            throw new NotSupportedException();
        }

        public void Update()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
