/*
 * Builds a Statement tree from the caller's object lists, from a BusinessObjectModel, or from a
 * text description, then has DynamicLibFactory generate the code for it into a new
 * ExtendedGeneric. That instance is returned as the IDataLib, and each Create call makes a new
 * one.
 */
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.eCLibBuilder
{
    public class ExtendedBuilder : IBuilderIntern
    {
        bool dontClearDataSet;
        int fk_Client;

        #region IBuilderIntern Member
        public bool DontClearDataSet
        {
            get { return dontClearDataSet; }
            set { dontClearDataSet = value; 
            }
        }

        public int FK_Client
        {
            get { return fk_Client; }
            set
            {
                fk_Client = value;
            }

        }
        #endregion

        public IDataLib Create(string[] getDatenObjects)
        {
            BusinessObjectCompiler.Statement statement = BusinessObjectCompiler.StatementBuilder.BuildStatement(getDatenObjects);

            ExtendedGeneric extendedGeneric = new ExtendedGeneric();
            // extendedGeneric is passed by ref, so the factory can replace it; the variable is
            // read only after the call, so whatever instance the factory leaves there is the one
            // returned.
            BusinessObjectCompiler.DynamicLibFactory.GenerateDynamicLib(ref extendedGeneric, statement);

            return extendedGeneric;
        }

        public IDataLib Create(string[] getDatenObjects, string[] updateObjects)
        {
            BusinessObjectCompiler.Statement statement = BusinessObjectCompiler.StatementBuilder.BuildStatement(getDatenObjects, updateObjects);

            ExtendedGeneric extendedGeneric = new ExtendedGeneric();
            BusinessObjectCompiler.DynamicLibFactory.GenerateDynamicLib(ref extendedGeneric, statement);

            return extendedGeneric;
        }

        public IDataLib Create(string[] getDatenObjects, string[] updateObjects, string[] languageDatenObjects)
        {
            BusinessObjectCompiler.Statement statement = BusinessObjectCompiler.StatementBuilder.BuildStatement(getDatenObjects, updateObjects, languageDatenObjects);

            ExtendedGeneric extendedGeneric = new ExtendedGeneric();
            BusinessObjectCompiler.DynamicLibFactory.GenerateDynamicLib(ref extendedGeneric, statement);

            return extendedGeneric;
        }

        /// <summary>
        /// Plain strings for lookup objects go to a different BuildStatement overload than the
        /// HilfsDatenObject array below, which also carries the empty-value flag.
        /// </summary>
        public IDataLib Create(string[] getDatenObjects, string[] updateObjects, string[] languageDatenObjects, string[] hilfsDatenObjects)
        {
            BusinessObjectCompiler.Statement statement = BusinessObjectCompiler.StatementBuilder.BuildStatement(getDatenObjects, updateObjects, languageDatenObjects, hilfsDatenObjects);

            ExtendedGeneric extendedGeneric = new ExtendedGeneric();
            BusinessObjectCompiler.DynamicLibFactory.GenerateDynamicLib(ref extendedGeneric, statement);

            return extendedGeneric;

        }

        public IDataLib Create(string[] getDatenObjects, string[] updateObjects, string[] languageDatenObjects, HilfsDatenObject[] hilfsDatenObjects)
        {
            BusinessObjectCompiler.Statement statement = BusinessObjectCompiler.StatementBuilder.BuildStatement(getDatenObjects, updateObjects, languageDatenObjects, hilfsDatenObjects);

            ExtendedGeneric extendedGeneric = new ExtendedGeneric();
            BusinessObjectCompiler.DynamicLibFactory.GenerateDynamicLib(ref extendedGeneric, statement);

            return extendedGeneric;
        }

        public IDataLib Create(string[] getDatenObjects, string[] updateObjects, string[] languageDatenObjects, HilfsDatenObject[] hilfsDatenObjects, MethodCallObject[] methodCallObjects)
        {
            BusinessObjectCompiler.Statement statement = BusinessObjectCompiler.StatementBuilder.BuildStatement(getDatenObjects, updateObjects, languageDatenObjects, hilfsDatenObjects);

            ExtendedGeneric extendedGeneric = new ExtendedGeneric();
            BusinessObjectCompiler.DynamicLibFactory.GenerateDynamicLib(ref extendedGeneric, statement);

            return extendedGeneric;
        }

        /// <summary>
        /// Text form of the same description: Scanner splits the business object string into
        /// tokens, and Parser turns them into a Statement in place of StatementBuilder.
        /// </summary>
        public IDataLib Create(string businessObjectsString)
        {
            BusinessObjectCompiler.Scanner scanner = new BusinessObjectCompiler.Scanner();
            // Scanning must finish first, because the parser reads scanner.Result; the parser's
            // own Result is the Statement handed to the factory.
            scanner.Scan(businessObjectsString);

            BusinessObjectCompiler.Parser parser = new BusinessObjectCompiler.Parser();
            parser.Parse(scanner.Result);

            ExtendedGeneric extendedGeneric = new ExtendedGeneric();

            BusinessObjectCompiler.DynamicLibFactory.GenerateDynamicLib(ref extendedGeneric, parser.Result);

            return extendedGeneric;

        }

        public IDataLib Create(BusinessObjectModel buisnessObjectModel)
        {
            // The whole model is handed to StatementBuilder, which decides from its lists and flag
            // which statements to build.
            BusinessObjectCompiler.Statement statement = BusinessObjectCompiler.StatementBuilder.BuildStatement(buisnessObjectModel);

            ExtendedGeneric extendedGeneric = new ExtendedGeneric();
            BusinessObjectCompiler.DynamicLibFactory.GenerateDynamicLib(ref extendedGeneric, statement);

            return extendedGeneric;
        }
    }
}
