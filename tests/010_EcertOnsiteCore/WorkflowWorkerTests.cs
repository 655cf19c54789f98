/*
 * Runs three WorkflowSteps through WorkflowWorker.Run(true) on a background thread, with the
 * middle step throwing. StepFinished reports that step's error and gives it the Error status,
 * while the steps before and after it still run and finish.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ecert.Onsite.Core.Threading;
using Xunit;

namespace Tests.EcertOnsiteCore
{
    public class WorkflowWorkerTests
    {
        [Fact]
        public void StepsRunInTurnInTheBackgroundAndAFailedStepDoesNotStopTheRest()
        {
            var ran = new List<string>();
            var errors = new List<Exception>();
            // Lets the test thread wait until the worker raises Finished on its own thread.
            var finished = new ManualResetEvent(false);
            var worker = new WorkflowWorker();
            worker.Steps.Add(new WorkflowStep("Download", (s, e) => ran.Add("Download"), null));
            worker.Steps.Add(new WorkflowStep("Import", (s, e) => { throw new InvalidOperationException("bad file"); }, null));
            worker.Steps.Add(new WorkflowStep("Save", (s, e) => ran.Add("Save"), null));
            worker.StepFinished += (s, e) => { if (!e.Success) errors.Add(e.Error); };
            worker.Finished += (s, e) => finished.Set();

            worker.Run(true);

            // The ten-second limit makes a hung worker fail the test instead of blocking it.
            Assert.True(finished.WaitOne(10000));
            Assert.Equal(new[] { "Download", "Save" }, ran);
            Assert.Equal("bad file", Assert.Single(errors).Message);
            Assert.Equal(new[] { WorkflowStepStatus.Finished, WorkflowStepStatus.Error, WorkflowStepStatus.Finished },
                worker.Steps.ConvertAll(step => step.Status).ToArray());
        }
    }
}
