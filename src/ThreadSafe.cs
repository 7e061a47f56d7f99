/*
 * Lets a worker thread set properties of WinForms controls: each public method wraps one
 * assignment in a delegate and hands it to Run, which marshals it to the control's UI thread with
 * Invoke and waits for it, or runs it at once when already on that thread.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Plugin.UI.ScriptEngine
{
	/// <summary>
	/// Sets properties of controls from any thread: each call runs on the control's UI thread.
	/// </summary>
	public static class ThreadSafe
	{
		private static void Run(Control control, MethodInvoker action)
		{
			if (control.InvokeRequired)
				control.Invoke(action);
			else
				action();
		}

		public static void SetText(Control control, string text)
		{
			Run(control, delegate { control.Text = text; });
		}

		public static void SetBackColor(Control control, Color color)
		{
			Run(control, delegate { control.BackColor = color; });
		}

		public static void SetForeColor(Control control, Color color)
		{
			Run(control, delegate { control.ForeColor = color; });
		}

		public static void ToggleEnabled(Control control, bool enabled)
		{
			Run(control, delegate { control.Enabled = enabled; });
		}

		/// <summary>
		/// Progress bar properties
		/// </summary>
		public static class ProgressBar
		{
			/// <summary>
			/// A value outside Minimum to Maximum makes the ProgressBar throw
			/// ArgumentOutOfRangeException on the UI thread, and Invoke passes that exception back
			/// to the caller.
			/// </summary>
			public static void Value(System.Windows.Forms.ProgressBar bar, int value)
			{
				Run(bar, delegate { bar.Value = value; });
			}

			public static void Minimum(System.Windows.Forms.ProgressBar bar, int value)
			{
				Run(bar, delegate { bar.Minimum = value; });
			}

			public static void Maximum(System.Windows.Forms.ProgressBar bar, int value)
			{
				Run(bar, delegate { bar.Maximum = value; });
			}
		}
	}
}
