/*
 * Declares the contract for data access objects. Alongside the interface are event-argument types
 * for batch-update progress and server print messages. RowUpdating and RowUpdated wrap the ADO.NET
 * arguments and add an index and a count. Their Errors and Status setters write straight through
 * to the wrapped arguments, so a handler can change how the underlying adapter proceeds.
 * CheckPrintMessage turns a specially formatted print string into message arguments, with or
 * without progress counters. The interface itself combines per-user context properties, many
 * GetDaten overloads returning DataTables, update and bulk methods, and per-command timeouts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IDataAccessLayerBase
{
    /// <summary>
    /// Select, Insert, Update and Delete are the spellings most callers use; they have the values
    /// of Sel, Ins, Upd and Del.
    /// </summary>
    public enum ParameterCommandType { Sel, Ins, Upd, Del, Select = Sel, Insert = Ins, Update = Upd, Delete = Del }
    
    /// <summary>
    /// Carries a count supplied by whoever raises BeginUpdate; it is fixed once constructed.
    /// </summary>
    public class BeginUpdateEventArgs : EventArgs
    {
        public BeginUpdateEventArgs(int count)
        {
            this.Count = count;
        }
        public int Count { get; private set; }
    }

    public class RowUpdatedEventArgs : EventArgs
    {
        public RowUpdatedEventArgs(System.Data.Common.RowUpdatedEventArgs innerArgs, Int32 index, Int32 count)
        {
            this.InnerArgs = innerArgs;
            this.Index = index;
            this.Count = count;
        }
        public Int32 Index { get; private set; }
        public Int32 Count { get; private set; }

        /// <summary>
        /// Public and settable here, unlike the private wrapper in RowUpdatingEventArgs, so
        /// handlers of RowUpdated can reach the raw ADO.NET arguments.
        /// </summary>
        public System.Data.Common.RowUpdatedEventArgs InnerArgs { get; set; }
        public IDbCommand Command => InnerArgs.Command;
        public Exception Errors { get => InnerArgs.Errors; set => InnerArgs.Errors = value; }
        public Int32 RecordsAffected => InnerArgs.RecordsAffected;
        public DataRow Row => InnerArgs.Row;
        public Int32 RowCount => InnerArgs.RowCount;
        public StatementType StatementType => InnerArgs.StatementType;
        public UpdateStatus Status { get => InnerArgs.Status; set => InnerArgs.Status = value; }
    }

    public class RowUpdatingEventArgs : EventArgs
    {
        public RowUpdatingEventArgs(System.Data.Common.RowUpdatingEventArgs innerArgs, Int32 index, Int32 count)
        {
            this.InnerArgs = innerArgs;
            this.Index = index;
            this.Count = count;
        }
        System.Data.Common.RowUpdatingEventArgs InnerArgs { get; set; }
        public Int32 Index { get; private set; }
        public Int32 Count { get; private set; }

        public IDbCommand Command => InnerArgs.Command;
        public Exception Errors { get => InnerArgs.Errors; set => InnerArgs.Errors = value; }
        public DataRow Row => InnerArgs.Row;
        public StatementType StatementType => InnerArgs.StatementType;
        /// <summary>
        /// Writes reach the wrapped arguments, so the adapter acts on a Status a RowUpdating
        /// handler sets.
        /// </summary>
        public UpdateStatus Status { get => InnerArgs.Status; set => InnerArgs.Status = value; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public static MessageReceivedEventArgs CheckPrintMessage(string printMessage)
        {
            //  message string format is:  
            //    "/m" + " Message Text."
            //  or: "/#" + "Current Record" + ".." + "Total Record" + "|" + "Message Text"

            if (!string.IsNullOrEmpty(printMessage))
            {
                if (printMessage.StartsWith("/#"))
                { //  /#Counter1..Counter2|Message Text
                    printMessage = printMessage.Remove(0, 2);

                    // Only the segment right after the counters becomes the message; text after a
                    // second '|' is dropped.
                    string[] sparsed = printMessage.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (sparsed.Length != 0)
                    {
                        Int32 idx = 0;
                        Int32 totalCount = 0;
                        String msg = String.Empty;

                        // Splitting on ".." as a char array splits on every single '.', with
                        // empties removed. Example: "/#3..10|Loading" yields ["3","10"], giving
                        // idx 3, total 10 and message "Loading". A value like "3.5..10" yields
                        // three pieces and leaves both counters at 0.
                        string[] cnt = sparsed[0].Split("..".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (cnt.Length == 2)
                        {
                            Int32.TryParse(cnt[0].Trim(), out idx);
                            Int32.TryParse(cnt[1].Trim(), out totalCount);
                        }

                        if (sparsed.Length > 1)
                        {
                            msg = sparsed[1];
                        }

                        // A failed parse leaves totalCount at 0, so the message is still returned,
                        // just without progress status. Example: "/#|Hi" treats "Hi" as the
                        // counter segment and returns an empty message.
                        if (totalCount > 0)
                        {
                            return new MessageReceivedEventArgs(idx, totalCount, msg);
                        }
                        else
                        {
                            return new MessageReceivedEventArgs(msg);
                        }
                    }
                }
                else if (printMessage.StartsWith("/m "))
                {
                    return new MessageReceivedEventArgs(printMessage.Remove(0, 3));
                }
            }
            return null; //  message is empty or not recognized in proper format.
        }

        public MessageReceivedEventArgs(string message)
        {
            this.Message = message;

            this.hasStatus = false;
        }

        public MessageReceivedEventArgs(int idx, int totalCount, string message)
        {
            this.Idx = idx;
            this.TotalCount = totalCount;
            this.Message = message;

            this.hasStatus = true;
        }

        /// <summary>
        /// True only for instances built with the counter constructor; Idx and TotalCount are
        /// meaningful only then.
        /// </summary>
        public Boolean hasStatus { get; private set; }

        public Int32 Idx { get; private set; }
        public Int32 TotalCount { get; private set; }
        public String Message { get; private set; }
    }

    public interface IDataAccessObject
    {
        event EventHandler<BeginUpdateEventArgs> BeginUpdate;
        event EventHandler EndUpdate;
        event EventHandler<RowUpdatingEventArgs> RowUpdating;
        event EventHandler<RowUpdatedEventArgs> RowUpdated;
        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Set-only, so a caller hands a shared BusinessTransaction to the object but cannot read
        /// it back through this interface.
        /// </summary>
        BusinessTransaction Trans { set; }

        string ConnectionString { get; set; }

        string TicketID { get; set; }
        string PK_User { get; set; }
        String SpracheUI { get; set; }
        int FK_Client { get; set; }
        string PK_Context { get; set; }
        bool isSysAdmin { get; set; }
        ISystemEinstellungen SysEinstellungen { get; set; }
        /// <summary>
        /// Declared settable per object, whereas ApplicationSettings derives the same three flags
        /// from a single mode.
        /// </summary>
        bool IsWebApp { get; set; }
        bool IsClientApp { get; set; }
        bool IsServiceApp { get; set; }

        DataTable GetDatenSuche(params string[] param);
        DataTable GetDatenSuche(string[] param, bool loc);
        DataTable GetDaten();
        /// <summary>
        /// A call with one loose string binds here, not to the params overload; the data access
        /// object takes that string as its first parameter value.
        /// </summary>
        DataTable GetDaten(string TableName);
        DataTable GetDaten(params string[] param);
        DataTable GetDaten(string[] param, string TableName);
        DataTable GetDaten(ProzedurParameter[] param);
        DataTable GetDaten(ProzedurParameter[] param, string TableName);
        DataTable GetDaten(ProzedurParameterCollection param);
        DataTable GetDaten(ProzedurParameterCollection param, string TableName);
        DataTable GetInfo(string[] key);
        string GetDatenXml(string[] param);
        void Update(DataTable daten);
        void Update(DataRow[] daten);
        void BulkUpdate(DataTable daten);
        /// <summary>
        /// The update-ID column name defaults to "UpdateID" and triggers stay off unless
        /// fireTriggers is passed as true.
        /// </summary>
        void BulkInsertTable(DataTable daten, string tableName, Guid UpdateID, string updateIDColName = "UpdateID", bool fireTriggers = false);

        string User { get; set; }
        string Sprache { get; set; }
        int BatchSize { get; set; }
        bool SetPrimaryCol { get; set; }
        MissingSchemaAction missingSchemaAction { get; set; }

        /// <summary>
        /// Each command kind has its own timeout, so a long select need not loosen the limits for
        /// inserts, updates or deletes.
        /// </summary>
        int SelCommandTimeout { get; set; }
        int InsCommandTimeout { get; set; }
        int UpCommandTimeout { get; set; }
        int DelCommandTimeout { get; set; }

        /// <summary>
        /// Takes either spelling of ParameterCommandType, since the aliases share values.
        /// </summary>
        IEnumerable<SqlParameter> GetParametersName(ParameterCommandType commandType);
    }
}
