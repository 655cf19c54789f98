/*
 * Turns lists of object names into one right-nested chain of Sequence nodes, each holding a
 * FirstStatement and a SecondStatement, with leaves for reads, updates, language data and helper
 * data in that order. A private builder makes the chain for one list: a single name becomes a leaf
 * of the requested type, and several names become Sequence(first, rest). Each public overload
 * calls the next smaller one and then appends its own list at the tail, which
 * findLastSequenceEntry finds by following SecondStatement. The BusinessObjectModel overload feeds
 * all four lists in at once.
 */
using System;
using System.Linq;
using System.Reflection;
using Midetec.eCLib.eCLibBuilder;

namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// Baut aus den Metadaten für die Geschäftsobjekte eine Statement-Struktur zusammen.
    /// </summary>
    public class StatementBuilder
    {
        /// <summary>
        /// Baut aus den Metadaten für die Geschäftsobjekte eine Statement-Struktur zusammen.
        /// </summary>
        /// <returns>Statement</returns>
        public static Statement BuildStatement(string[] getDatenObjectBuilder)
        {
            // Builds only the read part. One name gives a lone GetDatenObject, several give a
            // Sequence chain, and none gives null.
            return BuildStatement(getDatenObjectBuilder, typeof(GetDatenObject));
        }

        public static Statement BuildStatement(string[] getDatenObjectBuilder, string[] updateObjectBuilder)
        {
            Statement temporaryStatement = BuildStatement(getDatenObjectBuilder, typeof(GetDatenObject));

            // When the read list yields null, neither branch runs and the
            // update list is not added to the result.
            if (temporaryStatement is Sequence)
            {
                // Appends the update chain at the tail: the last leaf moves into a new Sequence as
                // its first part and the update chain becomes its second. Reads [A, B] and updates
                // [U] give Seq(A, Seq(B, U)).
                Sequence lastSequence = findLastSequenceEntry((Sequence)temporaryStatement);
                Sequence newSequence = new Sequence();
                if (lastSequence.SecondStatement != null)
                    newSequence.FirstStatement = lastSequence.SecondStatement;
                else
                    newSequence.FirstStatement = BuildStatement(updateObjectBuilder, typeof(UpdateDatenObject));
                // An empty or null update list yields null here, which leaves a tail Sequence
                // whose second part is null.
                newSequence.SecondStatement = BuildStatement(updateObjectBuilder, typeof(UpdateDatenObject));
                lastSequence.SecondStatement = newSequence;
            }
            else if (temporaryStatement is GetDatenObject)
            {
                // A single read becomes Seq(read, updates), so the next overload sees a Sequence
                // whenever any read exists.
                Sequence newSequence = new Sequence();
                newSequence.FirstStatement = temporaryStatement;
                newSequence.SecondStatement = BuildStatement(updateObjectBuilder, typeof(UpdateDatenObject));
                return newSequence;
            }

            return temporaryStatement;
        }

        public static Statement BuildStatement(string[] getDatenObjectBuilder, string[] updateObjectBuilder, string[] languageObjectBuilder)
        {
            Statement temporaryStatement = BuildStatement(getDatenObjectBuilder, updateObjectBuilder);

            if (temporaryStatement is Sequence)
            {

                // Appends the language chain the same way. After an empty update list the tail
                // found is Seq(B, null), and its null second part is replaced by Seq(language
                // chain, null).
                Sequence lastSequence = findLastSequenceEntry((Sequence)temporaryStatement);
                Sequence newSequence = new Sequence();

                if (lastSequence.SecondStatement != null)
                    newSequence.FirstStatement = lastSequence.SecondStatement;
                else
                    newSequence.FirstStatement = BuildStatement(languageObjectBuilder, typeof(LanguageDatenObject));

                // A second part is built only when the old tail leaf moved into the first
                // position. Otherwise the language chain already sits first and the second part
                // stays null.
                newSequence.SecondStatement = lastSequence.SecondStatement != null ? BuildStatement(languageObjectBuilder, typeof(LanguageDatenObject)) : null;
                lastSequence.SecondStatement = newSequence;
            }
            else if (temporaryStatement is GetDatenObject)
            {
                Sequence newSequence = new Sequence();
                newSequence.FirstStatement = temporaryStatement;
                newSequence.SecondStatement = BuildStatement(languageObjectBuilder, typeof(LanguageDatenObject));
                return newSequence;
            }

            return temporaryStatement;
        }

        public static Statement BuildStatement(string[] getDatenObjectBuilder, string[] updateObjectBuilder, string[] languageObjectBuilder, string[] hilfsObjectBuilder)
        {
            Statement temporaryStatement = BuildStatement(getDatenObjectBuilder, updateObjectBuilder, languageObjectBuilder);

            if (temporaryStatement is Sequence)
            {
                // Appends the helper chain built from name strings at the tail, moving the old
                // tail second part into the first position even when that part is null.
                Sequence lastSequence = findLastSequenceEntry((Sequence)temporaryStatement);
                Sequence newSequence = new Sequence();
                newSequence.FirstStatement = lastSequence.SecondStatement;
                newSequence.SecondStatement = BuildStatement(hilfsObjectBuilder, typeof(HilfsDatenObject));
                lastSequence.SecondStatement = newSequence;
            }
            else if (temporaryStatement is HilfsDatenObject)
            {
                Sequence newSequence = new Sequence();
                newSequence.FirstStatement = temporaryStatement;
                newSequence.SecondStatement = BuildStatement(hilfsObjectBuilder, typeof(HilfsDatenObject));
                return newSequence;
            }

            return temporaryStatement;
        }

        public static Statement BuildStatement(string[] getDatenObjectBuilder, string[] updateObjectBuilder, string[] languageObjectBuilder, Midetec.eCLib.eCLibBuilder.HilfsDatenObject[] hilfsObjectBuilder)
        {
            // The model overload uses this variant, whose helper entries carry a name and an
            // empty-value flag.
            Statement temporaryStatement = BuildStatement(getDatenObjectBuilder, updateObjectBuilder, languageObjectBuilder);

            if (temporaryStatement is Sequence)
            {
                Sequence lastSequence = findLastSequenceEntry((Sequence)temporaryStatement);
                Sequence newSequence = new Sequence();
                newSequence.FirstStatement = lastSequence.SecondStatement;
                // An empty helper array leaves the new tail as Seq(oldTail, null) instead of
                // building a chain.
                newSequence.SecondStatement = hilfsObjectBuilder.Length > 0 ? BuildStatement(hilfsObjectBuilder) : null;
                lastSequence.SecondStatement = newSequence;
            }
            else if (temporaryStatement is GetDatenObject)
            {
                Sequence newSequence = new Sequence();
                newSequence.FirstStatement = temporaryStatement;
                newSequence.SecondStatement = BuildStatement(hilfsObjectBuilder);
                return newSequence;
            }

            return temporaryStatement;
        }

        public static Statement BuildStatement(BusinessObjectModel buisnessObjectModel)
        {
            // ToArray turns the four model lists into arrays, which are combined as reads,
            // updates, language data and helper data in that fixed order.
            string[] getDatenObject = buisnessObjectModel.GetDatenObjects.ToArray();
            string[] updateObject = buisnessObjectModel.UpdateObjects.ToArray();
            string[] languageDatenObject = buisnessObjectModel.LanguageDatenObjects.ToArray();
            Midetec.eCLib.eCLibBuilder.HilfsDatenObject[] hilfsObject = buisnessObjectModel.HilfsDatenObjects.ToArray();

            return BuildStatement(getDatenObject, updateObject, languageDatenObject, hilfsObject);
        }

        /// <summary>
        /// Baue ein Statement-Objekt aus dem ObjectBuilder
        /// </summary>
        /// <param name="objectBuilder"></param>
        /// <param name="typeToGenerate"></param>
        /// <returns></returns>
        private static Statement BuildStatement(string[] objectBuilder, Type typeToGenerate)
        {
            // Recursion ends at an empty list, which gives null, or at a single name. Longer lists
            // split into head and rest, so [A, B, C] gives Seq(A, Seq(B, C)) with every leaf of
            // typeToGenerate.
            if (objectBuilder == null || objectBuilder.Length == 0)
            {
                return null;
            }
            else if (objectBuilder.Length == 1)
            {
                // The target type needs a public parameterless constructor and a public settable
                // ObjectName property. Otherwise GetProperty returns null and SetValue throws. The
                // final cast also requires the type to derive from Statement.
                object resultStatement = Activator.CreateInstance(typeToGenerate);
                PropertyInfo objectNameProperty = typeToGenerate.GetProperty("ObjectName");
                objectNameProperty.SetValue(resultStatement, objectBuilder[0], null);
                return (Statement)resultStatement;
            }
            else
            {
                Sequence resultStatement = new Sequence();
                resultStatement.FirstStatement = BuildStatement(new string[] { objectBuilder[0] }, typeToGenerate);
                // Copies every name after the first into an array one shorter, which becomes the
                // input of the recursive call.
                string[] tempObject = new string[objectBuilder.Length - 1];
                for (int i = 0; i < tempObject.Length; i++)
                {
                    tempObject[i] = objectBuilder[i + 1];
                }
                resultStatement.SecondStatement = BuildStatement(tempObject, typeToGenerate);
                return resultStatement;
            }
        }

        /// <summary>
        /// Uses the same head-and-rest recursion for helper entries, and one entry ends it. Each
        /// entry's Object and AddEmptyValue go into a new leaf as ObjectName and a HasNull.
        /// </summary>
        private static Statement BuildStatement(Midetec.eCLib.eCLibBuilder.HilfsDatenObject[] hilfsDatenObjectBuilder)
        {
            if (hilfsDatenObjectBuilder.Length == 1)
            {
                HilfsDatenObject hilfsDatenObject = new HilfsDatenObject();
                hilfsDatenObject.ObjectName = hilfsDatenObjectBuilder[0].Object;
                hilfsDatenObject.HasNullObject = new HasNull(hilfsDatenObjectBuilder[0].AddEmptyValue);
                return hilfsDatenObject;
            }
            else
            {
                Sequence resultStatement = new Sequence();
                HilfsDatenObject hilfsDatenObject = new HilfsDatenObject();
                hilfsDatenObject.ObjectName = hilfsDatenObjectBuilder[0].Object;
                hilfsDatenObject.HasNullObject = new HasNull(hilfsDatenObjectBuilder[0].AddEmptyValue);
                resultStatement.FirstStatement = hilfsDatenObject;

                Midetec.eCLib.eCLibBuilder.HilfsDatenObject[] tempObject = new Midetec.eCLib.eCLibBuilder.HilfsDatenObject[hilfsDatenObjectBuilder.Length - 1];
                for (int i = 0; i < tempObject.Length; i++)
                {
                    tempObject[i] = hilfsDatenObjectBuilder[i + 1];
                }
                resultStatement.SecondStatement = BuildStatement(tempObject);
                return resultStatement;
            }
        }

        /// <summary>
        /// Testen, ob die zweite Sequence bereits eine Sequence ist und in diesem Fall rekursiv weitergehen
        /// da nur so die Häufung von SecondStatements vermieden wird.
        /// Liefert nur dann eine Sequence zurück, wenn die zweite Sequence ein BasicStatement ist.
        /// </summary>
        /// <param name="sequence">Sequence</param>
        /// <returns>Sequence, wenn die Zweite Sequence ein BasicStatement ist.</returns>
        private static Sequence findLastSequenceEntry(Sequence sequence)
        {
            // Chains grow only to the right, so following SecondStatement while it is a Sequence
            // reaches the deepest Sequence, whose second part is a leaf or null. Callers replace
            // exactly that second part.
            if (sequence.SecondStatement is Sequence)
            {
                return findLastSequenceEntry((Sequence)sequence.SecondStatement);
            }
            else
                return sequence;
        }
    }

    /// <summary>
    /// Tabellenname
    ///  Wird benötigt, um für spätere Erweiterungen zwischen Tabellenname und Objektname zu unterscheiden
    /// </summary>
    public class Tablename : Statement
    {
        private string tableName;

        public Tablename(string tableName)
        {
            TableName = tableName;
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public static string KurzBezeichnung
        {
            get { return "tn"; }
        }

        public static string LangBezeichnung
        {
            get { return "tablename"; }
        }
    }

    public class UpdateDatenObject : Statement
    {
        private string objectName;
        /// <summary>
        /// The builder in this file sets only ObjectName, so this stays null for the update
        /// statements it creates.
        /// </summary>
        private Tablename tableName;

        /// <summary>
        /// den zu lesenden Objektnamen
        /// </summary>
        public string ObjectName
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Tabellenname
        ///  Wird benötigt, um für spätere Erweiterungen zwischen Tabellenname und Objektname zu unterscheiden
        /// </summary>
        public Tablename TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// These keywords are static, so they can be read from the type without an instance.
        /// </summary>
        public static string KurzBezeichnung
        {
            get { return "up"; }
        }

        public static string LangBezeichnung
        {
            get { return "updateobject"; }
        }

        public override string ToString()
        {
            // Puts the object name after the base text with one space between them. A null name
            // leaves a trailing space.
            return base.ToString() + " " + objectName;
        }
    }
}
