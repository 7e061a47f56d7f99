// Stand-in for the script engine's reporting interface (ScriptEngineInterface): everything the
// engine runs reports its status, progress and messages through these events.
using System;

namespace ScriptEngineInterface
{
	public delegate void ReportableEventHandler(object sender, ReportableEventArgs e);

	/// <summary>
	/// States of an item run (TaskRunning, TaskOk = done with a warning, TaskError, TaskDone) and of
	/// loading a script base (Starting, Running, Completed, Failed).
	/// </summary>
	public enum TaskStatus
	{
		NotStarted,
		TaskRunning,
		TaskOk,
		TaskError,
		TaskDone,
		Starting,
		Running,
		Completed,
		Failed
	}

	public class ReportableEventArgs : EventArgs
	{
		public ReportableEventArgs(IReportable reportableObject, string message, Exception errorException)
		{
			ReportableObject = reportableObject;
			Message = message;
			ErrorException = errorException;
		}

		public IReportable ReportableObject { get; private set; }
		public string Message { get; private set; }
		public Exception ErrorException { get; private set; }
	}

	public interface IReportable
	{
		string Name { get; }
		TaskStatus Status { get; }
		/// <summary>From 0 to 1.</summary>
		double Progress { get; }
		event ReportableEventHandler ItemStarted;
		event ReportableEventHandler ItemFinished;
		event ReportableEventHandler Info;
		event ReportableEventHandler Warn;
		event ReportableEventHandler Error;
		event ReportableEventHandler Debug;
		event ReportableEventHandler ProgressUpdate;
		/// <summary>Drops every handler.</summary>
		void ClearEvents();
	}

	/// <summary>
	/// Carries the events of everything reportable.
	/// </summary>
	public abstract class Reportable : IReportable
	{
		public virtual string Name { get; protected set; }
		public TaskStatus Status { get; set; }
		public double Progress { get; set; }
		/// <summary>The last message raised, for the report.</summary>
		internal string LastMessage { get; private set; }

		public event ReportableEventHandler ItemStarted;
		public event ReportableEventHandler ItemFinished;
		public event ReportableEventHandler Info;
		public event ReportableEventHandler Warn;
		public event ReportableEventHandler Error;
		public event ReportableEventHandler Debug;
		public event ReportableEventHandler ProgressUpdate;

		public void ClearEvents()
		{
			ItemStarted = ItemFinished = Info = Warn = Error = Debug = ProgressUpdate = null;
		}

		private void Raise(ReportableEventHandler handler, string message, Exception ex = null)
		{
			LastMessage = message;
			handler?.Invoke(this, new ReportableEventArgs(this, message, ex));
		}

		internal void OnItemStarted(string message) { Raise(ItemStarted, message); }
		internal void OnItemFinished(string message) { Raise(ItemFinished, message); }
		internal void OnInfo(string message) { Raise(Info, message); }
		internal void OnWarn(string message) { Raise(Warn, message); }
		internal void OnError(string message, Exception ex) { Raise(Error, message, ex); }
		internal void OnProgressUpdate(string message) { Raise(ProgressUpdate, message); }
	}
}
