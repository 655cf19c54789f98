/*
 * Pairs two statements in order; both parts are typed Statement, so a Sequence can hold another
 * Sequence, and both stay null until set. Keywords are "sq" and "sequence".
 */
namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    public class Sequence : Statement
    {
        private Statement firstStatement;
        private Statement secondStatement;

        #region Properties

        public Statement FirstStatement
        {
            get { return firstStatement; }
            set { firstStatement = value; }
        }

        public Statement SecondStatement
        {
            get { return secondStatement; }
            set { secondStatement = value; }
        }

        public static string KurzBezeichnung
        {
            get
            {
                return "sq";
            }
        }
        public static string LangBezeichnung
        {
            get
            {
                return "sequence";
            }
        }
        #endregion
    }
}
