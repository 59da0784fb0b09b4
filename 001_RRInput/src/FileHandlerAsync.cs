/*
 * Adds a one-at-a-time operation queue for platforms whose save back end finishes work through
 * later events. A queued operation runs its command when ProcessQueue finds the handler ready, and
 * a subclass reports the outcome by calling OnSuccess or OnFailure on the active operation.
 */
using System.Collections.Generic;

public abstract class FileHandlerAsync : FileHandler
{
	protected class Operation
	{
		private readonly System.Action command;
		private readonly System.Action onSuccess;
		private readonly System.Action onFailure;


		public Operation(System.Action command, System.Action onSuccess, System.Action onFailure)
		{
			this.command = command;
			this.onSuccess = onSuccess;
			this.onFailure = onFailure;
		}


		public bool IsExecuting { get; private set; }
		public bool IsComplete { get; private set; }


		public void Execute()
		{
			// An operation that is already running or already finished ignores further Execute
			// calls, so it never starts twice.
			if (IsExecuting || IsComplete)
				return;

			IsExecuting = true;
			command?.Invoke();
		}

		public void OnSuccess()
		{
			IsExecuting = false;

			// The first outcome wins; a later success or failure on a completed operation only
			// clears IsExecuting.
			if (IsComplete)
				return;

			IsComplete = true;
			onSuccess?.Invoke();
		}

		public void OnFailure()
		{
			IsExecuting = false;

			if (IsComplete)
				return;

			IsComplete = true;
			onFailure?.Invoke();
		}
	}


	protected Operation activeOperation;
	protected Queue<Operation> operationQueue = new Queue<Operation>();


	protected FileHandlerAsync() { }

	protected virtual bool IsReadyForOperation { get { return true; } }

	/// <summary>
	/// Example: with A then B queued, a first call dequeues and executes A; calls while A runs
	/// change nothing; once A is complete, the next call drops it and starts B.
	/// </summary>
	protected void ProcessQueue()
	{
		if (activeOperation != null && activeOperation.IsComplete)
			activeOperation = null;
		if (operationQueue.Count > 0 && IsReadyForOperation)
		{
			if (activeOperation == null)
				activeOperation = operationQueue.Dequeue();
			if (!activeOperation.IsExecuting)
				activeOperation.Execute();
		}
	}
}
