
/*
 * Defines two IFilter classes whose read-only properties each return a fixed key string. Nothing
 * is stored and nothing is computed.
 */
namespace Midetec.eCLib.MetaDatenPoolImplementaion
{
    public class CertificateHolder : IFilter
    {
        #region KEYS
        public string ZertifikatsTyp
        {
            get
            {
                return "Zertifikatstyp";
            }
        }
        public string CodeNummerart
        {
            get
            {
                return "FSCKSTCodeFK_Nummerart";
            }
        }
        public string FK_AkkreditierungsArt
        {
            get
            {
                return "409";
            }
        }  
        #endregion KEYS
    }

    /// <summary>
    /// Returns exactly the same three strings as CertificateHolder above, so code reading these
    /// keys gets identical values from either class.
    /// </summary>
    public class CertificateHolderMSC : IFilter
    {
        #region KEYS
        public string ZertifikatsTyp
        {
            get
            {
                return "Zertifikatstyp";
            }
        }
        public string CodeNummerart
        {
            get
            {
                return "FSCKSTCodeFK_Nummerart";
            }
        }
        public string FK_AkkreditierungsArt
        {
            get
            {
                return "409";
            }
        }
        #endregion KEYS
    }

}
