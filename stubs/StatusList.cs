// Stand-in for the third-party status list control (Ctrlsoft.Windows.Forms), which no registry
// serves: a vertical list of items, each shown with the colour and image of its status.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ctrlsoft.Windows.Forms
{
	public enum CurrentStatus { NotStarted, Running, Successful, Failed }

	public class StatusItem : Control
	{
		private CurrentStatus m_Status;
		private int m_Value;

		public StatusItem()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
		}

		public CurrentStatus Status
		{
			get { return m_Status; }
			set { m_Status = value; Invalidate(); }
		}

		/// <summary>From 0 to 100.</summary>
		public int Value
		{
			get { return m_Value; }
			set { m_Value = value; Invalidate(); }
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			StatusList list = Parent as StatusList;
			Color color = ForeColor;
			Image image = null;
			if (list != null && m_Status == CurrentStatus.Successful)
			{
				color = list.ItemCompleteForeColor;
				image = list.ItemCompleteImage;
			}
			else if (list != null && m_Status == CurrentStatus.Failed)
			{
				color = list.ItemFailedForeColor;
				image = list.ItemFailedImage;
			}
			if (image != null)
				e.Graphics.DrawImage(image, 0, 0, 16, 16);
			string text = m_Status == CurrentStatus.Running ? Text + " (" + m_Value + " %)" : Text;
			TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(20, 0, Width - 20, Height), color, TextFormatFlags.EndEllipsis);
		}
	}

	public class StatusItemCollection : Collection<StatusItem>
	{
		private readonly Control m_Owner;

		internal StatusItemCollection(Control owner)
		{
			m_Owner = owner;
		}

		protected override void InsertItem(int index, StatusItem item)
		{
			base.InsertItem(index, item);
			m_Owner.Controls.Add(item);
		}

		public void AddRange(StatusItem[] items)
		{
			foreach (StatusItem item in items)
				Add(item);
		}
	}

	public class StatusList : Control, ISupportInitialize
	{
		public StatusList()
		{
			Items = new StatusItemCollection(this);
		}

		public StatusItemCollection Items { get; private set; }
		public Color ItemCompleteForeColor { get; set; }
		public Image ItemCompleteImage { get; set; }
		public Color ItemFailedForeColor { get; set; }
		public Image ItemFailedImage { get; set; }
		public bool ShowTitle { get; set; }

		public void BeginInit() { }
		public void EndInit() { }

		protected override void OnPaint(PaintEventArgs e)
		{
			if (ShowTitle)
				TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, 0), ForeColor);
		}
	}
}
