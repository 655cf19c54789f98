using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core.Data;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// The settings of one timer job, read from a row of ReminderSettings (and its activation
    /// times from ReminderSettingTime).
    /// </summary>
    public class ReminderSettingsInfo
    {
        public int PK_ReminderSettings { get; set; }
        public Guid FK_Objekt { get; set; }
        public string Bezeichnung { get; set; }
        public string SpracheDefault { get; set; }
        public bool Active { get; set; }
        public bool Mail { get; set; }
        public bool CallUpdate { get; set; }
        public string ExecProcedure { get; set; }
        public int? Timeout { get; set; }
        public Guid PK_WSMethod { get; set; }
        public BL_TimerService.JobType JobType { get; set; }
        /// <summary>The job's own settings (JSON object of string values in column Properties).</summary>
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
        public TimeChecker TimeChecker { get; set; }

        public ReminderSettingsInfo() { }

        /// <summary>
        /// Reads the settings row. The activation times are the rows of ReminderSettingTime with
        /// this FK_ReminderSettings; without them the column Intervall (minutes) is used.
        /// </summary>
        public ReminderSettingsInfo(DataRow settings, IEnumerable<DataRow> times = null)
        {
            PK_ReminderSettings = settings.FieldI<int>("PK_ReminderSettings");
            FK_Objekt = settings.FieldI<Guid>("FK_Objekt");
            Bezeichnung = settings.FieldI<string>("Bezeichnung");
            SpracheDefault = settings.FieldI<string>("SpracheDefault");
            Active = settings.FieldI<bool>("Active");
            Mail = settings.FieldI<bool>("Mail");
            CallUpdate = settings.FieldI<bool>("CallUpdate");
            ExecProcedure = settings.FieldI<string>("ExecProcedure");
            if (settings.Table.Columns.Contains("Timeout") && !settings.IsNull("Timeout"))
                Timeout = Convert.ToInt32(settings["Timeout"]);
            PK_WSMethod = settings.FieldI<Guid>("PK_WSMethod");
            JobType = (BL_TimerService.JobType)settings.FieldI<int>("JobType");
            string props = settings.FieldI<string>("Properties");
            if (!string.IsNullOrEmpty(props))
                Properties = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(props);

            TimeSpan[] activation = (times ?? Enumerable.Empty<DataRow>())
                .Where(r => r.FieldI<int>("FK_ReminderSettings") == PK_ReminderSettings)
                .Select(r => r.ItemArray.OfType<TimeSpan>().Concat(r.ItemArray.OfType<DateTime>().Select(d => d.TimeOfDay)).FirstOrDefault())
                .ToArray();
            TimeChecker = activation.Length > 0 ? new TimeChecker(activation) : new TimeChecker(settings.FieldI<int>("Intervall"));
        }
    }
}
