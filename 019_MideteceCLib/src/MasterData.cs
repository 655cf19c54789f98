/*
 * Loads one lookup table at a time into DsDaten: the entries of one list field, all languages, or
 * all countries. Each loader resets the data set first, so only the result of the latest call
 * remains. The IDataLib members GetDaten(string[]) and Update throw NotSupportedException.
 */
using Midetec.Core;
using System;

namespace Midetec.eCLib
{
    using BusinessLayerBase;
    using ValnoVio.eCInterfaces;
    using IDataAccessLayerBase;
    using System.Data;

    public class MasterData : eCDataLib, IDataLib
    {
        public virtual DataTable DT_BaseStAll
        {
            get { return DsDaten.Tables["BaseSTAll"]; }
        }

        public virtual void GetDaten(int listFieldId)
        {
            // Reset removes the tables of an earlier call, so adding a new table cannot collide
            // with one of the same name already present.
            DsDaten.Reset();

            IDataAccessObject dataAccessObject = getDataAccessObject("BaseSTAll");
            DsDaten.Tables.Add(dataAccessObject.GetDaten(listFieldId.ToString()));
        }

        public void GetLanguages()
        {
            DsDaten.Reset();
            DsDaten.Tables.Add(GetAlleSprachen("Sprache", false));
        }

        public void GetAllCountries()
        {
            DsDaten.Reset();
            DsDaten.Tables.Add(GetAlleLaender("STLaender", false));
        }

        #region IDataLib Members

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        public void Update()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
