/*
 * Four error flags, all false in a default instance: one overall flag and three for individual
 * checks.
 */
namespace Midetec.eCLib
{
    public struct ErrorOnFinishCertificate
    {
        public bool Error;
        public bool ErrorCheckAddNewProducts;
        public bool ErrorCheckDeleteProducts;
        public bool ErrorCheckHistory;
    }
}
