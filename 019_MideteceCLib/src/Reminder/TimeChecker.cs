using System;
using System.Collections.Generic;
using System.Linq;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// Works out when a job is due from a sorted list of times of day. nextTime and lastTime hold
    /// full dates, while the activation times hold only the time of day.
    /// </summary>
    public class TimeChecker
    {
        private TimeChecker()
        {
            this.lastTime = this.nextTime = DateTime.MinValue;
            this.ActivationTimes = new List<TimeSpan>();
        }

        /// <summary>
        /// Konstruktor. Erstellt eine Liste von Aktivierungszeiten, die zu irgend-
        /// eine Tageszeit (0 - 1440 Minuten) sind und den angegebenen Intervall
        /// eingehalten werden.
        /// </summary>
        /// <param name="intervallMinutes"> Wenn = 0 wird eine Liste mit einem Wert = Mitternacht erstellt.
        /// Wenn 1 - 1440 wird eine Liste von 1440 / intervall erstellt.
        /// </param>
        public TimeChecker(int intervallMinutes) : this()
        {
            // Negative values are treated as 0, which means a single run at midnight. Values above
            // 1440 are capped at one run per day.
            if (intervallMinutes < 0)
                intervallMinutes = 0;

            TimeSpan[] times;
            if (intervallMinutes == 0)
                times = new TimeSpan[] { new TimeSpan(0, 0, 0) };
            else
            {
                if (intervallMinutes > 1440)
                    intervallMinutes = 1440;

                // Integer division drops any remainder. For example, an interval of 90 gives 16
                // times from 00:00 to 22:30, and 1000 gives only 00:00.
                int count = 1440 / intervallMinutes;
                TimeSpan span = new TimeSpan(intervallMinutes / 60, intervallMinutes % 60, 0);
                times = new TimeSpan[count];
                TimeSpan t = new TimeSpan(0,0,0);
                times[0] = t;
                for (int i = 1; i < count; i++)
                {
                    times[i] = t = t.Add(span);
                }
            }

            initActivation(times);
        }

        /// <summary>
        /// Konstruktor mit den möglichen Aktivierungszeiten
        /// </summary>
        /// <param name="activationTimes">
        /// Aktivierungszeiten als Tageszeiten
        /// </param>
        public TimeChecker(System.TimeSpan[] activationTimes) : this()
        {
            initActivation(activationTimes);
        }

        /// <summary>
        /// zuletzt erfolgter aufruf
        /// </summary>
        public DateTime lastTime { get; private set; }

        /// <summary>
        /// nächster geplanter Aufruf
        /// </summary>
        public DateTime nextTime { get; private set; }

        /// <summary>
        /// die sortierten Aktivierungszeiten
        /// </summary>
        public List<TimeSpan> ActivationTimes { get; private set; }

        public bool ForceExecute { get; set; }

        /// <summary>
        /// Null or empty input falls back to midnight, so ActivationTimes is never empty. The first
        /// time later than now becomes nextTime. If none is later, the first time is used, with
        /// today's date.
        /// </summary>
        private void initActivation(TimeSpan[] activationTimes)
        {
            if (activationTimes == null || activationTimes.Length == 0)
            {
                activationTimes = new TimeSpan[] { new TimeSpan(0, 0, 0) };
            }

            this.ActivationTimes.AddRange(activationTimes);
            this.ActivationTimes.Sort();

            var actuallyTimeOfDay = DateTime.Now.TimeOfDay;
            var goTimeOfDay = this.ActivationTimes[0];
            for (int i = 0; i < this.ActivationTimes.Count; i++)
            {
                if (this.ActivationTimes[i] > actuallyTimeOfDay)
                {
                    goTimeOfDay = this.ActivationTimes[i];
                    break;
                }
            }

            this.nextTime = DateTime.Today.Add(goTimeOfDay);
        }

        /// <summary>
        /// prueft, ob der checkTime im Bereich einer ActivationTime ist
        /// </summary>
        /// <param name="checkTime">zu pruefende zeit, normalerweise DateTime.Now</param>
        /// <param name="timeoutSeconds">ztimeout in sekunden des Aufrufers</param>
        /// <param name="setNext">Wenn "true", wird die Zeit für den naechsten Aufruf berechnet"</param>
        /// <returns>wenn keine activationTime erreicht wurde => -1, ansonsten der Index der erreichten ActivationTime</returns>
        public int checkTimeMatchesActivationTime(DateTime checkTime, int timeoutSeconds, bool setNext = true)
        {
            TimeSpan check = checkTime.TimeOfDay;
            //ist die activationTime aktiviert worden?
            int timeIndex = -1;

            //erzwungene Ausführung
            if (this.ForceExecute == true)
            {
                return 1;
            }

            // The window covers twice the caller's timeout before checkTime. A time T is matched
            // when test <= T < checkTime. For example, with a 30 s timeout and a check at
            // 08:00:30, the window runs from 07:59:30 and therefore catches 08:00.
            DateTime test = checkTime.AddSeconds(-timeoutSeconds * 2);

            // Only one match is allowed until the window has moved fully past the last execution,
            // which prevents the same activation from firing twice.
            if (test > this.lastTime)
            {
                TimeSpan through = test.TimeOfDay;
                for (int i = 0; i < this.ActivationTimes.Count; i++)
                {
                    // The comparison is made on time of day only. A window that crosses midnight,
                    // where through is greater than check, matches times on either side of midnight.
                    bool crossesMidnight = through > check;
                    if (crossesMidnight
                        ? (through <= this.ActivationTimes[i] || check > this.ActivationTimes[i])
                        : (through <= this.ActivationTimes[i] && check > this.ActivationTimes[i]))
                    {
                        timeIndex = i;
                        break;
                    }
                }
            }
            if (timeIndex > -1 & setNext)
                setNextTime(checkTime, timeIndex, timeoutSeconds);

            return timeIndex;
        }



        /// <summary>
        /// Berechnet die nächste aufruf-Zeit als neues Mitglied 'nextTime)
        /// </summary>
        /// <param name="executedAt">Zeit des aufrufs. Normalerweise 'DateTime.Now'</param>
        /// <param name="timesIndex">Index in ActivationTimes ausgelösten Wert</param>
        /// <param name="timeoutSeconds"></param>
        /// <returns>immer -1</returns>
        private int setNextTime(DateTime executedAt, int timesIndex, int timeoutSeconds)
        {
            if (timesIndex < 0)
                return -1;

            //auf keinen Fall auf die Sekunden abstellen!!!!
            this.lastTime = executedAt;

            int intervallMinutes = -1;

            if (this.ActivationTimes.Count == 1)
            {
                //nur der aktuelle ActivationTimes-Wert
                //intervall =  24 Stunden
                DateTime nextExec = executedAt.AddSeconds(timeoutSeconds * 2);

                TimeSpan tSpan = nextExec.TimeOfDay;

                if (tSpan < this.ActivationTimes[0])
                {
                    //naechste Abrufzeit ist durch den Timeout noch an diesem Tag gültig.
                    nextExec = executedAt.Date;
                    this.nextTime = nextExec.Add(this.ActivationTimes[0]);
                }
                else
                {
                    //Wenn der aktuelle Timeout ablaeuft, wäre der Aufruf bereits am nächsten Tag gültig.
                    //Zeit für den naechsten Aufruf ist am naechsten Tag (zum TimeOfDay der Activation)
                    nextExec = executedAt.Date;
                    nextExec = nextExec.AddDays(1);

                    this.nextTime = nextExec.Add(this.ActivationTimes[0]);
                }
            }
            else if (this.ActivationTimes.Count > 0)
            {
                //mehr als ein ActivationTimes-Wert
                TimeSpan after = executedAt.TimeOfDay.Add(new TimeSpan(0, 0, 2 * timeoutSeconds));

                // Days can only be 1 at most here, so this branch is not reached. After midnight,
                // "after" stays one day or more, and every time compares less than it, so the
                // schedule rolls to tomorrow.
                if (after.Days > 1)
                    after = new TimeSpan(after.Hours, after.Minutes, after.Seconds);

                int next = 0;
                while (next < this.ActivationTimes.Count && after > this.ActivationTimes[next])
                    next++;

                //naechsten Aufruf bestimmen
                if (next < this.ActivationTimes.Count)
                {
                    //am gleichen Tag mit next
                    DateTime nextExec = executedAt.Date;
                    this.nextTime = nextExec.Add(this.ActivationTimes[next]);
                }
                else
                {
                    //am nächsten Tag mit dem ersten Wert
                    DateTime nextExec = executedAt.Date;
                    nextExec = nextExec.AddDays(1);
                    this.nextTime = nextExec.Add(this.ActivationTimes[0]);
                }
            }

            return intervallMinutes;
        }
    }

}
