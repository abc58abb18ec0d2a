/*
 * Holds the status and last message of one initialization stage and enforces which status changes
 * are allowed. A stage starts NotRunning. MarkAsInProgress, MarkAsCompleted and
 * MarkAsCompletedWithWarning throw InvalidOperationException on any transition they do not list,
 * while MarkAsFailed is accepted from every status.
 */
using System;

using Brarovo.Front.Api.TordeNo.Common;
using Brarovo.Front.Api.TordeNo.Common.Enums;

namespace MediatorComponent
{
    internal class CashTerminalInitializationStage
    {
        public CashTerminalInitializationStage(string stageName)
        {
            // The name must be non-blank because it identifies the stage in logs and status
            // reports.
            if (string.IsNullOrWhiteSpace(stageName))
                throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace,
                    nameof(stageName));

            StageName = stageName;
            Status = InitializationStageStatus.NotRunning;
            ResultMessage = null;
        }

        // ***Properties***

        public string StageName { get; }

        public string ResultMessage { get; private set; }

        public InitializationStageStatus Status { get; private set; }

        // ***

        public void MarkAsInProgress()
        {
            switch (Status)
            {
                    case InitializationStageStatus.NotRunning:
                    Status = InitializationStageStatus.InProgress;
                    break;
                    // A failed stage ignores a new start and stays in Error, and a later
                    // MarkAsCompleted can still move it on.
                    case InitializationStageStatus.Error:
                    break;
                    // Calling it twice, or after the stage has completed, throws.
                    default:
                    throw new InvalidOperationException($"Stage transition error. Current status: {Status}");
            }
        }

        public void MarkAsCompleted()
        {
            // Error is accepted so that a failed stage can recover to Completed. The message is
            // cleared so the old error no longer shows in status reports.
            if (Status is InitializationStageStatus.InProgress or InitializationStageStatus.Error)
            {
                Status = InitializationStageStatus.Completed;
                ResultMessage = null;
            }
            else
            {
                throw new InvalidOperationException($"Stage transition error. Current status: {Status}");
            }
        }

        public void MarkAsCompletedWithWarning(string warningMessage)
        {
            // Unlike MarkAsCompleted, this does not accept a stage in Error, so a failed stage
            // cannot end in CompletedWithWarnings.
            if (Status is InitializationStageStatus.InProgress)
            {
                Status = InitializationStageStatus.CompletedWithWarnings;
                ResultMessage = warningMessage;
            }
            else
            {
                throw new InvalidOperationException($"Stage transition error. Current status: {Status}");
            }
        }

        public void MarkAsFailed(string errorMessage)
        {
            // There is no status check, so even a completed stage is set back to Error and its
            // message is overwritten.
            Status = InitializationStageStatus.Error;
            ResultMessage = errorMessage;
        }
    }
}
