using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using log4net;
using PluginInterface;
using ScriptEngineInterface;
using Gui.Wizard;
using Plugin.ScriptEngine;
using Cydemex.CydemexPS.Security;
using Plugin.UI.ScriptEngine.Properties;
using WeifenLuo.WinFormsUI.Docking;

namespace Plugin.UI.ScriptEngine
{
	/// <summary>
	/// Base page for the wizard; it gives the pages thread-marshalled button toggling and lazy
	/// access to other plugins through the script engine's host.
	/// </summary>
	public class ScriptEngineWizardPage : CydemexWizardPage
	{
		#region Members

		protected static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		private ScriptEngineUI m_ScriptEngineUI;
		private Plugin.CydemexInfo.CydemexInfo m_CydemexInfo = null;

		private System.Windows.Forms.PictureBox pictureHeader;
		private System.Windows.Forms.Label labelTitle;

		[Browsable(false)]
		private Plugin.Alias.Alias m_Alias;

		private System.ComponentModel.IContainer components;

		#endregion members

		/// <summary>
		/// The parameterless constructor skips InitializeComponent and leaves the UI reference
		/// null, so the plugin proxies return null here.
		/// </summary>
		public ScriptEngineWizardPage() : base(null)
		{
		}

		public ScriptEngineWizardPage(Form parent, ScriptEngineUI ScriptEngineUI) : base(parent)
		{
			InitializeComponent();
			this.m_ScriptEngineUI = ScriptEngineUI;
		}

		/// <summary>
		/// Make a property safe to assign from another thread
		/// </summary>
		protected void SafeToggleButtons(bool value)
		{
			// Until the page is attached to a wizard there are no buttons to change, so the call
			// is ignored.
			if (ParentWizard == null) return; // if page has not been loaded.
			if (ParentWizard.InvokeRequired)
			{
				// A background execution may call this; the call re-enters on the UI thread and
				// blocks until the buttons are updated.
				ParentWizard.Invoke(new Action<bool>(this.SafeToggleButtons), new object[] { value });
			}
			else
			{
				// Next and Back are always set to the same value in this method.
				this.ParentWizard.NextEnabled = this.ParentWizard.BackEnabled = value;
			}
		}

		/// <summary>
		/// Make a property safe to assign from another thread
		/// </summary>
		protected void SafeToggleNext(bool value)
		{
			if (ParentWizard == null) return; // if page has not been loaded.
			if (ParentWizard.InvokeRequired)
			{
				ParentWizard.Invoke(new Action<bool>(this.SafeToggleNext), new object[] { value });
			}
			else
			{
				this.ParentWizard.NextEnabled = value;
			}
		}

		/// <summary>
		/// Make a property safe to assign from another thread
		/// </summary>
		protected void SafeToggleBack(bool value)
		{
			if (ParentWizard == null) return; // if page has not been loaded.
			if (ParentWizard.InvokeRequired)
			{
				ParentWizard.Invoke(new Action<bool>(this.SafeToggleBack), new object[] { value });
			}
			else
			{
				this.ParentWizard.BackEnabled = value;
			}
		}

		/// <summary>
		/// Proxy for plugin 'CydemexInfo'
		/// </summary>
		[Browsable(false)]
		public Plugin.CydemexInfo.CydemexInfo CydemexInfo
		{
			get
			{
				// Each link in the chain is checked, so on a page without a UI or host this
				// returns null instead of throwing.
				if (m_CydemexInfo == null && this.ScriptEngine != null && this.ScriptEngine.Host != null)
				{
					m_CydemexInfo = (Plugin.CydemexInfo.CydemexInfo)this.ScriptEngine.Host.GetInstance(typeof(Plugin.CydemexInfo.CydemexInfo));
				}
				return m_CydemexInfo;
			}
			set { m_CydemexInfo = value; }
		}

		/// <summary>
		/// Proxy for plugin 'ScriptEngine'
		/// </summary>
		[Browsable(false)]
		public Plugin.ScriptEngine.Main ScriptEngine
		{
				get
				{ 
					if (this.ScriptEngineUI != null)
					{
						return this.ScriptEngineUI.ScriptEngine;
					}
					else
					{
						return null;
					}
				}
		}

		/// <summary>
		/// Proxy for plugin 'Alias'
		/// </summary>
		public Plugin.Alias.Alias Alias
		{
			get
			{
				if (m_Alias == null)
				{
					// Unlike CydemexInfo, this lookup does not check for null, so it needs a page
					// built with a UI whose engine has a host.
					m_Alias = (Plugin.Alias.Alias)this.ScriptEngine.Host.GetInstance(typeof(Plugin.Alias.Alias));
				}
				return m_Alias;
			}
		}

		/// <summary>
		/// Proxy for plugin 'ScriptEngineUI'
		/// </summary>
		[Browsable(false)]
		public ScriptEngineUI ScriptEngineUI
		{
			get { return this.m_ScriptEngineUI; }
			set { m_ScriptEngineUI = value; }
		}

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.pictureHeader = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).BeginInit();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelTitle.ForeColor = System.Drawing.Color.White;
			this.labelTitle.Location = new System.Drawing.Point(84, 24);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(74, 25);
			this.labelTitle.TabIndex = 1;
			this.labelTitle.Text = "Rubrik";
			// 
			// pictureHeader
			// 
			this.pictureHeader.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureHeader.Image = global::Plugin.UI.ScriptEngine.Properties.Resources.pictureHeader_Image_old;
			this.pictureHeader.Location = new System.Drawing.Point(0, 0);
			this.pictureHeader.Name = "pictureHeader";
			this.pictureHeader.Size = new System.Drawing.Size(70, 70);
			this.pictureHeader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureHeader.TabIndex = 0;
			this.pictureHeader.TabStop = false;
			// 
			// ScriptEngineWizardPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Name = "ScriptEngineWizardPage";
			this.Size = new System.Drawing.Size(650, 500);
			((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
