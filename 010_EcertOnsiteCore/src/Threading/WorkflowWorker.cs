/*
 * Runs the Steps list in order, either on the calling thread or on a pool thread through a
 * delegate's BeginInvoke, raising Started, StepStarted, StepFinished and Finished along the way.
 * Idle is a manual-reset event that is signaled while no run is active, so other threads can wait
 * on it. Cancel only sets a flag that is checked before each step. An exception thrown by a step
 * is caught, recorded in the step's Status and handed to StepFinished listeners, and the run
 * continues.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Ecert.Onsite.Core.Threading
{
    /// <summary>
    /// Allows to sequentially execute a defined list of methods.
    /// </summary>
    public class WorkflowWorker
    {
        public event EventHandler Started;

        public event EventHandler Reset;

        public event EventHandler Finished;

        public event EventHandler<WorkflowStepStartEventArgs> StepStarted;

        public event EventHandler<WorkflowStepFinishedEventArgs> StepFinished;

        public WorkflowWorker()
        {
            // Starts signaled because nothing is running yet. OnStarted resets it and OnFinished
            // sets it again.
            Idle = new ManualResetEvent(true);
            Steps = new List<WorkflowStep>();
        }

        #region Properties

        public ManualResetEvent Idle { get; private set; }

        public List<WorkflowStep> Steps { get; private set; }

        /// <summary>
        /// Returns true, if the execution was canceled by calling "Cancel".
        /// </summary>
        public bool Canceled { get; private set; }

        #endregion

        #region Methods

        public object Args { get; set; }

        public void Run(bool async)
        {
            // Clears Canceled and marks every step Pending so the worker can be run again; a
            // Cancel issued before Run is lost here.
            ResetSteps();

            if (async)
            {
                // Reset before BeginInvoke, so a caller that waits on Idle right after Run returns
                // does not pass before the pool thread reaches OnStarted.
                Idle.Reset();
                var invoker = new MethodInvoker(RunAsync);
                // The invoker is passed as state so RunCallback can call EndInvoke on it.
                invoker.BeginInvoke(RunCallback, invoker);
            }
            else
            {
                RunAsync();
                // A null result tells RunCallback there is no asynchronous call to end; an
                // exception from a listener propagates to the caller before this line.
                RunCallback(null);
            }
        }

        public void ResetSteps()
        {
            Canceled = false;

            foreach (WorkflowStep step in Steps)
            {
                step.Status = WorkflowStepStatus.Pending;
                step.Worker = this;
            }

            if (Reset != null)
            {
                Reset(this, EventArgs.Empty);
            }
        }

        public void Cancel()
        {
            // The step in progress runs to completion; RunAsync stops before the next step, and
            // Finished is still raised.
            Canceled = true;
        }

        #endregion

        #region Private Methods

        private void RunAsync()
        {
            OnStarted();

            foreach (WorkflowStep step in Steps)
            {
                if (Canceled)
                {
                    // Steps not yet reached stay Pending.
                    return;
                }

                step.Status = WorkflowStepStatus.InProgress;

                var stepStartArgs = new WorkflowStepStartEventArgs(step, false);
                OnStepStarted(stepStartArgs);

                if (!stepStartArgs.Skip)
                {
                    var finishArgs = new WorkflowStepFinishedEventArgs(step, false, null);

                    try
                    {
                        // The step is passed as sender, so the handler can read its Args and reach
                        // this worker through Worker.
                        step.Delegate(step, EventArgs.Empty);
                        if (step.Status != WorkflowStepStatus.Skipped)
                            step.Status = WorkflowStepStatus.Finished;

                        finishArgs.Success = true;
                    }
                    catch (Exception ex)
                    {
                        step.Status = WorkflowStepStatus.Error;
                        // important: let the listener decide what to do with the error and how to recover from it (e.g. show details for offline service)
                        finishArgs.Error = ex;
                        finishArgs.Success = false;
                    }

                    // Raised on the thread running the steps, which is a pool thread in an
                    // asynchronous run.
                    OnStepFinished(finishArgs);
                }
            }
        }

        private void RunCallback(IAsyncResult result)
        {
            // A listener's exception from the asynchronous run is shown; rethrown on the pool
            // thread it would end the program and Finished would not be raised.
            try
            {
                if (result != null)
                {
                    ((MethodInvoker)result.AsyncState).EndInvoke(result);
                }
            }
            catch (Exception ex)
            {
                Exceptions.Handle(ex);
            }
            // Reached after a failed asynchronous run too, so Idle is set again and Finished is
            // raised.
            OnFinished();
        }

        #endregion

        #region Event raising

        protected void OnStarted()
        {
            // Also needed for synchronous runs, where Run itself does not reset Idle.
            Idle.Reset();
            if (Started != null)
            {
                Started(this, EventArgs.Empty);
            }
        }

        protected void OnFinished()
        {
            // Set before Finished handlers run, so waiters on Idle may resume while those handlers
            // are still executing.
            Idle.Set();
            if (Finished != null)
            {
                Finished(this, EventArgs.Empty);
            }
        }

        protected void OnStepStarted(WorkflowStepStartEventArgs args)
        {
            if (StepStarted != null)
            {
                StepStarted(this, args);
            }
        }

        protected void OnStepFinished(WorkflowStepFinishedEventArgs args)
        {
            if (StepFinished != null)
            {
                StepFinished(this, args);
            }
        }

        #endregion
    }
}
