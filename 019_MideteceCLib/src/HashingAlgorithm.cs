/*
 * Reads the configured hashing algorithm from the module settings.
 */
using System;
using ValnoVio.CypherLib;

namespace Midetec.eCLib
{
    public class HashingAlgorithm : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private EinstellungZuModul objEinstellungZuModul = new EinstellungZuModul();
        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// SHA1 is passed as the fallback for the HashingAlgorithm setting. SHA512Managed is kept
        /// only when the result is null or empty, and a name that is no enum member makes
        /// Enum.Parse throw.
        /// </summary>
        public HashingAlgorithmEnum GetHashingAlgorithm()
        {
            HashingAlgorithmEnum output = HashingAlgorithmEnum.SHA512Managed;
            if (objEinstellungZuModul != null)
            {
                string m = objEinstellungZuModul.LoadEinstellung<string>("HashingAlgorithm", "SHA1");
                if (m != null && !string.IsNullOrEmpty(m))
                {
                    output = (HashingAlgorithmEnum) Enum.Parse(typeof(HashingAlgorithmEnum), m);
                }
            }
            return output;
        }

        public void Update()
        {
        }
    }
}
