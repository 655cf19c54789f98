/*
 * Loads, saves and describes transmission records. GetMetaDaten builds a new metadata set from the
 * TransmissionStatus lookup and the TransmissionMethodes table. GetDaten replaces DsDaten's
 * contents with the "Transmissions" rows for the given parameters, and Update writes that table
 * back in a transaction. Because the metadata set lives in a static field, every instance shares
 * whatever GetMetaDaten last built.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;


namespace Midetec.eCLib.WebInterface
{
   
    public class WSTransmission : eCDataLib, IDataLib 
    {
        /// <summary>
        /// Static backing for _DsMeta: one instance's GetMetaDaten replaces the metadata for every
        /// WSTransmission.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
       

        public WSTransmission()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            
            try
            {
                // The second argument is true here, unlike the other GetHilfsDaten calls, which
                // pass only the name and StDeletedRow.Show.
                dsMeta.Tables.Add(GetHilfsDaten("TransmissionStatus", true, StDeletedRow.Show));
                
                IDataAccessLayerBase.IDataAccessObject objDal = getDataAccessObject("TransmissionMethodes");
                dsMeta.Tables.Add(objDal.GetDaten());              
                // The rename comes after Add, so the table is found in the metadata set under
                // "hilTransmissionMethodes" rather than under its data access name.
                dsMeta.Tables["TransmissionMethodes"].TableName = "hilTransmissionMethodes";
            }
            catch (Exception ex)
            {
                throw ex;                
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject objDAL = getDataAccessObject("Transmissions");
                ds.Tables.Add(objDAL.GetDaten(param));

                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }      
        
        public void Update()
        {
            try
            {
                this.BeginnTran();

                // The data access object is fetched inside the try, so a failure to get it also
                // triggers the rollback.
                IDataAccessLayerBase.IDataAccessObject dal = this.getDataAccessObject("Transmissions", true);
                dal.Update(this.DsDaten.Tables["Transmissions"]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
