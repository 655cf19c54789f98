/*
 * Common contract of the data classes here: load data from string or generic parameters, load
 * metadata, save, and expose the data and metadata DataSets.
 */
#region

using System.Data;

#endregion

namespace Midetec.ActiveDirectoryAccessLib
{
    public interface IActiveDirectoryAccessLib
    {
        void GetMetaDaten();

        void GetDaten(string[] param);

        void GetDaten<T>(T param);

        void GetDaten<T1, T2>(T1 param1, T2 param2);

        void GetDaten<T1, T2, T3>(T1 param1, T2 param2, T3 param3);

        void GetDaten<T1, T2, T3, T4>(T1 param1, T2 param2, T3 param3, T4 param4);

        void Update();

        DataSet DsDaten { get; set; }

        DataSet DsMetaDaten { get; set; }
    }
}
