/*
 * Public builder that forwards every Create call unchanged to an internal IBuilderIntern obtained
 * from BuilderFactory, optionally for a given BuilderLevelEnum. It keeps its own copies of
 * DontClearDataSet and FK_Client and pushes them into the internal builder, both when that builder
 * is created and whenever a setter runs afterwards.
 */
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.eCLibBuilder
{
    public class eCLibBuilder: IECLibBuilder
    {
        /// <summary>
        /// Each instance holds its own internal builder, created by its constructor.
        /// </summary>
        IBuilderIntern internBuilder = null;

        bool dontClearDataSet = false;
        /// <summary>
        /// The setter forwards the value to this instance's internal builder.
        /// </summary>
        public bool DontClearDataSet
        {
            get { return dontClearDataSet; }
            set { dontClearDataSet = value;
            // Before the constructor has created the internal builder this check skips forwarding,
            // which is why the constructors copy both values across explicitly.
            if (internBuilder != null)
                internBuilder.DontClearDataSet = value;
            }
        }

        /// <summary>
        /// -1 is only the starting value; both constructors overwrite it from User.FK_Client.
        /// </summary>
        int fk_Client = -1;

        public int FK_Client
        {
            get { return fk_Client; }
            set
            {
                fk_Client = value;
                if (internBuilder != null)
                    internBuilder.FK_Client = value;
            }

        }

        public eCLibBuilder()
        {
            // This runs while internBuilder is still null, so the setter stores the value but
            // forwards nothing; the assignments after BuilderFactory.Create hand both values over.
            // Moving this line below the factory call would forward the value twice but give the
            // same result.
            FK_Client = Midetec.eCLib.User.FK_Client;
            internBuilder = BuilderFactory.Create();
            // dontClearDataSet still holds its initial false at this point, so a new internal
            // builder starts with it false in both constructors.
            internBuilder.DontClearDataSet = dontClearDataSet;
            internBuilder.FK_Client = FK_Client;
        }

        public eCLibBuilder(BuilderLevelEnum builderLevelEnum)
        {
            FK_Client = Midetec.eCLib.User.FK_Client;
            internBuilder = BuilderFactory.Create(builderLevelEnum);
            internBuilder.DontClearDataSet = dontClearDataSet;
            internBuilder.FK_Client = FK_Client;
        }

        #region IECLibBuilder Members

        public IDataLib Create(string[] getDatenObjects)
        {
            return internBuilder.Create(getDatenObjects);
        }

        public IDataLib Create(string[] getDatenObjects, string[] updateObjects)
        {

            return internBuilder.Create(getDatenObjects, updateObjects);
        }

        public IDataLib Create(string[] getDatenObjects, string[] updateObjects, string[] languageDatenObjects)
        {
            return internBuilder.Create(getDatenObjects, updateObjects, languageDatenObjects);
        }

        public IDataLib Create(string[] getDatenObjects, string[] updateObjects, string[] languageDatenObjects, string[] hilfsDatenObjects)
        {
            return internBuilder.Create(getDatenObjects, updateObjects, languageDatenObjects, hilfsDatenObjects);
        }

        public IDataLib Create(string[] getDatenObjects, string[] updateObjects, string[] languageDatenObjects, HilfsDatenObject[] hilfsDatenObjects)
        {
            return internBuilder.Create(getDatenObjects, updateObjects, languageDatenObjects, hilfsDatenObjects);
        }

        public IDataLib Create(string[] getDatenObjects, string[] updateObjects, string[] languageDatenObjects, HilfsDatenObject[] hilfsDatenObjects, MethodCallObject[] methodesToCall)
        {
            return internBuilder.Create(getDatenObjects, updateObjects, languageDatenObjects, hilfsDatenObjects, methodesToCall);
        }

        public IDataLib Create(string businessObjectsString)
        {
            return internBuilder.Create(businessObjectsString);
        }

        public IDataLib Create(BusinessObjectModel buisnessObjectModel)
        {
            return internBuilder.Create(buisnessObjectModel);
        }

        #endregion
    }
}
