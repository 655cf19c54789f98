/*
 * Returns a CsvImportTree when csvImportTree is true, otherwise a plain CsvImport.
 */
namespace Midetec.eCLib
{
    public static class CsvImportFactory
    {
        public static CsvImport CreateInstance(bool csvImportTree)
        {
            if (csvImportTree)
                return new CsvImportTree();
            else
                return new CsvImport();
        }
    }
}
