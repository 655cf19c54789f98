/*
 * Data object whose GetDaten ignores its parameters and fills DsDaten only from the metadata set.
 * GetMetaDaten gives it an empty DataSet.
 */
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using System.Data;
using IDataAccessLayerBase;


namespace ValnoVio.eCLib.FLO
{
    public class FloPortal : eCDataLib, IDataLib
    {

        public const string DATATABLENAME = "FloPortal";


        public FloPortal()
        {
        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

        }

        public void GetDaten(string[] param)
        {



            // Clear empties the rows before the merge so that data from a previous call does not
            // remain.
            DsDaten.Clear();
            DsDaten.Merge(DsMetaDaten);

        }


        public void Update()
        {
            
        }



    }





}
