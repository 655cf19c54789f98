/*
 * Loads and saves KonZertSammelauftrag rows through the adapter inherited from Dal. GetDaten reads
 * by the @PK_KonZertSammelauftrag key in param[0]. InitUpdateCommands binds Ins_, UP_ and
 * Del_KonZertSammelauftrag to row columns so the adapter can write added, changed and deleted
 * rows. The update command maps far more columns than the insert, among them ErrorKO,
 * FK_WfSchritt, Plandatum, FK_Reviewer and two output flags, so values in those columns of a new
 * row are not sent on insert.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class KonZertSammelauftrag : Dal
    {
        public KonZertSammelauftrag()
        {

        }

        protected override void InitUpdateCommands()
        {
            
                //insert
                DataAdapter.InsertCommand.Parameters.Clear();
                // Each Add binds a procedure parameter by name to the same-named row column with a
                // fixed SqlDbType; size 0 leaves the size to the provider, so NVarChar values are
                // sent at their full length.
                DataAdapter.InsertCommand.CommandText = "Ins_KonZertSammelauftrag";
                DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.InsertCommand.Parameters.Add("@PK_KonZertSammelauftrag", SqlDbType.UniqueIdentifier, 0, "PK_KonZertSammelauftrag");
                DataAdapter.InsertCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
                DataAdapter.InsertCommand.Parameters.Add("@KontrolleVon", SqlDbType.DateTime, 0, "KontrolleVon");
                DataAdapter.InsertCommand.Parameters.Add("@KontrolleBis", SqlDbType.DateTime, 0, "KontrolleBis");
                DataAdapter.InsertCommand.Parameters.Add("@FK_KontrollStelle", SqlDbType.UniqueIdentifier, 0, "FK_KontrollStelle");
                DataAdapter.InsertCommand.Parameters.Add("@FK_Kontrollor", SqlDbType.UniqueIdentifier, 0, "FK_Kontrollor");
                DataAdapter.InsertCommand.Parameters.Add("@AnmerkungKontrollor", SqlDbType.NVarChar, 0, "AnmerkungKontrollor");
                DataAdapter.InsertCommand.Parameters.Add("@AnmerkungKontrollor2", SqlDbType.NVarChar, 0, "AnmerkungKontrollor2");
                DataAdapter.InsertCommand.Parameters.Add("@ZertifizierungVon", SqlDbType.DateTime, 0, "ZertifizierungVon");          
                DataAdapter.InsertCommand.Parameters.Add("@ZertifizierungBis", SqlDbType.DateTime, 0, "ZertifizierungBis");
                DataAdapter.InsertCommand.Parameters.Add("@KontaktTage", SqlDbType.Int, 0, "KontaktTage"); 
                DataAdapter.InsertCommand.Parameters.Add("@FK_Zertifizierer", SqlDbType.UniqueIdentifier, 0, "FK_Zertifizierer");
                // FK_Organisation is bound as Char, unlike the other FK_ keys here, which are
                // UniqueIdentifier or Int, so a text value is sent for it.
                DataAdapter.InsertCommand.Parameters.Add("@FK_Organisation", SqlDbType.Char, 0, "FK_Organisation");
                DataAdapter.InsertCommand.Parameters.Add("@AnmerkungZertifizierer", SqlDbType.NVarChar, 0, "AnmerkungZertifizierer");
                DataAdapter.InsertCommand.Parameters.Add("@Offen", SqlDbType.Bit, 0, "Offen");
                DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
                // @FK_User is fixed to the User value when these commands are built, not read from
                // the row, so every row saved by this adapter sends the same user until
                // InitUpdateCommands runs again.
                DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
                // InputOutput sends the row's TimeStamp and copies the value the procedure returns
                // back into that column, so the row holds the current value for its next update.
                DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
                // A stored procedure call matches parameters by name, so the ones after @TimeStamp
                // can stand in any order.
                DataAdapter.InsertCommand.Parameters.Add("@BuchungsDatum", SqlDbType.DateTime, 0, "BuchungsDatum");
                // FK_Prioritaet is the only priority sent on insert; FK_Prioritaet2 is mapped only
                // on update.
                DataAdapter.InsertCommand.Parameters.Add("@FK_Prioritaet", SqlDbType.Int, 0, "FK_Prioritaet");
                DataAdapter.InsertCommand.Parameters.Add("@ProbenNahme", SqlDbType.Bit, 0, "ProbenNahme");
                // PlanStartDate and HarvestDate are bound as Date, so only the date part of these
                // column values is sent, while KontrolleVon and the other DateTime parameters keep
                // the time.
                DataAdapter.InsertCommand.Parameters.Add("@PlanStartDate", SqlDbType.Date, 0, "PlanStartDate");
                // DurationPlanned is Decimal with no precision or scale set here, leaving both to
                // the provider.
                DataAdapter.InsertCommand.Parameters.Add("@DurationPlanned", SqlDbType.Decimal, 0, "DurationPlanned");
                DataAdapter.InsertCommand.Parameters.Add("@FK_Hauptverantwortlicher", SqlDbType.UniqueIdentifier, 0, "FK_Hauptverantwortlicher");
                DataAdapter.InsertCommand.Parameters.Add("@HarvestDate", SqlDbType.Date, 0, "HarvestDate");
                DataAdapter.InsertCommand.Parameters.Add("@KOUnannounced", SqlDbType.Bit, 0, "KOUnannounced");


                //update
                DataAdapter.UpdateCommand.Parameters.Clear();
                DataAdapter.UpdateCommand.CommandText = "UP_KonZertSammelauftrag";
                DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.UpdateCommand.Parameters.Add("@PK_KonZertSammelauftrag", SqlDbType.UniqueIdentifier, 0, "PK_KonZertSammelauftrag");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
                DataAdapter.UpdateCommand.Parameters.Add("@KontrolleVon", SqlDbType.DateTime, 0, "KontrolleVon");
                DataAdapter.UpdateCommand.Parameters.Add("@KontrolleBis", SqlDbType.DateTime, 0, "KontrolleBis");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_KontrollStelle", SqlDbType.UniqueIdentifier, 0, "FK_KontrollStelle");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Kontrollor", SqlDbType.UniqueIdentifier, 0, "FK_Kontrollor");
                DataAdapter.UpdateCommand.Parameters.Add("@AnmerkungKontrollor", SqlDbType.NVarChar, 0, "AnmerkungKontrollor");
                DataAdapter.UpdateCommand.Parameters.Add("@AnmerkungKontrollor2", SqlDbType.NVarChar, 0, "AnmerkungKontrollor2");
                DataAdapter.UpdateCommand.Parameters.Add("@ZertifizierungVon", SqlDbType.DateTime, 0, "ZertifizierungVon");
                DataAdapter.UpdateCommand.Parameters.Add("@ZertifizierungBis", SqlDbType.DateTime, 0, "ZertifizierungBis");
                DataAdapter.UpdateCommand.Parameters.Add("@KontaktTage", SqlDbType.Int, 0, "KontaktTage"); 
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Zertifizierer", SqlDbType.UniqueIdentifier, 0, "FK_Zertifizierer");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Organisation", SqlDbType.Char, 0, "FK_Organisation");
                DataAdapter.UpdateCommand.Parameters.Add("@AnmerkungZertifizierer", SqlDbType.NVarChar, 0, "AnmerkungZertifizierer");
                DataAdapter.UpdateCommand.Parameters.Add("@Offen", SqlDbType.Bit, 0, "Offen");
                DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
                DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
                DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
                // ErrorKontrollor, ErrorKO and AktError match ErrorZertifizierer, ErrorZE and
                // AktErrorZE in type (NVarChar, Int, Bit); none of the six is sent on insert.
                DataAdapter.UpdateCommand.Parameters.Add("@ErrorKontrollor", SqlDbType.NVarChar, 0, "ErrorKontrollor");
                DataAdapter.UpdateCommand.Parameters.Add("@ErrorKO", SqlDbType.Int, 0, "ErrorKO");
                DataAdapter.UpdateCommand.Parameters.Add("@AktError", SqlDbType.Bit, 0, "AktError");
                DataAdapter.UpdateCommand.Parameters.Add("@ErrorZertifizierer", SqlDbType.NVarChar, 0, "ErrorZertifizierer");
                DataAdapter.UpdateCommand.Parameters.Add("@ErrorZE", SqlDbType.Int, 0, "ErrorZE");
                DataAdapter.UpdateCommand.Parameters.Add("@AktErrorZE", SqlDbType.Bit, 0, "AktErrorZE");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_WfSchritt", SqlDbType.UniqueIdentifier, 0, "FK_WfSchritt");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Prioritaet", SqlDbType.Int, 0, "FK_Prioritaet");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Prioritaet2", SqlDbType.Int, 0, "FK_Prioritaet2");
                // The plan date is split into a Date and a separate Time parameter, so Plandatum
                // and PlandatumTime are saved from two columns.
                DataAdapter.UpdateCommand.Parameters.Add("@Plandatum", SqlDbType.Date, 0, "Plandatum");
                DataAdapter.UpdateCommand.Parameters.Add("@PlandatumTime", SqlDbType.Time, 0, "PlandatumTime");
                DataAdapter.UpdateCommand.Parameters.Add("@DatumKontrolle", SqlDbType.DateTime, 0, "DatumKontrolle");
                DataAdapter.UpdateCommand.Parameters.Add("@DatumKontrollaktVersendet", SqlDbType.DateTime, 0, "DatumKontrollaktVersendet");
                DataAdapter.UpdateCommand.Parameters.Add("@DatumKontrollaktErhalten", SqlDbType.DateTime, 0, "DatumKontrollaktErhalten");
                DataAdapter.UpdateCommand.Parameters.Add("@ProbenNahme", SqlDbType.Bit, 0, "ProbenNahme");
                // @FK_KonzertSaison is sent only on update, next to the two output flags that
                // follow.
                DataAdapter.UpdateCommand.Parameters.Add("@FK_KonzertSaison", SqlDbType.UniqueIdentifier, 0, "FK_KonzertSaison");
                // Output parameters send nothing; after UP_KonZertSammelauftrag runs, the adapter
                // copies the returned bits into the ReturnChangeSaisonOK_KDL and
                // ReturnChangeSaisonOK_CertOff columns of the saved row, where callers can read
                // them after Update.
                DataAdapter.UpdateCommand.Parameters.Add("@ReturnChangeSaisonOK_KDL", SqlDbType.Bit, 1, "ReturnChangeSaisonOK_KDL").Direction = System.Data.ParameterDirection.Output;
                DataAdapter.UpdateCommand.Parameters.Add("@ReturnChangeSaisonOK_CertOff", SqlDbType.Bit, 1, "ReturnChangeSaisonOK_CertOff").Direction = System.Data.ParameterDirection.Output;
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Reviewer", SqlDbType.UniqueIdentifier, 0, "FK_Reviewer");
                // AutoCalcKonDauer and Kontrolldauer are both sent as stored in the row; nothing
                // here computes Kontrolldauer.
                DataAdapter.UpdateCommand.Parameters.Add("@AutoCalcKonDauer", SqlDbType.Bit, 0, "AutoCalcKonDauer");
                DataAdapter.UpdateCommand.Parameters.Add("@Kontrolldauer", SqlDbType.Decimal, 0, "Kontrolldauer");  
                DataAdapter.UpdateCommand.Parameters.Add("@Info1", SqlDbType.NVarChar, 0, "Info1"); 
                DataAdapter.UpdateCommand.Parameters.Add("@Info2", SqlDbType.NVarChar, 0, "Info2");
                DataAdapter.UpdateCommand.Parameters.Add("@PlanStartDate", SqlDbType.Date, 0, "PlanStartDate"); 
                DataAdapter.UpdateCommand.Parameters.Add("@DurationPlanned", SqlDbType.Decimal, 0, "DurationPlanned");
                // TargetTimeFrom and TargetTimeTo are Time parameters, so their columns are sent
                // as time-of-day values without a date.
                DataAdapter.UpdateCommand.Parameters.Add("@TargetTimeFrom", SqlDbType.Time, 0, "TargetTimeFrom");
                DataAdapter.UpdateCommand.Parameters.Add("@TargetTimeTo", SqlDbType.Time, 0, "TargetTimeTo");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Hauptverantwortlicher", SqlDbType.UniqueIdentifier, 0, "FK_Hauptverantwortlicher");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_LeitfadenReihungMerge", SqlDbType.UniqueIdentifier, 0, "FK_LeitfadenReihungMerge");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Backoffice", SqlDbType.UniqueIdentifier, 0, "FK_Backoffice");
                DataAdapter.UpdateCommand.Parameters.Add("@CheckInspectorData", SqlDbType.Bit, 0, "CheckInspectorData");
                DataAdapter.UpdateCommand.Parameters.Add("@HarvestDate", SqlDbType.Date, 0, "HarvestDate");
                DataAdapter.UpdateCommand.Parameters.Add("@KOUnannounced", SqlDbType.Bit, 0, "KOUnannounced");
                // FK_CostCenter and FK_FOGroup are Int keys sent only on update.
                DataAdapter.UpdateCommand.Parameters.Add("@FK_CostCenter", SqlDbType.Int, 0, "FK_CostCenter");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_FOGroup", SqlDbType.Int, 0, "FK_FOGroup");


                //delete
                DataAdapter.DeleteCommand.Parameters.Clear();
                DataAdapter.DeleteCommand.CommandText = "Del_KonZertSammelauftrag";
                DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.DeleteCommand.Parameters.Add("@PK_KonZertSammelauftrag", SqlDbType.UniqueIdentifier, 0, "PK_KonZertSammelauftrag");
                DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

            
        }
        public override DataTable GetDaten(string[] param)
        {
            // The table is created before try so it can be returned after finally has run CleanUp.
            DataTable DT = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertSammelauftrag";

                // Only param[0] is read; an empty array throws IndexOutOfRangeException before the
                // fill, and CleanUp still runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_KonZertSammelauftrag", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, DT);
                DT.TableName = "KonZertSammelauftrag";
                // SetPK is called only after the fill, when the table has the procedure's columns.
                SetPK(DT);
            }
            catch (Exception ex)
            {
                // The exception reaches the caller, and finally still runs CleanUp first.
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return DT;
        }

    }
}
