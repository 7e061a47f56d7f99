// Stand-in for the third-party wizard control (Gui.Wizard), which no registry serves: a control
// that shows one page at a time above Back, Next and Cancel buttons, and the page base classes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Gui.Wizard
{
	public interface IWizardPage
	{
		bool IsFinishPage { get; set; }
	}

	public class PageEventArgs : EventArgs
	{
		public PageEventArgs(IWizardPage page)
		{
			Page = page;
		}

		/// <summary>The page the wizard goes to; a handler may set another page, or its own to stay.</summary>
		public IWizardPage Page { get; set; }
	}

	public delegate void PageEventHandler(object sender, PageEventArgs e);

	public class WizardPage : UserControl, IWizardPage
	{
		public bool IsFinishPage { get; set; }

		public event EventHandler ShowFromNext;
		public event EventHandler ShowFromBack;
		public event PageEventHandler CloseFromNext;
		public event PageEventHandler CloseFromBack;

		internal void OnShow(bool fromNext)
		{
			(fromNext ? ShowFromNext : ShowFromBack)?.Invoke(this, EventArgs.Empty);
		}

		internal void OnClose(bool fromNext, PageEventArgs e)
		{
			(fromNext ? CloseFromNext : CloseFromBack)?.Invoke(this, e);
		}
	}

	/// <summary>
	/// A page with a header of title, subtitle and information above its own controls, which start
	/// at y = 160.
	/// </summary>
	public class CydemexWizardPage : WizardPage
	{
		private string m_Title, m_Subtitle, m_Information;

		public CydemexWizardPage(Form parent)
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
			if (parent != null)
				parent.FormClosing += (sender, e) => ParentFormClosing?.Invoke(this, e);
		}

		/// <summary>Raised when the form that holds the wizard is closing.</summary>
		public event FormClosingEventHandler ParentFormClosing;

		public Wizard ParentWizard
		{
			get { return Parent as Wizard; }
		}

		public string Title
		{
			get { return m_Title; }
			set { m_Title = value; Invalidate(); }
		}

		public string Subtitle
		{
			get { return m_Subtitle; }
			set { m_Subtitle = value; Invalidate(); }
		}

		public string Information
		{
			get { return m_Information; }
			set { m_Information = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.FillRectangle(Brushes.SteelBlue, 0, 0, Width, 70);
			using (Font title = new Font(Font.FontFamily, 13f, FontStyle.Bold))
				TextRenderer.DrawText(e.Graphics, Title, title, new Point(16, 12), Color.White);
			TextRenderer.DrawText(e.Graphics, Subtitle, Font, new Point(18, 46), Color.White);
			TextRenderer.DrawText(e.Graphics, Information, Font, new Rectangle(50, 85, Width - 100, 70), ForeColor, TextFormatFlags.WordBreak);
		}
	}

	/// <summary>
	/// Shows one page of Pages at a time; the first with ShowFromNext when the wizard first shows.
	/// </summary>
	public class Wizard : UserControl
	{
		private readonly FlowLayoutPanel m_Buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8) };
		private readonly Button m_Back = new Button { Name = "buttonBack", Text = "< &Tillbaka", Size = new Size(80, 24) };
		private readonly Button m_Next = new Button { Name = "buttonNext", Text = "&Nästa >", Size = new Size(80, 24) };
		private readonly Button m_Cancel = new Button { Name = "buttonCancel", Text = "&Avbryt", Size = new Size(80, 24) };
		private int m_Index = -1;

		public Wizard()
		{
			m_Buttons.Controls.AddRange(new Control[] { m_Cancel, m_Next, m_Back });
			Controls.Add(m_Buttons);
			m_Back.Click += (sender, e) => Back();
			m_Next.Click += (sender, e) => Next();
			m_Cancel.Click += (sender, e) => Cancel();
		}

		public List<IWizardPage> Pages { get; } = new List<IWizardPage>();

		/// <summary>Raised by Cancel; the parent form closes unless a handler cancels.</summary>
		public event CancelEventHandler CloseFromCancel;

		public bool NextEnabled
		{
			get { return m_Next.Enabled; }
			set { m_Next.Enabled = value; }
		}

		public bool BackEnabled
		{
			get { return m_Back.Enabled; }
			set { m_Back.Enabled = value; }
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control is WizardPage)
			{
				e.Control.Visible = false;
				// The button bar is docked before the pages that fill the rest.
				m_Buttons.SendToBack();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (m_Index < 0 && Pages.Count > 0)
				Activate(0, true);
		}

		private void Activate(int index, bool fromNext)
		{
			m_Index = index;
			foreach (WizardPage page in Pages)
				page.Visible = page == Pages[index];
			BackEnabled = index > 0;
			m_Next.Text = index == Pages.Count - 1 ? "&Slutför" : "&Nästa >";
			((WizardPage)Pages[index]).OnShow(fromNext);
		}

		private void Step(bool forward)
		{
			WizardPage current = (WizardPage)Pages[m_Index];
			PageEventArgs e = new PageEventArgs(Pages[m_Index + (forward ? 1 : -1)]);
			current.OnClose(forward, e);
			int index = Pages.IndexOf(e.Page);
			if (index != m_Index)
				Activate(index, forward);
		}

		/// <summary>Goes to the next page; on the last page it closes the form.</summary>
		public void Next()
		{
			if (m_Index == Pages.Count - 1)
				FindForm()?.Close();
			else
				Step(true);
		}

		public void Back()
		{
			if (m_Index > 0)
				Step(false);
		}

		public void Cancel()
		{
			CancelEventArgs e = new CancelEventArgs();
			CloseFromCancel?.Invoke(this, e);
			if (!e.Cancel)
				FindForm()?.Close();
		}
	}
}
