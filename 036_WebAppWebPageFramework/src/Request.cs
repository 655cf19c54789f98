using System;
using System.Collections;
using System.Data;

namespace WebApp.WebPageFramework
{
    /// <summary>
    /// Hash-Tabelle mit Methoden für Initialisierungsparam
    /// </summary>
    [Serializable()]
    public class ParameterCollection : System.Collections.IEnumerable, IDisposable
    {
        /// <summary>
        /// Keys are parameter names; Set replaces an existing entry, so a name never occurs twice.
        /// </summary>
        private Hashtable htParameter = new Hashtable();
        /// <summary>
        /// erstellen der Instanz
        /// </summary>
        public ParameterCollection()
        {
        }

        /// <summary>
        /// Set Parameter -> InitParam
        /// </summary>
        /// <param name="name">Name des Parameter</param>
        /// <param name="val">Object</param>
        public void Set(string name, object val)
        {
            // The indexer adds or replaces, so setting a name twice keeps only the last value; a
            // null name throws ArgumentNullException.
            htParameter[name] = val;
        }

        /// <summary>
        /// Überprüfen ob Hashtable den Parameter beinhaltet
        /// </summary>
        /// <param name="name">Name des Parameter</param>
        /// <returns>Bool True/False</returns>
        public bool Contains(String name)
        {
            return htParameter.Contains(name);
        }

        /// <summary>
        /// Parameter -> Object
        /// </summary>
        /// <param name="name">gesuchte InitParameter</param>
        /// <returns>Object</returns>
        public object Get(String name)
        {
            return htParameter[name];
        }

        /// <summary>
        /// InitParam entfernen
        /// </summary>
        /// <param name="name">zu entfernenden InitParam</param>
        public void Remove(String name)
        {
            htParameter.Remove(name);
        }

        /// <summary>
        /// ermitteln der Parameter Anzahl
        /// </summary>
        public int Count
        {
            get
            {
                return htParameter.Count;
            }
        }

        /// <summary>
        /// auflistung der Parameter für Enumerierung
        /// </summary>
        /// <returns>Enumerator</returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return htParameter.GetEnumerator();
        }

        /// <summary>
        /// überschreibende InitParameterkopie
        /// </summary>
        /// <param name="collection">ParameterCollection</param>
        public void CopyTo(ParameterCollection collection)
        {
            // Default copy replaces values the target already has for the same name.
            CopyTo(collection, true);
        }

        /// <summary>
        /// bestimmt das alte Parameter nur überschrieben werden wenn im InitParam definiert
        /// </summary>
        /// <param name="collection">ParameterCollection</param>
        /// <param name="overwriteExisting">Bool True/False</param>
        public void CopyTo(ParameterCollection collection, bool overwriteExisting)
        {
            // Copies this collection's entries into the target. With overwriteExisting false, a
            // name already in the target keeps the target's value and only missing names are
            // added.
            foreach (DictionaryEntry entry in this)
            {
                if (collection.Contains(entry.Key.ToString()))
                {
                    if (overwriteExisting)
                    {
                        // The remove is not strictly needed, because Set would replace the value
                        // anyway.
                        collection.Remove(entry.Key.ToString());
                    }
                    else
                    {
                        continue;
                    }
                }
                // Values are copied by reference, so mutable objects end up shared by both
                // collections.
                collection.Set(entry.Key.ToString(), entry.Value);
            }
        }

        /// <summary>
        /// liefert die Werte der Parameter als Array
        /// </summary>
        /// <returns>Array der Parameterwerte</returns>
        public object[] ToArray()
        {
            // Values come back in Hashtable enumeration order, which is not insertion order;
            // callers must not depend on positions.
            object[] result = new object[this.Count];
            int z = -1;
            foreach (DictionaryEntry e in this)
            {
                result[++z] = e.Value;
            }
            return result;
        }

        /// <summary>
        /// After Dispose the inner table is null, so any later call on this instance throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            htParameter.Clear();
            htParameter = null;
        }
    }

    /// <summary>
    /// Abstrakte Klasse für Zeilenwrapper Methoden
    /// </summary>
    [Serializable()]
    public abstract class DataRowWrapper
    {
        /// <summary>
        /// Holds the navigation row; every property of a derived class is read from this row.
        /// </summary>
        private DataRow row;

        /// <summary>
        /// Parameter Daten instanzieren
        /// </summary>
        /// <param name="dr">DataRow</param>
        protected DataRowWrapper(DataRow dr)
        {
            row = dr;
        }

        /// <summary>
        /// Zeile der Navigationstabelle aus der DB
        /// </summary>
        protected DataRow Row
        {
            get
            {
                return row;
            }
        }
    }

    /// <summary>
    /// Exceptionklasse für unbekannte Seitenaufrufe -> wird im Customer Project initialisiert
    /// Bsp:    ...
    /// else
    /// {
    ///     throw new PathNotFoundException("login.aspx");
    /// }
    /// </summary>
    public class PathNotFoundException : InvalidOperationException
    {
        /// <summary>
        /// Used when the exception was built from a Guid; the page-name text is used otherwise.
        /// </summary>
        private static string Err_MessagePath = "Path {0} not valid for Request!";
        private static string Err_MessagePage = "Page {0} not valid for Request!";

        private string pageName;
        /// <summary>
        /// Guid.Empty marks the page-name constructor, and Message picks its text from this.
        /// </summary>
        private Guid guid = Guid.Empty;

        /// <summary>
        /// Händle Fehlermeldung für PageKey
        /// </summary>
        /// <param name="guid">Globally unique identifier</param>
        public PathNotFoundException(Guid guid)
            : base()
        {
            this.guid = guid;
        }

        /// <summary>
        /// Händle Fehlermeldung für Seitenaufruf
        /// </summary>
        /// <param name="pageName">Name der Seite die aufgerufen werden soll</param>
        public PathNotFoundException(string pageName)
        {
            this.pageName = pageName;
        }

        /// <summary>
        /// Fehlermeldung 
        /// </summary>
        public override string Message
        {
            get
            {
                // Guid.Empty - PageKey nicht gesetzt
                if (guid != Guid.Empty)
                {
                    // A caller passing Guid.Empty here still gets the page-name text, and pageName
                    // is then null.
                    return string.Format(Err_MessagePath, guid.ToString());
                }
                return string.Format(Err_MessagePage, pageName);

            }
        }
    }

    /// <summary>
    /// Exceptionklasse für Parameter
    /// </summary>
    public class ParameterDefinitionException : ArgumentException
    {
        /// <summary>
        /// Passed to the base class as the message together with the parameter name.
        /// </summary>
        private static string Error_Message = "object-Parameter must have CustomAttribute InitParam(Type)!";

        /// <summary>
        /// Händle Fehlermeldung für Parameter
        /// </summary>
        /// <param name="paramName">Parametername</param>
        public ParameterDefinitionException(string paramName)
            : base(Error_Message, paramName)
        {
        }
    }

    /// <summary>
    /// Händle Fehlermeldung für Datentyp
    /// </summary>
    public class TypeMismatchException : ArgumentException
    {
        private Type typeExpected;
        private Type typeReceived;
        /// <summary>
        /// Placeholders {0} and {1} are filled with the expected and received type names when
        /// Message is read.
        /// </summary>
        private static string Error_Message = "Parametertype does not match value! ({0} excepted, {1} received)";

        /// <summary>
        /// Händle Fehlermeldung weil Datentype einen fehler beinhaltet
        /// </summary>
        /// <param name="paramName">Parameter Name</param>
        /// <param name="typeExpected">erwartete Typ</param>
        /// <param name="typeReceived">erhaltene Typ</param>
        public TypeMismatchException(string paramName, Type typeExpected, Type typeReceived)
            : base(Error_Message, paramName)
        {
            this.typeExpected = typeExpected;
            this.typeReceived = typeReceived;
        }

        /// <summary>
        /// Antwort der Methode OnPageInit()
        /// </summary>
        public override string Message
        {
            get
            {
                // base.Message may already have the parameter name appended by ArgumentException,
                // and Format only fills {0}/{1}, so the appended name is kept.
                return string.Format(base.Message, typeExpected.Name, typeReceived.Name);
            }
        }
    }

    /// <summary>
    /// Händle Methode OnPageInit() mit Parameter auf Existent prüfen
    /// </summary>
    public class SignatureException : Exception
    {
        private ParameterCollection parameters;
        private static string Error_Message = "Method with signature OnPageInit({0}) has to be implemented!";

        /// <summary>
        /// instanziere ParameterCollection
        /// </summary>
        /// <param name="parameters">parameter der InitParameter Collection</param>
        public SignatureException(ParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// Message der OnPageInit Methode generieren bspw OnPageInit("DeviceRowStruct")
        /// </summary>
        public override string Message
        {
            get
            {
                // Builds one type name per parameter, in Hashtable enumeration order; a null value
                // is shown as Object. Example: values "x" and 5 give "OnPageInit(String,Int32)"
                // (order may vary).
                string[] types = new string[parameters.Count];
                int i = 0;
                foreach (DictionaryEntry de in parameters)
                {
                    object val = de.Value;

                    if (val == null)
                    {
                        types[i] = typeof(object).Name;
                    }
                    else
                    {
                        types[i] = val.GetType().Name;
                    }

                    i++;
                }
                return string.Format(Error_Message, string.Join(",", types));
            }
        }
    }

    /// <summary>
    /// Klasse um per CustomAttribut in Methoden aktuelle Request Parameter im Seitencode zu nutzen -> rufe Methode in Base-Page auf
    /// => _PageStart_BL
    /// </summary>
    public class InitParam : Attribute
    {
        private Type type;

        /// <summary>
        /// Parameterübergabe an InitParam
        /// </summary>
        /// <param name="type">Datentyp als Object</param>
        public InitParam(Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// Datentype
        /// </summary>
        public Type Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// Datentype ist nicht leer
        /// </summary>
        /// <param name="obj">Datentype</param>
        /// <returns>Datentype sonst Fehlermeldung</returns>
        public override bool Match(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentException("Parameter is null!", "obj");
            }
            // Match expects a Type, not a value: it is true when that Type can be assigned to the
            // declared type. Any other non-null object throws InvalidCastException.
            return type.IsAssignableFrom((Type)obj);
        }
    }
}
