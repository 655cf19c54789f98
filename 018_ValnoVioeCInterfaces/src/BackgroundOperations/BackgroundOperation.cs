/*
 * Runs a caller-supplied action on a task and records its progress: start and end times, running
 * and cancel flags, any error and a status text. BeginInvoke starts the task. StartTaskAsync sets
 * the start state, raises Started, runs the action with this object so it can check IsCanceled or
 * set Error, then always clears IsRunning, stamps EndTime and raises Finished. Cancel and Wait may
 * be called from other threads while the task runs. Only Name and Status raise PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace ValnoVio.eCInterfaces.BackgroundOperations
{
    public class BackgroundOperation : INotifyPropertyChanged
    {
        /// <summary>
        /// EndTime at DateTime.MinValue means the run has not finished; GetDuration relies on this.
        /// </summary>
        public BackgroundOperation()
        {
            EndTime = DateTime.MinValue;
        }

        [Browsable(false)]
        [Bindable(false)]
        public BackgroundOperationService Service { get; set; }

        private string m_name;
        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }

        string m_status;
        public string Status
        {
            get { return m_status; }
            set
            {
                m_status = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Status"));
            }
        }

        [Browsable(false)]
        [Bindable(false)]
        public bool IsRunning { get; set; }

        [Browsable(false)]
        [Bindable(false)]
        public bool IsCanceled { get; set; }

        [Browsable(false)]
        [Bindable(false)]
        public bool IsNew { get; set; }

        Exception error_;
        [Browsable(false)]
        [Bindable(false)]
        public Exception Error { get { return error_; } set { error_ = value; } }

        [Browsable(false)]
        [Bindable(false)]
        public object UserData { get; set; }

        [Browsable(false)]
        [Bindable(false)]
        public DateTime StartTime { get; private set; }
        [Browsable(false)]
        [Bindable(false)]
        public DateTime EndTime { get; private set; }

        /// <summary>
        /// While EndTime still holds MinValue, the duration is measured up to now, so a running
        /// operation shows growing elapsed time; for example, started 10:00:00 and read at 10:00:05
        /// gives 5 seconds.
        /// </summary>
        public TimeSpan GetDuration()
        {
            if (EndTime != DateTime.MinValue)
                return EndTime.Subtract(StartTime);
            else
                return DateTime.Now.Subtract(StartTime);
        }

        protected Task m_task;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Started;
        public event EventHandler Finished;

        protected virtual void OnStarted()
        {
            if (Started != null)
                Started(this, EventArgs.Empty);
        }

        protected virtual void OnFinished()
        {
            if (Finished != null)
                Finished(this, EventArgs.Empty);
        }

        /// <summary>
        /// The task starts at once, so the returned call does not wait for the action; use Wait to
        /// block until it ends.
        /// </summary>
        public void BeginInvoke(Action<BackgroundOperation> action)
        {
            // The state argument is unused; the lambda captures the action and hands it to
            // StartTaskAsync as object.
            m_task = new Task(a => {StartTaskAsync(action);}, null);

            m_task.Start();
        }

        private void StartTaskAsync(object a)
        {
            Action<BackgroundOperation> action = (Action<BackgroundOperation>)a;

            try
            {
                StartTime = DateTime.Now;
                IsNew = true;
                IsRunning = true;
                // Started, and later Finished and any Status change, are raised inside the task,
                // so handlers may run on a thread other than the caller's.
                OnStarted();
                action(this);
                // A cancel request takes precedence over an error the action stored in Error when
                // the status text is chosen.
                if (IsCanceled)
                    Status = Service.GetString("StatusTextCanceled", "Canceled.");
                else
                    if (Error != null)
                        Status = Error.Message;
            }
            catch (Exception ex)
            {
                // An exception thrown by the action is stored rather than rethrown, so Wait
                // returns normally and callers must inspect Error.
                Error = ex;
                Status = ex.Message;
            }
            finally
            {
                // Runs on success, cancel and failure alike, so Finished is raised exactly once
                // per run.
                IsRunning = false;
                EndTime = DateTime.Now;
                OnFinished();
            }
        }

        /// <summary>
        /// Cancellation only sets a flag; the action keeps running until it checks IsCanceled
        /// itself.
        /// </summary>
        public virtual void Cancel()
        {
            IsCanceled = true;
            Status = Service.GetString("StatusTextCancelling", "Cancelling.");
        }

        public void Wait()
        {
            if (m_task != null)
                m_task.Wait();
        }
    }
}
