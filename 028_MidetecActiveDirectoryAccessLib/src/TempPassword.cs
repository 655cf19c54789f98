/*
 * Supplies a temporary password: the configured "temppassword" setting when one is found, or
 * otherwise a freshly generated random password of 16 characters. It implements the shared
 * interface, but every load and save method throws NotSupportedException.
 */
#region

using System;
using System.Security.Cryptography;
using IBusinessLayerBase;

#endregion

namespace Midetec.ActiveDirectoryAccessLib
{
    public class TempPassword : ActiveDirectoryAccessBaseDataLib, IActiveDirectoryAccessLib
    {
        public string GetTempPassword()
        {
            // Uses the "temppassword" system setting, falling back to a randomly generated password when it
            // is missing, empty or there is no Ticket.
            string password = LoadEinstellung<string>("temppassword", string.Empty);
            return string.IsNullOrEmpty(password) ? CreateRandomPassword() : password;
        }

        private static string CreateRandomPassword()
        {
            const string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
            const string lower = "abcdefghijkmnopqrstuvwxyz";
            const string digits = "23456789";
            const string special = "!$%&*+-?";
            string all = upper + lower + digits + special;
            // Sixteen bytes come from the cryptographic generator, one for each output character.
            var bytes = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            var chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Positions 0 to 3 draw from uppercase, lowercase, digits and special characters
                // in turn, so each kind appears at least once, and the rest draw from all 65
                // characters. For example, a byte of 50 at position 0 gives 50 % 24 = 2, which is
                // 'C'.
                string set = i == 0 ? upper : i == 1 ? lower : i == 2 ? digits : i == 3 ? special : all;
                chars[i] = set[bytes[i] % set.Length];
            }
            return new string(chars);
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
