/*
 * Lays out the About dialog entirely in its constructor, with no designer file. A label and an OK
 * button sit at fixed pixel positions in a 284 by 115 client area.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LorbeLix
{
	/// <summary>
	/// About dialog: the product's name, version and copyright as the assembly gives them.
	/// </summary>
	public class AboutBox : Form
	{
		public AboutBox()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			// Without an AssemblyCopyrightAttribute the array is empty, so the label's third line
			// stays blank.
			object[] copyright = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);

			Label labelAbout = new Label();
			labelAbout.Location = new Point(12, 12);
			labelAbout.Size = new Size(260, 60);
			labelAbout.Text = Application.ProductName + "\nVerze " + assembly.GetName().Version + "\n" +
				(copyright.Length > 0 ? ((AssemblyCopyrightAttribute)copyright[0]).Copyright : "");

			Button buttonOk = new Button();
			buttonOk.Location = new Point(197, 80);
			buttonOk.Size = new Size(75, 23);
			buttonOk.Text = "OK";
			// With a DialogResult set, a click closes the modal dialog with OK, and AcceptButton
			// lets Enter do the same.
			buttonOk.DialogResult = DialogResult.OK;

			Controls.Add(labelAbout);
			Controls.Add(buttonOk);
			AcceptButton = buttonOk;
			ClientSize = new Size(284, 115);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "O programu " + Application.ProductName;
		}
	}
}
