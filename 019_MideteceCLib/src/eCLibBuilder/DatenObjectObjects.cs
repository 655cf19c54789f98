/*
 * Pairs a data object name with an optional table name and an update flag; the constructors chain,
 * so TableName stays null and Update stays false unless they are given.
 */
namespace Midetec.eCLib.eCLibBuilder
{
    public class DatenObjectObjects
    {
        string _DatenObject;
        string _TableName;
        bool _Update=false;

        /// <summary>
        /// The only constructor that sets the name; the other two call it first.
        /// </summary>
        public DatenObjectObjects(string DatenObect)
        {
            _DatenObject = DatenObect;
        }

        public DatenObjectObjects(string DatenObject, string TableName):this(DatenObject)
        {
            _TableName = TableName;
        }

        public DatenObjectObjects(string DatenObject,string TableName, bool Update):this(DatenObject,TableName)
        {
            _Update = Update;
        }




        public string DatenObject
        {
            get { return _DatenObject; }
            set { _DatenObject = value; }
        }

        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        public bool Update
        {
            get { return _Update; }
            set { _Update = value; }
        }
    }
}
