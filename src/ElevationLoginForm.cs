using System.Drawing;
using System.Windows.Forms;
using Plugin.ScriptEngine;

namespace Plugin.UI.ScriptEngine
{
	/// <summary>
	/// Asks for the sa password when the script engine needs elevated rights.
	/// </summary>
	public class ElevationLoginForm : Form
	{
		private Label labelMessage;
		private TextBox textPassword;
		private Button buttonOk;
		private Button buttonCancel;

		/// <summary>
		/// The message shown when the caller gives none
		/// </summary>
		internal const string DefaultMessage = "Ange lösenord för sa (systemadministratör)";

		public ElevationLoginForm() : this(DefaultMessage)
		{
		}

		public ElevationLoginForm(string message)
		{
			this.labelMessage = new Label { Location = new Point(12, 12), Size = new Size(300, 40), Text = message };
			this.textPassword = new TextBox { Name = "textPassword", Location = new Point(12, 58), Size = new Size(300, 20), UseSystemPasswordChar = true };
			this.buttonOk = new Button { Name = "buttonOk", Location = new Point(156, 90), Text = "OK", DialogResult = DialogResult.OK };
			this.buttonCancel = new Button { Name = "buttonCancel", Location = new Point(237, 90), Text = "Avbryt", DialogResult = DialogResult.Cancel };
			this.Controls.AddRange(new Control[] { labelMessage, textPassword, buttonOk, buttonCancel });
			this.AcceptButton = buttonOk;
			this.CancelButton = buttonCancel;
			this.ClientSize = new Size(324, 124);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Förhöjda rättigheter";
		}

		/// <summary>
		/// The password that was given
		/// </summary>
		public PasswordResponse DialogResultResponse
		{
			get { return new PasswordResponse { Password = textPassword.Text }; }
		}
	}

	/// <summary>
	/// Gives the script engine a way to ask the user for the sa password.
	/// </summary>
	public static class ElevationLoginFormHelper
	{
		public static PasswordProviderDelegate GetElevationProvider(Control owner)
		{
			return GetElevationProvider(owner, ElevationLoginForm.DefaultMessage);
		}

		/// <summary>
		/// The provider shows the dialog with the message on the owner's UI thread and returns the
		/// answer, or null when the dialog was cancelled.
		/// </summary>
		public static PasswordProviderDelegate GetElevationProvider(Control owner, string message)
		{
			PasswordProviderDelegate ask = null;
			ask = delegate
			{
				if (owner.InvokeRequired)
					return (PasswordResponse)owner.Invoke(ask);
				using (ElevationLoginForm form = new ElevationLoginForm(message))
				{
					return form.ShowDialog(owner) == DialogResult.OK ? form.DialogResultResponse : null;
				}
			};
			return ask;
		}
	}
}
