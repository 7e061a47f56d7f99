using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Aga.Controls.Tree;
using log4net;
using System.ComponentModel;
using Plugin.UI.ScriptEngine.Properties;
using ScriptEngineInterface;

namespace Plugin.UI.ScriptEngine
{
	/// <summary>
	/// Tree row for one update task; each property setter except Tooltip calls NotifyModel so the
	/// tree redraws the row.
	/// </summary>
	public class TaskTreeNode : Node
	{
		#region members

		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

		private string m_Information;
		private string m_Tooltip;
		private string m_Name;
		private string m_Status;

		private Image m_taskImage;
		private Image m_statusImage;

		/// <summary>
		/// The images are loaded once per type and shared by every node.
		/// </summary>
		private static ComponentResourceManager resources = new ComponentResourceManager(typeof(Resources));
		private static Image m_RunImage = ((Image)(resources.GetObject("Run")));
		private static Image m_WarningImage = ((Image)(resources.GetObject("Warning")));
		private static Image m_ErrorImage = ((Image)(resources.GetObject("Critical")));
		private static Image m_OkImage = ((Image)(resources.GetObject("OK")));
		private static Image m_PauseImage = ((Image)(resources.GetObject("Pause")));

		#endregion members

		/// <summary>
		/// Tree node task 
		/// </summary>
		/// <param name="text"></param>
		public TaskTreeNode(string text) : base(text)
		{
		}

		/// <summary>
		/// The information string of this task
		/// </summary>
		public string Information
		{
			get { return m_Information; }
			set 
			{
				m_Information = value;
				NotifyModel();
			}
		}

		/// <summary>
		/// The tooltip information string of this task
		/// </summary>
		public string Tooltip
		{
			get { return m_Tooltip; }
			set { m_Tooltip = value; }
		}

		/// <summary>
		/// The name of this task
		/// </summary>
		public string Name
		{
			get { return m_Name; }
			set 
			{
				m_Name = value;
				NotifyModel();
			}
		}

		/// <summary>
		/// The task status
		/// </summary>
		public string Status
		{
			get { return m_Status; }
			set 
			{ 
				m_Status = value;
				NotifyModel();
			}
		}

		/// <summary>
		/// Get or set the task icon
		/// </summary>
		public Image TaskIcon 
		{ 
			get { return m_taskImage ; } 
			set
			{
				m_taskImage = value;
				NotifyModel();
			}
		}

		/// <summary>
		/// Get or set the status icon
		/// </summary>
		public Image StatusIcon 
		{ 
			get { return m_statusImage ; } 
			set
			{
				m_statusImage = value;
				NotifyModel();
			}
		}

		/// <summary>
		/// Change the task status
		/// </summary>
		public void StatusChanged(object sender, ReportableEventArgs ea)
		{
			// Only senders that implement IReportable update the row; the status is read from the
			// event arguments, not from the sender.
			if (sender is IReportable)
			{
				switch (ea.ReportableObject.Status)
				{
					case TaskStatus.TaskRunning:
						StatusIcon = TaskTreeNode.m_RunImage;
						Status = "Kör...";
						break;
					case TaskStatus.TaskOk:
						StatusIcon = TaskTreeNode.m_WarningImage;
						Status = "Varning";
						break;
					case TaskStatus.TaskError:
						StatusIcon = TaskTreeNode.m_ErrorImage;
						Status = "Fel";
						break;
					case TaskStatus.TaskDone:
						StatusIcon = TaskTreeNode.m_OkImage;
						Status = "Ok";
						break;
					// Any status not listed here gets the "Pause" image and an empty status text.
					default:
						StatusIcon = TaskTreeNode.m_PauseImage;
						Status = string.Empty;
						break;
				}
			}
		}
	}
}
