/*
 * Runs a Windows Forms window that signs a chosen file with a certificate from a list, verifies a
 * signature, or saves the document held in a PKCS#7 container. FormSigner_Load loads saved
 * settings into the controls, checks the licence, reads the command line, fills the certificate
 * grid and sets the input and output paths. After that the window either waits for the buttons or,
 * when a command-line action was requested, runs the actions itself and exits. The input path
 * drives txtFile_TextChanged, which derives the output path and enables controls by file type.
 * DocumentSign picks PKCS#7, XML or PDF by extension and, for PDF, copies every option into
 * PdfSigner's fields before calling it. Each action sets appStatus and appStatusMsg, which
 * DisplayMessage reports and FileStatus writes out, while SetProperties stores the controls back
 * into the settings from the Finish button.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace LorbeLix
{
	/// <summary>
	/// Main window: lists personal certificates, keeps the signing options in user settings, and
	/// signs, verifies or extracts the chosen file either interactively or from the command line.
	/// </summary>
	public class FormSigner : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set from CommandLine in FormSigner_Load. While any of the three is true, DisplayMessage
		/// prints to the console instead of showing message boxes, and the overwrite prompts are
		/// skipped.
		/// </summary>
		bool isCmdSign;
		bool isCmdVerify;
		bool isCmdExtract;
		/// <summary>
		/// Path of the status file taken from CommandLine.GetOutput. FileStatus writes nothing
		/// while it is null or empty.
		/// </summary>
		string fileStatus;
		/// <summary>
		/// Source and target paths from the command line. Null means the path was not given, so the
		/// matching text box and browse button stay enabled. DisplayMessage also prints
		/// fileNameSign in front of every console message.
		/// </summary>
		string fileName;
		string fileNameSign;
		/// <summary>
		/// Filled by GetPdfMetaData from the input PDF's Info dictionary and passed back unchanged
		/// in the PdfMetaData that DocumentSign builds.
		/// </summary>
		string pdfProducer;
		string pdfCreator;
		/// <summary>
		/// Last non-empty text chosen in each of the four stamp combo boxes, or null. The matching
		/// SelectedValueChanged handler removes this value from the list when "(odstranit)" is
		/// picked.
		/// </summary>
		string sgnTextUp;
		string sgnTextReason;
		string sgnTextLocation;
		string sgnTextDown;
		/// <summary>
		/// Full path of the licence file, set in FormSigner_Load. Registrace deletes it and writes
		/// it again from the file the user picks.
		/// </summary>
		string licFile;
		/// <summary>
		/// Derived from DataLic.rezim after the licence check and after each successful
		/// registration. It is passed to PlacenaVerze whenever the input is a PDF.
		/// </summary>
		bool placena;
		/// <summary>
		/// Set only by comboBoxSgnAlgorithm_SelectedValueChanged and read by DocumentSign for all
		/// three formats. Setting the combo box's Text property therefore matters more than the
		/// combo box itself.
		/// </summary>
		string sgnAlgorithm;
		/// <summary>
		/// Set from comboBoxTsaAlgorithm and used only for PDF timestamps in DocumentSign.
		/// </summary>
		string tsaAlgorithm;
		/// <summary>
		/// Saved grid row loaded by GetProperties and applied by SetCurrentRow once the grid has
		/// rows. An index past the last row selects row 0.
		/// </summary>
		int certIndex;
		/// <summary>
		/// Status written to the status file. 0 means success and -1 means failure. It stays -1
		/// until an action succeeds.
		/// </summary>
		int appStatus=-1;
		/// <summary>
		/// Message paired with appStatus. It is shown by DisplayMessage and written after the bar
		/// by FileStatus.
		/// </summary>
		string appStatusMsg;
		/// <summary>
		/// These bytes are the DPAPI entropy in ProtectPassword and UnprotectPassword. They are
		/// also both key arguments of the Crypt.DecryptData fallback. Changing them makes every
		/// stored TSA password unreadable.
		/// </summary>
		byte[] key = System.Text.Encoding.Unicode.GetBytes("KEY_HERE");
		
		/// <summary>
		/// Designer container, disposed in Dispose. The tooltip is the only component created with
		/// it.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private DataGridView dataGridViewCerts;
		/// <summary>
		/// Certificate list whose indexes match grid row indexes. Refresh reloads it, and GetCert
		/// and Display take a row index.
		/// </summary>
		public Cert certs = new Cert();
		/// <summary>
		/// The four grid columns, filled in order from SimpleName, SimpleNameCA, FriendlyName and
		/// NotAfter by FillGridView.
		/// </summary>
		private DataGridViewTextBoxColumn colVystaveno;
		private DataGridViewTextBoxColumn colVystavitel;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colDateAfter;
        private Label labelCerts;
        private Button buttonAbout;
        private Button buttonDisplayCert;
        private Button buttonVerify;
        private Button buttonFinish;
        private Button buttonSign;
        private Button buttonFile;
        private TextBox txtFileSign;
        private TextBox txtFile;
        private Label labelFileSign;
        private Label labelFile;
        private Button buttonViewFile;
        private Button buttonViewFileSign;
        /// <summary>
        /// A single dialog is shared by every browse button and by Registrace. Each caller first
        /// resets InitialDirectory, FileName and Filter so nothing carries over from the previous
        /// use.
        /// </summary>
        private OpenFileDialog openFileDialogSigner;
        private Button buttonFileSign;
        private GroupBox groupBoxTimeStamp;
        private TextBox textBoxPasswd;
        private TextBox textBoxUser;
        private TextBox textBoxUrl;
        private Label labelPasswd;
        private Label labelUrl;
        private CheckBox checkBoxTimeStamp;
        private CheckBox checkBoxLogin;
        private GroupBox groupBoxFile;
        private GroupBox groupBoxSign;
        private Label labelReason;
        private Label labelLocation;
        private CheckBox checkBoxSignature;
        private ToolTip toolTipSigner;
        private Button buttonRefresh;
        private Label labelPolicy;
        private TextBox textBoxPolicy;
        /// <summary>
        /// The six stamp position buttons sit in panelStamp as one radio group. The designer checks
        /// radioButtonStampBottom3, and each button maps to one StampPosition code in
        /// SetProperties, GetProperties and DocumentSign.
        /// </summary>
        private RadioButton radioButtonStampTop1;
        private Panel panelStamp;
        private RadioButton radioButtonStampBottom3;
        private RadioButton radioButtonStampBottom1;
        private RadioButton radioButtonStampBottom2;
        private RadioButton radioButtonStampTop3;
        private RadioButton radioButtonStampTop2;
        private RadioButton radioButtonPageLast;
        private RadioButton radioButtonPageFirst;
        /// <summary>
        /// The designer sets Minimum to 1 and no Maximum, so the range is 1..100. The value is read
        /// only while radioButtonPage is checked.
        /// </summary>
        private NumericUpDown numericUpDownPage;
        private RadioButton radioButtonPage;
        private Label labelPageBorder;
        private NumericUpDown numericUpDownLeftRightBorder;
        private NumericUpDown numericUpDownBottomTopBorder;
        private Label labelStampSize;
        private NumericUpDown numericUpDownStampWidth;
        private NumericUpDown numericUpDownStampHeight;
        private CheckBox checkBoxImage;
        private Button buttonFileImage;
        private TextBox textBoxImage;
        private GroupBox groupBoxDocument;
        private Label labelKeywords;
        private Label labelSubject;
        private Label labelAuthor;
        private Label labelTitle;
        private TextBox textBoxPdfKeywords;
        private TextBox textBoxPdfSubject;
        private TextBox textBoxPdfAuthor;
        private TextBox textBoxPdfTitle;
        /// <summary>
        /// The four stamp text boxes are editable combo boxes, so their Text can hold typed values
        /// that are not yet list items. SetProperties keeps such text as well.
        /// </summary>
        private ComboBox comboBoxReason;
        private ComboBox comboBoxUp;
        private ComboBox comboBoxDown;
        private ComboBox comboBoxLocation;
        private Label labelDown;
        private Label labelUp;
        private Button buttonRegistration;
        private Label labelTsaAlgorithm;
        /// <summary>
        /// Both algorithm combo boxes are drop-down lists with SHA1, SHA256 and SHA512, so their
        /// Text is always one of those items or empty.
        /// </summary>
        private ComboBox comboBoxTsaAlgorithm;
        private Label labelSgnAlgorithm;
        private ComboBox comboBoxSgnAlgorithm;
        /// <summary>
        /// These two buttons choose the TSA authentication type only while checkBoxLogin is
        /// checked. The designer checks radioButtonUser.
        /// </summary>
        private RadioButton radioButtonCert;
        private RadioButton radioButtonUser;
        private Button buttonCert;
        private TextBox textBoxCertPasswd;
        private TextBox textBoxCert;
        private Label labelCertPasswd;
        
		/// <summary>
		/// Only the controls are built here. Settings, licence, command line and certificates are
		/// handled in FormSigner_Load.
		/// </summary>
		public FormSigner()
        {
			InitializeComponent();
        }
		
		/// <summary>
		/// Rows are added in certs order, so a grid row index is also the certs index used by
		/// GetCert and Display. Returns false and leaves the grid as it is when there are no
		/// certificates.
		/// </summary>
		bool FillGridView()
		{
			// An empty certificate list returns false before Clear, so old rows would stay.
			// FormSigner_Load exits on false.
			if (certs.Count>0)
			{
                object[] data = new object[10];
				int i;
				DataGridViewRowCollection rows=this.dataGridViewCerts.Rows;
				// Clearing first lets buttonRefresh_Click call this again without appending a
				// second copy of every row.
				rows.Clear();
				for (i=0; i<certs.Count; i++)
				{
					data[0] = certs.SimpleName(i);
					data[1] = certs.SimpleNameCA(i);
					data[2] = certs.FriendlyName(i);
					// Only the expiry date is shown, in the current culture's short date format.
					data[3] = certs.NotAfter(i).ToShortDateString();
					rows.Add(data);
				}
				return true;
			}
			return false;
		}
		
		void buttonSign_Click(object sender, System.EventArgs e)
		{
			// The same button extracts when the input is a .p7s container and signs otherwise.
			if (Path.GetExtension(txtFile.Text).Equals(".p7s", StringComparison.CurrentCultureIgnoreCase))
				DokumentExtract();
			else
		    	DocumentSign();
		}
		
		void buttonVerify_Click(object sender, System.EventArgs e)
		{
			DocumentVerify();
		}
		
		void buttonDisplayCert_Click(object sender, System.EventArgs e)
		{
			// On an empty grid GetCurrentRow would still return 0, so Display is not called at
			// all.
			if (this.dataGridViewCerts.Rows.Count > 0)
			{
				certs.Display(GetCurrentRow());
			}
		}

		void buttonAbout_Click(object sender, System.EventArgs e)
		{
            // The About dialog is modal, so the main window waits until it closes.
            AboutBox frm = new AboutBox();
            frm.ShowDialog();
		}
		
		void buttonFile_Click(object sender, System.EventArgs e)
		{
			// An empty text box leaves InitialDirectory null, and the dialog then picks its own
			// starting folder.
			openFileDialogSigner.InitialDirectory = txtFile.Text.Length>0 ? Path.GetDirectoryName(txtFile.Text) : null;
			openFileDialogSigner.FileName = Path.GetFileName(txtFile.Text);
			// PDF is the first filter and so the one shown by default. A .p7s file can be picked
			// for saving its contents or for verifying.
			openFileDialogSigner.Filter = "Soubory Adobe PDF (*.pdf)|*.pdf|Soubory XML (*.xml)|*.xml|Soubory PKCS#7 (*.p7s)|*.p7s|Všechny soubory (*.*)|*.*";

			DialogResult result = openFileDialogSigner.ShowDialog();
			if (result == DialogResult.OK) 
			{
				// Assigning the text raises txtFile_TextChanged, which replaces whatever output
				// path was there.
				this.txtFile.Text = openFileDialogSigner.FileName;
			}
		}
		
		void buttonFileSign_Click(object sender, System.EventArgs e)
		{
			openFileDialogSigner.InitialDirectory = txtFileSign.Text.Length>0 ? Path.GetDirectoryName(txtFileSign.Text) : null;
			openFileDialogSigner.FileName = Path.GetFileName(txtFileSign.Text);
			// Clearing the filter set by an earlier browse lets the output be any file type. The
			// extension chosen here decides whether DocumentSign writes PKCS#7.
			openFileDialogSigner.Filter = null;

			DialogResult result = openFileDialogSigner.ShowDialog();
			if (result == DialogResult.OK)
			{
				// Assigning the text raises txtFileSign_TextChanged, which re-enables the controls
				// for the new output type.
				this.txtFileSign.Text = openFileDialogSigner.FileName;
			}
		}
		
		void buttonFileImage_Click(object sender, System.EventArgs e)
		{
			openFileDialogSigner.InitialDirectory = textBoxImage.Text.Length>0 ? Path.GetDirectoryName(textBoxImage.Text) : null;
			openFileDialogSigner.FileName = Path.GetFileName(textBoxImage.Text);
			// The stamp image can be any file. Only its path is stored, in textBoxImage, and
			// passed to PdfSigner.stampImage.
			openFileDialogSigner.Filter = null;
			
			DialogResult result = openFileDialogSigner.ShowDialog();
			if (result == DialogResult.OK)
			{
				this.textBoxImage.Text = openFileDialogSigner.FileName;
			}
		}

		void buttonViewFile_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens the file with its associated program. Failures such as a missing file or
				// no association are shown as information.
				Process.Start(txtFile.Text);
			}
        	catch (System.SystemException exception )
        	{
				MessageBox.Show(exception.Message, "Informace", 
	                   MessageBoxButtons.OK,MessageBoxIcon.Information);
        	}
		}
		
		void buttonViewFileSign_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens the output file with its associated program. Errors are shown the same way
				// as for the input file.
				Process.Start(txtFileSign.Text);
			}
        	catch (System.SystemException exception )
        	{
				MessageBox.Show(exception.Message, "Informace", 
	                   MessageBoxButtons.OK,MessageBoxIcon.Information);
        	}
		}
		
		/// <summary>
		/// Settings are saved here before the application exits.
		/// </summary>
		void buttonFinish_Click(object sender, System.EventArgs e)
		{
			// Saving must come before Application.Exit so the window position, chosen row and
			// options are stored for the next start.
			SetProperties();
			Application.Exit();
		}
		
		void buttonRefresh_Click(object sender, System.EventArgs e)
		{
			// The selected index is read before refilling and restored afterwards; SetCurrentRow
			// drops to row 0 if the list got shorter.
			certs.Refresh ();
			// Refresh has already run, but the grid still shows the old rows, so the index read
			// here is the one the user had selected.
			int index = GetCurrentRow();
			FillGridView();
			SetCurrentRow(index);
		}
		
		
		/// <summary>
		/// Copies every stored setting into the controls. It runs first in FormSigner_Load, before
		/// the licence check and before any file path is set, so later steps can override what it
		/// sets.
		/// </summary>
		void GetProperties()
		{
			// Ensures the four stamp text collections are non-null before the foreach loops below.
			PropertiesInit();
			
			Location = new Point(LorbeLix.Properties.Settings.Default.locationX, LorbeLix.Properties.Settings.Default.locationY);
			// The row itself is selected later in FormSigner_Load, after FillGridView, because the
			// grid is still empty here. Assigning Text to the signing algorithm's drop-down list
			// below selects the matching item, which raises SelectedValueChanged and fills
			// sgnAlgorithm.
			certIndex = LorbeLix.Properties.Settings.Default.certIndex;
			// SIGN
			this.comboBoxSgnAlgorithm.Text = LorbeLix.Properties.Settings.Default.sgnAlgorithm;
			// TSA
			this.checkBoxTimeStamp.Checked = LorbeLix.Properties.Settings.Default.tsaCheck;
			this.textBoxUrl.Text = LorbeLix.Properties.Settings.Default.tsaUrl;
			this.checkBoxLogin.Checked = LorbeLix.Properties.Settings.Default.tsaCheckPwd;
			this.textBoxUser.Text = LorbeLix.Properties.Settings.Default.tsaUserName;
			this.textBoxPolicy.Text = LorbeLix.Properties.Settings.Default.tsaPolicy;
			// An empty setting means no password was stored; it is not passed to
			// UnprotectPassword.
			if (LorbeLix.Properties.Settings.Default.tsaPassword.Length>0)
				this.textBoxPasswd.Text = UnprotectPassword(LorbeLix.Properties.Settings.Default.tsaPassword);
			this.comboBoxTsaAlgorithm.Text = LorbeLix.Properties.Settings.Default.tsaAlgorithm;
			// Only radioButtonCert is set. Checking it unchecks radioButtonUser in the same group.
			// False leaves the designer's choice, radioButtonUser.
			this.radioButtonCert.Checked = LorbeLix.Properties.Settings.Default.tsaCertAuth;
			this.textBoxCert.Text = LorbeLix.Properties.Settings.Default.tsaCertFile;
			if (LorbeLix.Properties.Settings.Default.tsaCertPassword.Length>0)
				this.textBoxCertPasswd.Text = UnprotectPassword(LorbeLix.Properties.Settings.Default.tsaCertPassword);
			// VISIBLE
			this.checkBoxSignature.Checked = LorbeLix.Properties.Settings.Default.sgnCheck;
			// SetProperties stores each list with the last used text first, so item 0 shown below
			// is the value used last time.
			foreach (string s in LorbeLix.Properties.Settings.Default.sgnUp)
			{
				comboBoxUp.Items.Add(s);
			}
			if (comboBoxUp.Items.Count>0) comboBoxUp.Text = comboBoxUp.Items[0].ToString();
			foreach (string s in LorbeLix.Properties.Settings.Default.sgnReason)
			{
				comboBoxReason.Items.Add(s);
			}
			if (comboBoxReason.Items.Count>0) comboBoxReason.Text = comboBoxReason.Items[0].ToString();
			foreach (string s in LorbeLix.Properties.Settings.Default.sgnLocation)
			{
				comboBoxLocation.Items.Add(s);
			}
			if (comboBoxLocation.Items.Count>0) comboBoxLocation.Text = comboBoxLocation.Items[0].ToString();
			foreach (string s in LorbeLix.Properties.Settings.Default.sgnDown)
			{
				comboBoxDown.Items.Add(s);
			}
			if (comboBoxDown.Items.Count>0) comboBoxDown.Text = comboBoxDown.Items[0].ToString();
			// NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum.
			// Stored values must stay within width 0..200, height 0..100, left/right border 0..100
			// and bottom/top border 0..200.
			this.numericUpDownStampWidth.Value= LorbeLix.Properties.Settings.Default.stampWidth;
			// Height and left/right border use the default NumericUpDown maximum of 100. Width and
			// bottom/top border have a designer maximum of 200.
			this.numericUpDownStampHeight.Value= LorbeLix.Properties.Settings.Default.stampHeight;
			this.numericUpDownLeftRightBorder.Value= LorbeLix.Properties.Settings.Default.pgLeftRightBorder;
			this.numericUpDownBottomTopBorder.Value= LorbeLix.Properties.Settings.Default.pgBottomTopBorder;
			// An unknown code leaves the designer default, radioButtonStampBottom3.
			switch (LorbeLix.Properties.Settings.Default.stampPosition)
			{
				case (int)StampPosition.StampBottom1:
					radioButtonStampBottom1.Checked = true;
					break;
				case (int)StampPosition.StampBottom2:
					radioButtonStampBottom2.Checked = true;
					break;
				case (int)StampPosition.StampBottom3:
					radioButtonStampBottom3.Checked = true;
					break;
				case (int)StampPosition.StampTop1:
					radioButtonStampTop1.Checked = true;
					break;
				case (int)StampPosition.StampTop2:
					radioButtonStampTop2.Checked = true;
					break;
				case (int)StampPosition.StampTop3:
					radioButtonStampTop3.Checked = true;
					break;
			}
			int iPage=LorbeLix.Properties.Settings.Default.stampPage;
			// Mirrors the page coding in SetProperties. Any value other than 0 or 1 selects
			// radioButtonPage with that number.
			switch (iPage)
			{
				case 1:
					radioButtonPageFirst.Checked = true;
					break;
				case 0:
					radioButtonPageLast.Checked = true;
					break;
				default:
					radioButtonPage.Checked = true;
					// Reached only for stored values other than 0 and 1. Because numericUpDownPage
					// has range 1..100, a stored page such as 150 or -2 makes this assignment
					// throw.
					numericUpDownPage.Value = iPage;
					break;
			}
			// Restored here, but PlacenaVerze(false) later in FormSigner_Load unchecks it again.
			this.checkBoxImage.Checked = LorbeLix.Properties.Settings.Default.stampCheckImage;
			this.textBoxImage.Text = LorbeLix.Properties.Settings.Default.stampImage;
		}
		
		/// <summary>
		/// Writes the controls back into Settings.Default and saves them. It uses the controls'
		/// Text, not the fields set by the SelectedValueChanged handlers.
		/// </summary>
		void SetProperties()
		{
			// Ensures the four stamp text collections exist before Clear and Add are called on
			// them below.
			PropertiesInit();
			LorbeLix.Properties.Settings.Default.locationX = Location.X;
			LorbeLix.Properties.Settings.Default.locationY = Location.Y;
			// certIndex is only overwritten when the grid has rows, so an empty list keeps the
			// previous choice.
			if (dataGridViewCerts.Rows.Count > 0)
			{
				LorbeLix.Properties.Settings.Default.certIndex = GetCurrentRow();
			}
			// Taken from the combo box text, so an empty selection is stored as "" rather than as
			// the null held in sgnAlgorithm.
			LorbeLix.Properties.Settings.Default.sgnAlgorithm = this.comboBoxSgnAlgorithm.Text;
			LorbeLix.Properties.Settings.Default.tsaCheck = this.checkBoxTimeStamp.Checked;
			LorbeLix.Properties.Settings.Default.tsaUrl = this.textBoxUrl.Text;
			LorbeLix.Properties.Settings.Default.tsaCheckPwd = this.checkBoxLogin.Checked;
			LorbeLix.Properties.Settings.Default.tsaUserName = this.textBoxUser.Text;
			LorbeLix.Properties.Settings.Default.tsaPolicy = this.textBoxPolicy.Text;
			// An empty password is saved as "", which GetProperties reads as "none stored".
			if (this.textBoxPasswd.Text.Length>0)
				LorbeLix.Properties.Settings.Default.tsaPassword = ProtectPassword(this.textBoxPasswd.Text);
			else
				LorbeLix.Properties.Settings.Default.tsaPassword = "";
			LorbeLix.Properties.Settings.Default.tsaAlgorithm = this.comboBoxTsaAlgorithm.Text;
			LorbeLix.Properties.Settings.Default.tsaCertAuth = this.radioButtonCert.Checked;
			LorbeLix.Properties.Settings.Default.tsaCertFile = this.textBoxCert.Text;
			if (this.textBoxCertPasswd.Text.Length>0)
				LorbeLix.Properties.Settings.Default.tsaCertPassword = ProtectPassword(this.textBoxCertPasswd.Text);
			else
				LorbeLix.Properties.Settings.Default.tsaCertPassword = "";
			LorbeLix.Properties.Settings.Default.sgnCheck =  this.checkBoxSignature.Checked;
			LorbeLix.Properties.Settings.Default.sgnUp.Clear();
			LorbeLix.Properties.Settings.Default.sgnUp.Add(comboBoxUp.Text);
			// Rebuilds the list with the current text first and all other items after it, without
			// duplicating it. Example: items ["", "(odstranit)", "A"] with text "A" become ["A",
			// "", "(odstranit)"]. Typed text not yet in the list is kept this way too.
			// GetProperties shows item 0, so the last used value comes back.
			foreach (string s in comboBoxUp.Items)
			{
				if (!s.Equals(comboBoxUp.Text)) LorbeLix.Properties.Settings.Default.sgnUp.Add(s);
			}
			LorbeLix.Properties.Settings.Default.sgnReason.Clear();
			LorbeLix.Properties.Settings.Default.sgnReason.Add(comboBoxReason.Text);
			foreach (string s in comboBoxReason.Items)
			{
				if (!s.Equals(comboBoxReason.Text)) LorbeLix.Properties.Settings.Default.sgnReason.Add(s);
			}
			LorbeLix.Properties.Settings.Default.sgnLocation.Clear();
			LorbeLix.Properties.Settings.Default.sgnLocation.Add(comboBoxLocation.Text);
			foreach (string s in comboBoxLocation.Items)
			{
				if (!s.Equals(comboBoxLocation.Text)) LorbeLix.Properties.Settings.Default.sgnLocation.Add(s);
			}
			LorbeLix.Properties.Settings.Default.sgnDown.Clear();
			LorbeLix.Properties.Settings.Default.sgnDown.Add(comboBoxDown.Text);
			foreach (string s in comboBoxDown.Items)
			{
				if (!s.Equals(comboBoxDown.Text)) LorbeLix.Properties.Settings.Default.sgnDown.Add(s);
			}
			// The casts drop nothing, because all four controls keep the default of zero decimal
			// places.
			LorbeLix.Properties.Settings.Default.stampWidth = (int)this.numericUpDownStampWidth.Value;
			LorbeLix.Properties.Settings.Default.stampHeight = (int)this.numericUpDownStampHeight.Value;
			LorbeLix.Properties.Settings.Default.pgLeftRightBorder = (int)this.numericUpDownLeftRightBorder.Value;
			LorbeLix.Properties.Settings.Default.pgBottomTopBorder = (int)this.numericUpDownBottomTopBorder.Value;
			// Position codes must match GetProperties and DocumentSign. Top row 0, 1, 2 and bottom
			// row 3, 4, 5, each left to right as the buttons are laid out.
			int iStampPosition=0;
			if (radioButtonStampBottom1.Checked) iStampPosition = (int)StampPosition.StampBottom1;
			else if (radioButtonStampBottom2.Checked) iStampPosition = (int)StampPosition.StampBottom2;
			else if (radioButtonStampBottom3.Checked) iStampPosition = (int)StampPosition.StampBottom3;
			else if (radioButtonStampTop1.Checked) iStampPosition = (int)StampPosition.StampTop1;
			else if (radioButtonStampTop2.Checked) iStampPosition = (int)StampPosition.StampTop2;
			else if (radioButtonStampTop3.Checked) iStampPosition = (int)StampPosition.StampTop3;
			LorbeLix.Properties.Settings.Default.stampPosition = iStampPosition;
			// Page coding: 1 means first page, 0 means last page, any other value is that page
			// number. A chosen page 1 is stored as 1 and reloads as "first page", which gives the
			// same result.
			int iPage=0;
			if (radioButtonPageFirst.Checked) iPage = 1;
			else if (radioButtonPageLast.Checked) iPage = 0;
			else if (radioButtonPage.Checked) iPage = (int)numericUpDownPage.Value;
			
			LorbeLix.Properties.Settings.Default.stampPage = iPage;
			LorbeLix.Properties.Settings.Default.stampCheckImage = checkBoxImage.Checked;
			LorbeLix.Properties.Settings.Default.stampImage = this.textBoxImage.Text;
			
			// All assignments above only change Settings.Default in memory. Save is what persists
			// them.
			LorbeLix.Properties.Settings.Default.Save();
		}

		/// <summary>
		/// DPAPI with CurrentUser scope, so only the same Windows user can read the value back. The
		/// result is Base64 so it fits a string setting.
		/// </summary>
		private string ProtectPassword(string password)
		{
			// UTF-16 is used here and in UnprotectPassword. Both must change together, or saved
			// passwords decode to different text.
			byte[] data = ProtectedData.Protect(Encoding.Unicode.GetBytes(password), key, DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(data);
		}

		/// <summary>
		/// Reverses ProtectPassword. A CryptographicException from DPAPI falls back to
		/// Crypt.DecryptData on the same bytes. Invalid Base64 throws FormatException before the
		/// try, so that case is not caught here.
		/// </summary>
		private string UnprotectPassword(string stored)
		{
			byte[] data = Convert.FromBase64String(stored);
			try
			{
				return Encoding.Unicode.GetString(ProtectedData.Unprotect(data, key, DataProtectionScope.CurrentUser));
			}
			catch (CryptographicException)
			{
				// hodnota uložená starší verzí
				return Encoding.Unicode.GetString(Crypt.DecryptData(data, key, key));
			}
		}

		/// <summary>
		/// Settings load before the licence check so that PlacenaVerze can then override the image
		/// and document controls. Declining the registration prompt or failing registration calls
		/// Application.Exit.
		/// </summary>
		void FormSigner_Load(object sender, System.EventArgs e)
		{
			GetProperties();
			
			// The licence file is kept next to the executable, so every user of that installation
			// shares it.
			licFile = Path.Combine(Application.StartupPath, "LorbeLixReg.xml");
			// These static values are set before the first Licence call in this method, and
			// Licence.ZkusebniDnu later relies on the same state.
			Licence.appName = "SG";
			Licence.appSection = "SpecAplikace";

			// When the stored licence does not verify, the user is asked to register. A successful
			// Registrace lets loading continue.
			if (!Licence.Verify(licFile))
			{
				// || short-circuits, so Registrace runs only after DotazRegistrace returned true.
				if(DotazRegistrace() == false || Registrace() == false)
				{
					Application.Exit();
					return;
				}
			}
			// placena is false only when DataLic.rezim starts with "Č".
			if (DataLic.rezim.StartsWith("Č")) placena = false;
			else placena = true;
			// At this point no file is selected yet. txtFile_TextChanged applies PlacenaVerze
			// again once the input path is set below.
			PlacenaVerze(placena);
			TitulekOknaAplikace();

			// When Read returns false, the usage message is shown and the application exits before
			// the certificate grid is filled.
			if (!CommandLine.Read())
            {
				CommandLine.Message();
				Application.Exit();
				return;
            }
			// Either value may be null. The checks further down treat null as "not given on the
			// command line".
			fileName = CommandLine.GetSource;
			fileNameSign = CommandLine.GetTarget;
			// An empty certificate store makes signing impossible, so this case is reported and
			// the application exits.
			if (FillGridView() == false)
            {
                MessageBox.Show("Nemáte nainstalován žádný platný certifikát pro podepisování.",
			            	Application.ProductName,
                       		MessageBoxButtons.OK,
                       		MessageBoxIcon.Error);
				Application.Exit();
            }
			
			// Now that rows exist, the saved index can be applied. An index beyond the list falls
			// back to row 0.
			SetCurrentRow(certIndex);
			
			// fileNameSign is assigned after fileName on purpose. Setting txtFile.Text fires
			// txtFile_TextChanged, which overwrites txtFileSign with a name derived from the
			// input. Only the later assignment lets a command-line target survive.
			txtFile.Text = fileName;
			txtFileSign.Text = fileNameSign;
			
			// Paths given on the command line are locked against editing.
			if (fileName != null)
			{
				txtFile.Enabled = false;
				buttonFile.Enabled = false;
			}
			if (fileNameSign != null)
			{
				txtFileSign.Enabled = false;
				buttonFileSign.Enabled = false;
			}
			
			// The action flags are read only after the paths are in the text boxes, because the
			// actions read txtFile and txtFileSign, not fileName.
			isCmdSign = CommandLine.GetSign;
			isCmdVerify = CommandLine.GetVerify;
			isCmdExtract = CommandLine.GetExtract;
			fileStatus = CommandLine.GetOutput;

            // Command-line mode hides the form and runs the requested actions in the order sign,
            // verify, extract. Results go to the console and the status file, then the application
            // exits.
            if (isCmdSign || isCmdVerify || isCmdExtract)
            {
                WindowState = FormWindowState.Minimized;
                Visible = false;
                if (isCmdSign) DocumentSign();
                if (isCmdVerify) DocumentVerify();
                if (isCmdExtract) DokumentExtract();
                // Exit follows the last action. Each action has already written the status file in
                // its finally block.
                Application.Exit();
            }
		}
		
		/// <summary>
		/// Derives the output name from the input. Example: "C:\a\doc.pdf" gives
		/// "C:\a\doc_sign.pdf", and "C:\a\doc.pdf.p7s" gives "C:\a\doc.pdf" with the button
		/// switched to saving. Any exception, e.g. from an incomplete path, is ignored and leaves
		/// the previous output name.
		/// </summary>
		void txtFile_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Any extension other than .pdf, including "" for a path without one, disables the
				// PDF controls. Illegal path characters make GetExtension throw, and the catch
				// below ignores that.
				EnableForTypeFile(Path.GetExtension(txtFile.Text));
				// Applied after EnableForTypeFile, which re-enables every PDF control, so the
				// placena limits win.
				if (Path.GetExtension(txtFile.Text).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase)) PlacenaVerze(placena);
				
				// Metadata is read only from a PDF that exists, so typing a path character by
				// character does not try to open partial names.
				if (File.Exists(txtFile.Text) && Path.GetExtension(txtFile.Text).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
					GetPdfMetaData(txtFile.Text);  // only pdf
				
				if (Path.GetExtension(txtFile.Text).Equals(".p7s", StringComparison.CurrentCultureIgnoreCase))
				{
					// Stripping one extension gives the saved document's name. For example
					// "D:\x\data.xml.p7s" gives "D:\x\data.xml".
					txtFileSign.Text = Path.Combine(Path.GetDirectoryName(txtFile.Text), Path.GetFileNameWithoutExtension(txtFile.Text));
					buttonSign.Text = "Uložit";
				}
				else
				{
					// Example for XML: "D:\x\data.xml" gives "D:\x\data_sign.xml". A .p7s output
					// typed afterwards still switches signing to PKCS#7.
					txtFileSign.Text = Path.Combine(Path.GetDirectoryName(txtFile.Text), Path.GetFileNameWithoutExtension(txtFile.Text)) + "_sign" + Path.GetExtension(txtFile.Text);
					buttonSign.Text = "Podepsat";
				}
			} 
			catch
			{
				;
			}
		}

		/// <summary>
		/// Fills the metadata boxes from the PDF Info dictionary. Producer and Creator have no
		/// boxes, so they are kept in fields and passed back when signing.
		/// </summary>
		void GetPdfMetaData(string fileName)
		{
			try
			{
                iTextSharp.text.pdf.PdfReader pdfReader;
                // The whole file is opened only to read the Info dictionary. The reader is closed
                // once the values have been copied.
                pdfReader = new iTextSharp.text.pdf.PdfReader(fileName);

                PdfMetaData pdfMetaData = new PdfMetaData();
                // PdfMetaData takes the Info dictionary, and its properties supply the values for
                // the boxes and fields below.
                pdfMetaData.Info = pdfReader.Info;
                textBoxPdfTitle.Text = pdfMetaData.Title;
                textBoxPdfAuthor.Text = pdfMetaData.Author;
                textBoxPdfSubject.Text = pdfMetaData.Subject;
                textBoxPdfKeywords.Text = pdfMetaData.Keywords;
                pdfProducer = pdfMetaData.Producer;
                pdfCreator = pdfMetaData.Creator;

                pdfReader.Close();
                
			}
			catch(Exception ex)
			{
				// On error the metadata boxes keep whatever they held before, and pdfProducer and
				// pdfCreator are not changed.
				MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Returns the first selected row, or 0 when nothing is selected or the grid is empty.
		/// MultiSelect is off, so at most one row is selected.
		/// </summary>
		int GetCurrentRow()
		{
			// Starting at 0 means an empty grid or a grid with no selection both return row 0.
			// Callers therefore check the row count themselves.
			int index = 0;
			for (int i=0; i<dataGridViewCerts.Rows.Count; i++)
			{
				if (dataGridViewCerts.Rows[i].Selected == true)
				{
					index = i;
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// An index past the end falls back to row 0. Does nothing on an empty grid.
		/// </summary>
		void SetCurrentRow(int index)
		{
			if (dataGridViewCerts.Rows.Count>0)
			{
				if (dataGridViewCerts.Rows.Count <= index) index=0;
				dataGridViewCerts.Rows[index].Selected = true;
			}
		}

		/// <summary>
		/// Creates each missing collection with an empty entry and the "(odstranit)" entry. The
		/// SelectedValueChanged handlers treat "(odstranit)" as the command to remove the previous
		/// value. Runs before both loading and saving.
		/// </summary>
		void PropertiesInit()
		{
			// A collection is created only when the setting is null. A collection that exists but
			// is empty is not seeded again.
			if (LorbeLix.Properties.Settings.Default.sgnUp == null)
			{
				LorbeLix.Properties.Settings.Default.sgnUp = new System.Collections.Specialized.StringCollection();
				LorbeLix.Properties.Settings.Default.sgnUp.Add("");
				LorbeLix.Properties.Settings.Default.sgnUp.Add("(odstranit)");
			}
			if (LorbeLix.Properties.Settings.Default.sgnReason == null)
			{
				LorbeLix.Properties.Settings.Default.sgnReason = new System.Collections.Specialized.StringCollection();
				LorbeLix.Properties.Settings.Default.sgnReason.Add("");
				LorbeLix.Properties.Settings.Default.sgnReason.Add("(odstranit)");
			}
			if (LorbeLix.Properties.Settings.Default.sgnLocation == null)
			{
				LorbeLix.Properties.Settings.Default.sgnLocation = new System.Collections.Specialized.StringCollection();
				LorbeLix.Properties.Settings.Default.sgnLocation.Add("");
				LorbeLix.Properties.Settings.Default.sgnLocation.Add("(odstranit)");
			}
			if (LorbeLix.Properties.Settings.Default.sgnDown == null)
			{
				LorbeLix.Properties.Settings.Default.sgnDown = new System.Collections.Specialized.StringCollection();
				LorbeLix.Properties.Settings.Default.sgnDown.Add("");
				LorbeLix.Properties.Settings.Default.sgnDown.Add("(odstranit)");
			}
		}
		
		/// <summary>
		/// Choosing "(odstranit)" removes the previously chosen text, kept in sgnTextUp, from the
		/// list and clears the box. Any other choice records the text, or null when it is empty.
		/// </summary>
		void comboBoxUp_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Picking the "(odstranit)" entry acts as a command. For example, after choosing "A",
			// sgnTextUp is "A", and then picking "(odstranit)" removes "A" and leaves the entry
			// itself in the list.
			if(comboBoxUp.SelectedItem.Equals("(odstranit)"))
			{
				comboBoxUp.Items.Remove(sgnTextUp);
				// The box is cleared so "(odstranit)" is not left as its text. SetProperties then
				// stores "" first and skips the existing empty item, so nothing is duplicated.
				comboBoxUp.Text = "";
			}
			else sgnTextUp = (comboBoxUp.Text.Length>0) ? comboBoxUp.Text : null;
		}
		
		void comboBoxReason_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Same rule as comboBoxUp, using sgnTextReason as the value to remove.
			if(comboBoxReason.SelectedItem.Equals("(odstranit)"))
			{
				comboBoxReason.Items.Remove(sgnTextReason);
				comboBoxReason.Text = "";
			}
			else sgnTextReason = (comboBoxReason.Text.Length>0) ? comboBoxReason.Text : null;
		}
		
		void comboBoxLocation_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Same rule as comboBoxUp, using sgnTextLocation as the value to remove.
			if(comboBoxLocation.SelectedItem.Equals("(odstranit)"))
			{
				comboBoxLocation.Items.Remove(sgnTextLocation);
				comboBoxLocation.Text = "";
			}
			else sgnTextLocation = (comboBoxLocation.Text.Length>0) ? comboBoxLocation.Text : null;
		}
		
		void comboBoxDown_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Same rule as comboBoxUp, using sgnTextDown as the value to remove.
			if(comboBoxDown.SelectedItem.Equals("(odstranit)"))
			{
				comboBoxDown.Items.Remove(sgnTextDown);
				comboBoxDown.Text = "";
			}
			else sgnTextDown = (comboBoxDown.Text.Length>0) ? comboBoxDown.Text : null;
		}
		
		/// <summary>
		/// When false, disables metadata and image controls and unchecks the image.
		/// groupBoxTimeStamp is left as EnableForTypeFile set it. Must run after EnableForTypeFile,
		/// because that method re-enables these controls for PDF.
		/// </summary>
		void PlacenaVerze(bool isPlacena)
		{
			// When true, the metadata, timestamp and image controls are enabled. The stamp text,
			// page and position controls are left as they are.
			if (isPlacena)
			{
				this.groupBoxDocument.Enabled = true;
				this.groupBoxTimeStamp.Enabled = true;
				this.checkBoxImage.Enabled = true;
				this.textBoxImage.Enabled = true;
				this.buttonFileImage.Enabled = true;
			}
			else
			{
				// The image is unchecked as well as disabled, so DocumentSign passes false for the
				// image argument to PdfSigner.Signed.
				this.groupBoxDocument.Enabled = false;
				this.checkBoxImage.Enabled = false;
				this.textBoxImage.Enabled = false;
				this.buttonFileImage.Enabled = false;
				this.checkBoxImage.Checked = false;
			}
		}
		
		/// <summary>
		/// Extensions compare case-insensitively. PDF enables everything. Other types disable the
		/// PDF-only controls but keep the algorithm choice. For .p7s the algorithm choice is also
		/// disabled.
		/// </summary>
		void EnableForTypeFile(string typeFile)
		{
			if (typeFile.Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
			{
				this.groupBoxDocument.Enabled = true;
				this.groupBoxTimeStamp.Enabled = true;
				this.comboBoxUp.Enabled = true;
				this.comboBoxReason.Enabled = true;
				this.comboBoxLocation.Enabled = true;
				this.comboBoxDown.Enabled = true;
				this.checkBoxSignature.Enabled = true;
				this.radioButtonPageFirst.Enabled = true;
				this.radioButtonPageLast.Enabled = true;
				this.radioButtonPage.Enabled = true;
				this.numericUpDownPage.Enabled = true;
				this.numericUpDownBottomTopBorder.Enabled = true;
				this.numericUpDownLeftRightBorder.Enabled = true;
				this.numericUpDownStampHeight.Enabled = true;
				this.numericUpDownStampWidth.Enabled = true;
				this.panelStamp.Enabled = true;
				this.checkBoxImage.Enabled = true;
				this.textBoxImage.Enabled = true;
				this.buttonFileImage.Enabled = true;
				this.comboBoxSgnAlgorithm.Enabled = true;
			}
			else
			{
				this.groupBoxDocument.Enabled = false;
				this.groupBoxTimeStamp.Enabled = false;
				this.comboBoxUp.Enabled = false;
				this.comboBoxReason.Enabled = false;
				this.comboBoxLocation.Enabled = false;
				this.comboBoxDown.Enabled = false;
				this.checkBoxSignature.Enabled = false;
				this.radioButtonPageFirst.Enabled = false;
				this.radioButtonPageLast.Enabled = false;
				this.radioButtonPage.Enabled = false;
				this.numericUpDownPage.Enabled = false;
				this.numericUpDownBottomTopBorder.Enabled = false;
				this.numericUpDownLeftRightBorder.Enabled = false;
				this.numericUpDownStampHeight.Enabled = false;
				this.numericUpDownStampWidth.Enabled = false;
				this.panelStamp.Enabled = false;
				this.checkBoxImage.Enabled = false;
				this.textBoxImage.Enabled = false;
				this.buttonFileImage.Enabled = false;
				this.comboBoxSgnAlgorithm.Enabled = true;  // umožňuji nastavit algoritmus i pro XML
			}
			
			if (typeFile.Equals(".p7s", StringComparison.CurrentCultureIgnoreCase))
			{
				this.comboBoxSgnAlgorithm.Enabled = false;  // nastaveno v PKCS#7 a nelze měnit (už je nějak podepsán)
			}
		}
		
		/// <summary>
		/// After a successful registration, placena is derived again by the same rule as in
		/// FormSigner_Load, and the window title is refreshed.
		/// </summary>
		void buttonRegistration_Click(object sender, System.EventArgs e)
		{
			if (Registrace() == true)
			{
				if (DataLic.rezim.StartsWith("Č")) placena = false;
				else placena = true;
				PlacenaVerze(placena);
				TitulekOknaAplikace();
			}
		}
		
		void TitulekOknaAplikace()
		{
			// The title is the product name, a comma and DataLic.obec. A suffix follows for the
			// two DataLic.rezim cases below.
			this.Text = Application.ProductName + ", " + DataLic.obec;
			if (DataLic.rezim.StartsWith("Č")) this.Text = this.Text + " - Číselníková verze";
			// Only a DataLic.rezim starting with "Z" shows the remaining trial days.
			if (DataLic.rezim.StartsWith("Z")) this.Text = this.Text + " - Zkušební licence končí za " + Licence.ZkusebniDnu() + " dnů";
		}

		void comboBoxTsaAlgorithm_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Empty text is stored as null.
			tsaAlgorithm = (comboBoxTsaAlgorithm.Text.Length>0) ? comboBoxTsaAlgorithm.Text : null;
		}

		/// <summary>
		/// Null when nothing is selected. DocumentSign reads this field, not the combo box.
		/// </summary>
		void comboBoxSgnAlgorithm_SelectedValueChanged(object sender, System.EventArgs e)
		{
			sgnAlgorithm = (comboBoxSgnAlgorithm.Text.Length>0) ? comboBoxSgnAlgorithm.Text : null;
		}
		
		/// <summary>
		/// True only when the user answers Yes.
		/// </summary>
		bool DotazRegistrace()
		{
			bool isRegistered;
			const string messageBoxText = "Tento produkt vyžaduje registraci, která se provádí pomocí licenčního souboru. Chcete ho nyní zaregistrovat?";
			DialogResult result = MessageBox.Show(messageBoxText,
			                                      Application.ProductName,
			                                      MessageBoxButtons.YesNo,
			                                      MessageBoxIcon.Question);
			if (result == DialogResult.Yes) isRegistered = true;
			else isRegistered = false;
			return isRegistered;
		}

		/// <summary>
		/// The existing licFile is deleted first, and a new one is written only when Licence.Read
		/// accepts the chosen file. If reading fails, the Verify below fails too. Cancelling the
		/// dialog leaves FileName empty, so nothing changes and false is returned.
		/// </summary>
		bool Registrace()
		{
			bool isRegistered = false;
			// Clearing the directory and name from the last browse keeps an old document path from
			// being offered as the licence file.
			openFileDialogSigner.InitialDirectory = null;
			openFileDialogSigner.FileName = null;
			openFileDialogSigner.Filter = "Licenční soubor XML (*.xml)|*.xml";
			
			openFileDialogSigner.ShowDialog();
			if (openFileDialogSigner.FileName.Length>0)
			{
				// Brings the main window back to the front after the dialog before the result
				// messages appear.
				this.Activate();
				File.Delete(licFile);
				if (Licence.Read(openFileDialogSigner.FileName)) Licence.Write(licFile);
				if (Licence.Verify(licFile))
				{
					string s = "Produkt je nyní zaregistrován";
					// A non-empty DataLic.datum adds the remaining trial days to the message.
					if (DataLic.datum!=null && DataLic.datum.Length>0)
						s = s + " na zkušební dobu " + Licence.ZkusebniDnu()+ " dnů";
					s = s + ".";
					MessageBox.Show(s, "Informace", 
	                   MessageBoxButtons.OK,MessageBoxIcon.Information);
					isRegistered = true;
				}
				else
				{
					MessageBox.Show("Registrace produktu se nezdařila.", "Chyba", 
	                    			MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
			return isRegistered;
		}
		
		void buttonCert_Click(object sender, System.EventArgs e)
		{
			openFileDialogSigner.InitialDirectory = textBoxCert.Text.Length>0 ? Path.GetDirectoryName(textBoxCert.Text) : null;
			openFileDialogSigner.FileName = Path.GetFileName(textBoxCert.Text);
			openFileDialogSigner.Filter = "Certifikát (*.pfx, *.p12)|*.pfx;*.p12|Všechny soubory (*.*)|*.*";

			DialogResult result = openFileDialogSigner.ShowDialog();
			if (result == DialogResult.OK) 
			{
				this.textBoxCert.Text = openFileDialogSigner.FileName;
			}
		}
		
		/// <summary>
		/// The output extension .p7s selects PKCS#7. Otherwise the input extension selects XML or
		/// PDF. The certificate is the selected grid row, or row 0.
		/// </summary>
		void DocumentSign()
		{
			try
			{
                // The grid row index is used directly as the index into certs, which holds because
                // FillGridView adds rows in certs order.
                X509Certificate2 cert = certs.GetCert(GetCurrentRow());
				bool isSigned = false;
				// for PKCS7
				if (Path.GetExtension(txtFileSign.Text).Equals(".p7s", StringComparison.CurrentCultureIgnoreCase))
				{
                    #region PKCS
					// The whole input is read into memory, and the complete signed blob is written
					// in one call below.
					byte[] dataToSign = File.ReadAllBytes(txtFile.Text);
					byte[] signData;
                    // A non-SHA1 algorithm on a system whose OSVersion text contains "Windows XP"
                    // is the only case routed to SignedData. Every other combination uses
                    // SignedData2.
                    if (sgnAlgorithm.Equals("SHA1") || !OSVersion.getOSInfo().Contains("Windows XP") )
                        signData = pkcs7Utils.SignedData2(dataToSign, cert, sgnAlgorithm, false);
                    else
                        signData = pkcs7Utils.SignedData(dataToSign, cert, sgnAlgorithm, false);

					// FileMode.Create truncates an existing output. This branch never asks before
					// overwriting.
					using (FileStream fStr = new FileStream(txtFileSign.Text, System.IO.FileMode.Create))
					{
						fStr.Write(signData, 0, signData.Length);
						fStr.Flush();
						fStr.Close();
					}
					isSigned = true;
                    #endregion
				}
				// for XML
				else if (Path.GetExtension(txtFile.Text).Equals(".xml", StringComparison.CurrentCultureIgnoreCase))
				{
                    #region XML
					// The XML signer gets the algorithm field and reports success as a bool. It
					// writes the signed file itself.
					XmlSigner xmlSigner = new XmlSigner();
					xmlSigner.SignAlgorithm = sgnAlgorithm;
					isSigned = xmlSigner.SignXml(txtFile.Text, txtFileSign.Text, cert);
                    #endregion
				}
				// for PDF
				else if (Path.GetExtension(txtFile.Text).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
				{
                    #region PDF
					// TSA
					PdfSigner.sgnAlgorithm = sgnAlgorithm;
					// PdfSigner's settings are set through the type rather than an instance, so
					// every one of them is assigned again here before each call to Signed.
					PdfSigner.tsaCheck = checkBoxTimeStamp.Checked;
					PdfSigner.tsaServerUrl = this.textBoxUrl.Text;
					PdfSigner.tsaUserName = this.textBoxUser.Text;
					PdfSigner.tsaPassword = this.textBoxPasswd.Text;
					PdfSigner.tsaCertFile = this.textBoxCert.Text;
					PdfSigner.tsaCertPassword = this.textBoxCertPasswd.Text;
					// No TSA authentication unless checkBoxLogin is checked. Then radioButtonCert
					// selects certificate authentication, otherwise Basic.
					if (checkBoxLogin.Checked)
					{
						if (this.radioButtonCert.Checked) PdfSigner.tsaAuthType = HttpClient.AuthType.Certificate;
						else PdfSigner.tsaAuthType = HttpClient.AuthType.Basic;
					}
					else
					{
						PdfSigner.tsaAuthType = HttpClient.AuthType.None;
					}
					PdfSigner.tsaPolicy = this.textBoxPolicy.Text;
					PdfSigner.tsaAlgorithm = tsaAlgorithm;
					// SIGN
					int iPage=0;
					// Same page coding as SetProperties: 1 means first page, 0 means last page,
					// any other value is that page number.
					if (radioButtonPageFirst.Checked) iPage = 1;
					else if (radioButtonPageLast.Checked) iPage = 0;
					else if (radioButtonPage.Checked) iPage = (int)numericUpDownPage.Value;
					PdfSigner.pageNumber = iPage;
					// The stamp texts come from the combo box Text, so typed values are used even
					// when they were never selected.
					PdfSigner.stampTextUp = comboBoxUp.Text;
					PdfSigner.stampTextLocation = comboBoxLocation.Text;
					PdfSigner.stampTextReason = comboBoxReason.Text;
					PdfSigner.stampTextDown = comboBoxDown.Text;
					int iStampPosition=0;
					if (radioButtonStampBottom1.Checked) iStampPosition = (int)StampPosition.StampBottom1;
					else if (radioButtonStampBottom2.Checked) iStampPosition = (int)StampPosition.StampBottom2;
					else if (radioButtonStampBottom3.Checked) iStampPosition = (int)StampPosition.StampBottom3;
					else if (radioButtonStampTop1.Checked) iStampPosition = (int)StampPosition.StampTop1;
					else if (radioButtonStampTop2.Checked) iStampPosition = (int)StampPosition.StampTop2;
					else if (radioButtonStampTop3.Checked) iStampPosition = (int)StampPosition.StampTop3;
					PdfSigner.stampPosition = iStampPosition;
					PdfSigner.pageLeftRightBorder = (int) numericUpDownLeftRightBorder.Value;
					PdfSigner.pageBottomTopBorder = (int) numericUpDownBottomTopBorder.Value;
					PdfSigner.stampWidth = (int) numericUpDownStampWidth.Value;
					PdfSigner.stampHeight = (int) numericUpDownStampHeight.Value;
					// The image path is always passed. Whether it is drawn depends on the
					// checkBoxImage argument given to Signed.
					PdfSigner.stampImage = this.textBoxImage.Text;
					PdfMetaData pdfMetaData = new PdfMetaData();
					pdfMetaData.Title = textBoxPdfTitle.Text;
					pdfMetaData.Author = textBoxPdfAuthor.Text;
					pdfMetaData.Subject = textBoxPdfSubject.Text;
					pdfMetaData.Keywords = textBoxPdfKeywords.Text;
					// Values from the last GetPdfMetaData call. They are null if the input was
					// never read.
					pdfMetaData.Producer = pdfProducer;
					pdfMetaData.Creator = pdfCreator;
					PdfSigner.pdfMetaData = pdfMetaData;

					string inputFileName = txtFile.Text;
					string outputFileName = txtFileSign.Text;
					string tempFileName = null;
					// Stays true when the output does not exist yet or when a command-line action
					// is running.
					bool canWrite=true;
					// The overwrite prompt appears only outside command-line signing and
					// verifying. Answering No skips signing, so isSigned stays false and a failure
					// is reported.
					if (!isCmdSign && !isCmdVerify)
					{
						if(File.Exists(outputFileName))
						{
							DialogResult result = MessageBox.Show("Soubor "+txtFileSign.Text+" již existuje.\nChcete ho nahradit?", "Potvrdit přepsání souboru", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			                if (result != DialogResult.Yes) canWrite=false;
						}
					}
					if (canWrite==true)
					{
						// When input and output are the same path, PdfSigner.Signed writes to a
						// temporary file. That file then replaces the input if signing succeeded,
						// and is deleted.
						if (inputFileName.Equals(outputFileName))
						{
							// GetTempFileName creates an empty file, so the file exists afterwards
							// and is deleted below even when signing fails.
							tempFileName = Path.GetTempFileName();
							outputFileName = tempFileName;
						}

						isSigned = PdfSigner.Signed(cert, inputFileName, outputFileName, checkBoxSignature.Checked, checkBoxImage.Checked);
						if(tempFileName != null && File.Exists(tempFileName))
						{
							// Passing true lets the copy replace the original input file.
							if (isSigned) File.Copy(tempFileName, inputFileName, true);
							File.Delete(tempFileName);
						}
					}
                    #endregion
				}
				else
				{
					// Throwing here sends unsupported formats to the catch, which reports the
					// message as an error.
					throw new Exception(string.Format("Soubor '{0}' nemá podporovaný formát, nelze ho podepsat.", this.txtFile.Text));
				}
				if (isSigned)
				{
					appStatus = 0;
					appStatusMsg = "Soubor byl podepsán.";
					DisplayMessage(appStatusMsg, MessageBoxIcon.Information);
				}
				else
				{
					appStatus = -1;
					appStatusMsg = "Soubor se nepodařilo podepsat!";
					DisplayMessage(appStatusMsg, MessageBoxIcon.Warning);
				}
			}
			catch(Exception ex)
			{
				appStatus = -1;
				appStatusMsg = ex.Message;

				DisplayMessage(appStatusMsg, MessageBoxIcon.Error);
			}
			finally
			{
				// The status file is written and the form re-activated whether signing succeeded,
				// failed or threw.
				FileStatus();
                this.Activate();
			}
		}
		
		/// <summary>
		/// A .p7s input is checked first, then a .p7s output. XML and PDF are judged by the output
		/// extension, i.e. the signed file. Any other extension leaves isOk false and is reported
		/// as an invalid signature.
		/// </summary>
		void DocumentVerify()
		{
            // Starts false, so an output extension not matched below is reported as an invalid
            // signature.
            bool isOk = false;
			try
			{
				// for PKCS7
				if (Path.GetExtension(txtFile.Text).Equals(".p7s", StringComparison.CurrentCultureIgnoreCase))
				{
					isOk = pkcs7Utils.Verify(txtFile.Text);
				}
				else if (Path.GetExtension(txtFileSign.Text).Equals(".p7s", StringComparison.CurrentCultureIgnoreCase))
				{
					isOk = pkcs7Utils.Verify(txtFileSign.Text);
				}
				// for XML
				else if (Path.GetExtension(txtFileSign.Text).Equals(".xml", StringComparison.CurrentCultureIgnoreCase))
				{
					// No algorithm is set for verifying, unlike signing.
					XmlSigner xmlSigner = new XmlSigner();
					isOk = xmlSigner.VerifyXml(txtFileSign.Text);
				}
				// for PDF
				else if (Path.GetExtension(txtFileSign.Text).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
				{
					isOk = PdfSigner.SignVerify(txtFileSign.Text);
				}
				if (isOk)
				{
					appStatus = 0;
					appStatusMsg = "Podpis je platný.";
					DisplayMessage(appStatusMsg, MessageBoxIcon.Information);
				}
				else
				{
					appStatus = -1;
					appStatusMsg = "Podpis není platný!";
					DisplayMessage(appStatusMsg, MessageBoxIcon.Warning);
				}
			}
			catch(Exception ex)
			{
				appStatus = -1;
				appStatusMsg = ex.Message;
				DisplayMessage(appStatusMsg, MessageBoxIcon.Error);
			}
			finally
			{
				FileStatus();
				Activate();
			}
		}
		
		void DokumentExtract()
		{
			try
			{
				// When the user declines to overwrite, nothing is written, and appStatus and
				// appStatusMsg keep the values from the previous action. FileStatus then writes
				// those values again.
				bool canWrite=true;
				// The overwrite prompt appears only when no command-line action is running.
				if (!isCmdSign && !isCmdVerify && !isCmdExtract)
				{
					if(File.Exists(txtFileSign.Text))
					{
						DialogResult result = MessageBox.Show("Soubor "+txtFileSign.Text+" již existuje.\nChcete ho nahradit?", "Potvrdit přepsání souboru", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
		                if (result != DialogResult.Yes) canWrite=false;
					}
				}
				if (canWrite==true)
				{
					// The contents of the .p7s input are written to the output path. Any failure
					// is reported through the catch below.
					pkcs7Utils.Extract(txtFile.Text, txtFileSign.Text);
					appStatus = 0;
					appStatusMsg = "Dokument uložen.";
					DisplayMessage(appStatusMsg, MessageBoxIcon.Information);
				}
			}
			catch(Exception ex)
			{
				appStatus = -1;
				appStatusMsg = ex.Message;
				DisplayMessage(appStatusMsg, MessageBoxIcon.Error);
			}
			finally
			{
				FileStatus();
				Activate();
			}
		}

		/// <summary>
		/// In command-line mode the line is "&lt;target&gt; &lt;message&gt;" on the console.
		/// Otherwise a message box with the given icon is shown.
		/// </summary>
		void DisplayMessage(string msg, MessageBoxIcon ico)
		{
			if (isCmdSign || isCmdVerify || isCmdExtract)
			{
				// fileNameSign is null when no target was given on the command line, and then the
				// line starts with a space.
				Console.WriteLine("{0} {1}", fileNameSign, msg);
			}
			else
			{
				MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, ico);
			}
		}
		
		/// <summary>
		/// Rewrites the file as "status|message", e.g. "0|Soubor byl podepsán." or "-1|" followed
		/// by the exception text. Nothing is written when no output path was given.
		/// </summary>
		void FileStatus()
		{
			if (fileStatus != null && fileStatus.Length>0)
			{
				// File.Delete does nothing for a missing file, so the first run and later runs
				// both end with a freshly created file holding one line.
				File.Delete(fileStatus);
				StreamWriter FileTxt = File.CreateText(fileStatus);
				// The status is written as a number, so success appears as 0 and failure as -1.
				FileTxt.WriteLine("{0}|{1}", appStatus, appStatusMsg);
				FileTxt.Flush();
				FileTxt.Close();
			}
		}
		
		/// <summary>
		/// A .p7s output applies the PKCS#7 restrictions. Otherwise the input type decides, and for
		/// PDF the placena limits are applied again.
		/// </summary>
		void txtFileSign_TextChanged(object sender, System.EventArgs e)
		{
			if (Path.GetExtension(txtFileSign.Text).Equals(".p7s", StringComparison.CurrentCultureIgnoreCase))
			{
				EnableForTypeFile(Path.GetExtension(txtFileSign.Text));
			}
			else
			{
				EnableForTypeFile(Path.GetExtension(txtFile.Text));  // je dáno vstupním souborem
				if (Path.GetExtension(txtFile.Text).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase)) PlacenaVerze(placena);
			}
		}

		protected override void Dispose( bool disposing )
		{
			// Child components are disposed only on an explicit Dispose. Finalization skips this
			// and goes straight to the base class.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Designer defaults apply until GetProperties overrides them: bottom-right stamp, first
		/// page, user-name TSA authentication, stamp 18 x 68 mm, borders 10 mm.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSigner));
            this.dataGridViewCerts = new System.Windows.Forms.DataGridView();
            this.colVystaveno = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVystavitel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDateAfter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelCerts = new System.Windows.Forms.Label();
            this.buttonAbout = new System.Windows.Forms.Button();
            this.buttonDisplayCert = new System.Windows.Forms.Button();
            this.buttonVerify = new System.Windows.Forms.Button();
            this.buttonFinish = new System.Windows.Forms.Button();
            this.buttonSign = new System.Windows.Forms.Button();
            this.buttonFile = new System.Windows.Forms.Button();
            this.txtFileSign = new System.Windows.Forms.TextBox();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.labelFileSign = new System.Windows.Forms.Label();
            this.labelFile = new System.Windows.Forms.Label();
            this.buttonViewFile = new System.Windows.Forms.Button();
            this.buttonViewFileSign = new System.Windows.Forms.Button();
            this.openFileDialogSigner = new System.Windows.Forms.OpenFileDialog();
            this.buttonFileSign = new System.Windows.Forms.Button();
            this.groupBoxTimeStamp = new System.Windows.Forms.GroupBox();
            this.buttonCert = new System.Windows.Forms.Button();
            this.textBoxCertPasswd = new System.Windows.Forms.TextBox();
            this.textBoxCert = new System.Windows.Forms.TextBox();
            this.labelCertPasswd = new System.Windows.Forms.Label();
            this.radioButtonCert = new System.Windows.Forms.RadioButton();
            this.radioButtonUser = new System.Windows.Forms.RadioButton();
            this.comboBoxTsaAlgorithm = new System.Windows.Forms.ComboBox();
            this.labelTsaAlgorithm = new System.Windows.Forms.Label();
            this.textBoxPolicy = new System.Windows.Forms.TextBox();
            this.labelPolicy = new System.Windows.Forms.Label();
            this.checkBoxLogin = new System.Windows.Forms.CheckBox();
            this.checkBoxTimeStamp = new System.Windows.Forms.CheckBox();
            this.textBoxPasswd = new System.Windows.Forms.TextBox();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.textBoxUrl = new System.Windows.Forms.TextBox();
            this.labelPasswd = new System.Windows.Forms.Label();
            this.labelUrl = new System.Windows.Forms.Label();
            this.groupBoxFile = new System.Windows.Forms.GroupBox();
            this.groupBoxSign = new System.Windows.Forms.GroupBox();
            this.labelSgnAlgorithm = new System.Windows.Forms.Label();
            this.comboBoxSgnAlgorithm = new System.Windows.Forms.ComboBox();
            this.labelDown = new System.Windows.Forms.Label();
            this.labelUp = new System.Windows.Forms.Label();
            this.comboBoxUp = new System.Windows.Forms.ComboBox();
            this.comboBoxDown = new System.Windows.Forms.ComboBox();
            this.comboBoxLocation = new System.Windows.Forms.ComboBox();
            this.comboBoxReason = new System.Windows.Forms.ComboBox();
            this.labelStampSize = new System.Windows.Forms.Label();
            this.numericUpDownStampWidth = new System.Windows.Forms.NumericUpDown();
            this.buttonFileImage = new System.Windows.Forms.Button();
            this.numericUpDownStampHeight = new System.Windows.Forms.NumericUpDown();
            this.labelPageBorder = new System.Windows.Forms.Label();
            this.numericUpDownLeftRightBorder = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownBottomTopBorder = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPage = new System.Windows.Forms.NumericUpDown();
            this.radioButtonPage = new System.Windows.Forms.RadioButton();
            this.radioButtonPageLast = new System.Windows.Forms.RadioButton();
            this.radioButtonPageFirst = new System.Windows.Forms.RadioButton();
            this.panelStamp = new System.Windows.Forms.Panel();
            this.radioButtonStampBottom3 = new System.Windows.Forms.RadioButton();
            this.radioButtonStampBottom1 = new System.Windows.Forms.RadioButton();
            this.radioButtonStampBottom2 = new System.Windows.Forms.RadioButton();
            this.radioButtonStampTop3 = new System.Windows.Forms.RadioButton();
            this.radioButtonStampTop2 = new System.Windows.Forms.RadioButton();
            this.radioButtonStampTop1 = new System.Windows.Forms.RadioButton();
            this.checkBoxImage = new System.Windows.Forms.CheckBox();
            this.checkBoxSignature = new System.Windows.Forms.CheckBox();
            this.textBoxImage = new System.Windows.Forms.TextBox();
            this.labelLocation = new System.Windows.Forms.Label();
            this.labelReason = new System.Windows.Forms.Label();
            this.toolTipSigner = new System.Windows.Forms.ToolTip(this.components);
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.groupBoxDocument = new System.Windows.Forms.GroupBox();
            this.labelKeywords = new System.Windows.Forms.Label();
            this.labelSubject = new System.Windows.Forms.Label();
            this.labelAuthor = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxPdfKeywords = new System.Windows.Forms.TextBox();
            this.textBoxPdfSubject = new System.Windows.Forms.TextBox();
            this.textBoxPdfAuthor = new System.Windows.Forms.TextBox();
            this.textBoxPdfTitle = new System.Windows.Forms.TextBox();
            this.buttonRegistration = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCerts)).BeginInit();
            this.groupBoxTimeStamp.SuspendLayout();
            this.groupBoxFile.SuspendLayout();
            this.groupBoxSign.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStampWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStampHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLeftRightBorder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBottomTopBorder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPage)).BeginInit();
            this.panelStamp.SuspendLayout();
            this.groupBoxDocument.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewCerts
            // 
            this.dataGridViewCerts.AllowUserToAddRows = false;
            this.dataGridViewCerts.AllowUserToDeleteRows = false;
            this.dataGridViewCerts.AllowUserToResizeRows = false;
            this.dataGridViewCerts.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewCerts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colVystaveno,
            this.colVystavitel,
            this.colName,
            this.colDateAfter});
            this.dataGridViewCerts.Location = new System.Drawing.Point(12, 25);
            this.dataGridViewCerts.MultiSelect = false;
            this.dataGridViewCerts.Name = "dataGridViewCerts";
            this.dataGridViewCerts.ReadOnly = true;
            this.dataGridViewCerts.RowHeadersVisible = false;
            this.dataGridViewCerts.RowHeadersWidth = 20;
            this.dataGridViewCerts.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewCerts.RowTemplate.ReadOnly = true;
            this.dataGridViewCerts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewCerts.Size = new System.Drawing.Size(647, 110);
            this.dataGridViewCerts.TabIndex = 1;
            // 
            // colVystaveno
            // 
            this.colVystaveno.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colVystaveno.HeaderText = "Vystaveno pro";
            this.colVystaveno.Name = "colVystaveno";
            this.colVystaveno.ReadOnly = true;
            this.colVystaveno.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colVystaveno.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colVystavitel
            // 
            this.colVystavitel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colVystavitel.HeaderText = "Vystavitel";
            this.colVystavitel.Name = "colVystavitel";
            this.colVystavitel.ReadOnly = true;
            this.colVystavitel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colName
            // 
            this.colName.HeaderText = "Popisný název";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colDateAfter
            // 
            this.colDateAfter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDateAfter.HeaderText = "Datum vypršení platnosti";
            this.colDateAfter.Name = "colDateAfter";
            this.colDateAfter.ReadOnly = true;
            this.colDateAfter.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // labelCerts
            // 
            this.labelCerts.AutoSize = true;
            this.labelCerts.Location = new System.Drawing.Point(12, 9);
            this.labelCerts.Name = "labelCerts";
            this.labelCerts.Size = new System.Drawing.Size(93, 13);
            this.labelCerts.TabIndex = 23;
            this.labelCerts.Text = "Osobní certifikáty:";
            // 
            // buttonAbout
            // 
            this.buttonAbout.Location = new System.Drawing.Point(11, 596);
            this.buttonAbout.Name = "buttonAbout";
            this.buttonAbout.Size = new System.Drawing.Size(75, 23);
            this.buttonAbout.TabIndex = 50;
            this.buttonAbout.Text = "O programu";
            this.buttonAbout.UseVisualStyleBackColor = true;
            this.buttonAbout.Click += new System.EventHandler(this.buttonAbout_Click);
            // 
            // buttonDisplayCert
            // 
            this.buttonDisplayCert.Location = new System.Drawing.Point(341, 596);
            this.buttonDisplayCert.Name = "buttonDisplayCert";
            this.buttonDisplayCert.Size = new System.Drawing.Size(75, 23);
            this.buttonDisplayCert.TabIndex = 53;
            this.buttonDisplayCert.Text = "Zobrazit";
            this.toolTipSigner.SetToolTip(this.buttonDisplayCert, "Zobrazí podrobnosti o certifikátu");
            this.buttonDisplayCert.UseVisualStyleBackColor = true;
            this.buttonDisplayCert.Click += new System.EventHandler(this.buttonDisplayCert_Click);
            // 
            // buttonVerify
            // 
            this.buttonVerify.Location = new System.Drawing.Point(504, 596);
            this.buttonVerify.Name = "buttonVerify";
            this.buttonVerify.Size = new System.Drawing.Size(75, 23);
            this.buttonVerify.TabIndex = 55;
            this.buttonVerify.Text = "Ověřit";
            this.buttonVerify.UseVisualStyleBackColor = true;
            this.buttonVerify.Click += new System.EventHandler(this.buttonVerify_Click);
            // 
            // buttonFinish
            // 
            this.buttonFinish.Location = new System.Drawing.Point(584, 596);
            this.buttonFinish.Name = "buttonFinish";
            this.buttonFinish.Size = new System.Drawing.Size(75, 23);
            this.buttonFinish.TabIndex = 56;
            this.buttonFinish.Text = "Dokončit";
            this.buttonFinish.UseVisualStyleBackColor = true;
            this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
            // 
            // buttonSign
            // 
            this.buttonSign.Location = new System.Drawing.Point(423, 596);
            this.buttonSign.Name = "buttonSign";
            this.buttonSign.Size = new System.Drawing.Size(75, 23);
            this.buttonSign.TabIndex = 54;
            this.buttonSign.Text = "Podepsat";
            this.buttonSign.UseVisualStyleBackColor = true;
            this.buttonSign.Click += new System.EventHandler(this.buttonSign_Click);
            // 
            // buttonFile
            // 
            this.buttonFile.Location = new System.Drawing.Point(485, 11);
            this.buttonFile.Name = "buttonFile";
            this.buttonFile.Size = new System.Drawing.Size(75, 23);
            this.buttonFile.TabIndex = 3;
            this.buttonFile.Text = "Procházet...";
            this.buttonFile.UseVisualStyleBackColor = true;
            this.buttonFile.Click += new System.EventHandler(this.buttonFile_Click);
            // 
            // txtFileSign
            // 
            this.txtFileSign.Location = new System.Drawing.Point(74, 39);
            this.txtFileSign.Name = "txtFileSign";
            this.txtFileSign.Size = new System.Drawing.Size(405, 20);
            this.txtFileSign.TabIndex = 5;
            this.txtFileSign.TextChanged += new System.EventHandler(this.txtFileSign_TextChanged);
            // 
            // txtFile
            // 
            this.txtFile.Location = new System.Drawing.Point(74, 13);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new System.Drawing.Size(405, 20);
            this.txtFile.TabIndex = 2;
            this.txtFile.TextChanged += new System.EventHandler(this.txtFile_TextChanged);
            // 
            // labelFileSign
            // 
            this.labelFileSign.AutoSize = true;
            this.labelFileSign.Location = new System.Drawing.Point(6, 42);
            this.labelFileSign.Name = "labelFileSign";
            this.labelFileSign.Size = new System.Drawing.Size(52, 13);
            this.labelFileSign.TabIndex = 31;
            this.labelFileSign.Text = "Výstupní:";
            // 
            // labelFile
            // 
            this.labelFile.AutoSize = true;
            this.labelFile.Location = new System.Drawing.Point(6, 16);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new System.Drawing.Size(47, 13);
            this.labelFile.TabIndex = 30;
            this.labelFile.Text = "Vstupní:";
            // 
            // buttonViewFile
            // 
            this.buttonViewFile.Location = new System.Drawing.Point(566, 11);
            this.buttonViewFile.Name = "buttonViewFile";
            this.buttonViewFile.Size = new System.Drawing.Size(75, 23);
            this.buttonViewFile.TabIndex = 4;
            this.buttonViewFile.Text = "Prohlédnout";
            this.buttonViewFile.UseVisualStyleBackColor = true;
            this.buttonViewFile.Click += new System.EventHandler(this.buttonViewFile_Click);
            // 
            // buttonViewFileSign
            // 
            this.buttonViewFileSign.Location = new System.Drawing.Point(566, 37);
            this.buttonViewFileSign.Name = "buttonViewFileSign";
            this.buttonViewFileSign.Size = new System.Drawing.Size(75, 23);
            this.buttonViewFileSign.TabIndex = 7;
            this.buttonViewFileSign.Text = "Prohlédnout";
            this.buttonViewFileSign.UseVisualStyleBackColor = true;
            this.buttonViewFileSign.Click += new System.EventHandler(this.buttonViewFileSign_Click);
            // 
            // buttonFileSign
            // 
            this.buttonFileSign.Location = new System.Drawing.Point(485, 37);
            this.buttonFileSign.Name = "buttonFileSign";
            this.buttonFileSign.Size = new System.Drawing.Size(75, 23);
            this.buttonFileSign.TabIndex = 6;
            this.buttonFileSign.Text = "Procházet...";
            this.buttonFileSign.UseVisualStyleBackColor = true;
            this.buttonFileSign.Click += new System.EventHandler(this.buttonFileSign_Click);
            // 
            // groupBoxTimeStamp
            // 
            this.groupBoxTimeStamp.Controls.Add(this.buttonCert);
            this.groupBoxTimeStamp.Controls.Add(this.textBoxCertPasswd);
            this.groupBoxTimeStamp.Controls.Add(this.textBoxCert);
            this.groupBoxTimeStamp.Controls.Add(this.labelCertPasswd);
            this.groupBoxTimeStamp.Controls.Add(this.radioButtonCert);
            this.groupBoxTimeStamp.Controls.Add(this.radioButtonUser);
            this.groupBoxTimeStamp.Controls.Add(this.comboBoxTsaAlgorithm);
            this.groupBoxTimeStamp.Controls.Add(this.labelTsaAlgorithm);
            this.groupBoxTimeStamp.Controls.Add(this.textBoxPolicy);
            this.groupBoxTimeStamp.Controls.Add(this.labelPolicy);
            this.groupBoxTimeStamp.Controls.Add(this.checkBoxLogin);
            this.groupBoxTimeStamp.Controls.Add(this.checkBoxTimeStamp);
            this.groupBoxTimeStamp.Controls.Add(this.textBoxPasswd);
            this.groupBoxTimeStamp.Controls.Add(this.textBoxUser);
            this.groupBoxTimeStamp.Controls.Add(this.textBoxUrl);
            this.groupBoxTimeStamp.Controls.Add(this.labelPasswd);
            this.groupBoxTimeStamp.Controls.Add(this.labelUrl);
            this.groupBoxTimeStamp.Location = new System.Drawing.Point(12, 456);
            this.groupBoxTimeStamp.Name = "groupBoxTimeStamp";
            this.groupBoxTimeStamp.Size = new System.Drawing.Size(648, 125);
            this.groupBoxTimeStamp.TabIndex = 37;
            this.groupBoxTimeStamp.TabStop = false;
            this.groupBoxTimeStamp.Text = "Časové razítko";
            // 
            // buttonCert
            // 
            this.buttonCert.Location = new System.Drawing.Point(441, 65);
            this.buttonCert.Name = "buttonCert";
            this.buttonCert.Size = new System.Drawing.Size(75, 23);
            this.buttonCert.TabIndex = 48;
            this.buttonCert.Text = "Procházet...";
            this.buttonCert.UseVisualStyleBackColor = true;
            this.buttonCert.Click += new System.EventHandler(this.buttonCert_Click);
            // 
            // textBoxCertPasswd
            // 
            this.textBoxCertPasswd.Location = new System.Drawing.Point(565, 67);
            this.textBoxCertPasswd.Name = "textBoxCertPasswd";
            this.textBoxCertPasswd.Size = new System.Drawing.Size(75, 20);
            this.textBoxCertPasswd.TabIndex = 47;
            this.textBoxCertPasswd.UseSystemPasswordChar = true;
            // 
            // textBoxCert
            // 
            this.textBoxCert.Location = new System.Drawing.Point(278, 65);
            this.textBoxCert.Name = "textBoxCert";
            this.textBoxCert.Size = new System.Drawing.Size(157, 20);
            this.textBoxCert.TabIndex = 46;
            // 
            // labelCertPasswd
            // 
            this.labelCertPasswd.AutoSize = true;
            this.labelCertPasswd.Location = new System.Drawing.Point(522, 70);
            this.labelCertPasswd.Name = "labelCertPasswd";
            this.labelCertPasswd.Size = new System.Drawing.Size(37, 13);
            this.labelCertPasswd.TabIndex = 45;
            this.labelCertPasswd.Text = "Heslo:";
            // 
            // radioButtonCert
            // 
            this.radioButtonCert.AutoSize = true;
            this.radioButtonCert.Location = new System.Drawing.Point(168, 63);
            this.radioButtonCert.Name = "radioButtonCert";
            this.radioButtonCert.Size = new System.Drawing.Size(69, 17);
            this.radioButtonCert.TabIndex = 44;
            this.radioButtonCert.Text = "Certifikát:";
            this.radioButtonCert.UseVisualStyleBackColor = true;
            // 
            // radioButtonUser
            // 
            this.radioButtonUser.AutoSize = true;
            this.radioButtonUser.Checked = true;
            this.radioButtonUser.Location = new System.Drawing.Point(168, 40);
            this.radioButtonUser.Name = "radioButtonUser";
            this.radioButtonUser.Size = new System.Drawing.Size(104, 17);
            this.radioButtonUser.TabIndex = 43;
            this.radioButtonUser.TabStop = true;
            this.radioButtonUser.Text = "Jméno uživatele:";
            this.radioButtonUser.UseVisualStyleBackColor = true;
            // 
            // comboBoxTsaAlgorithm
            // 
            this.comboBoxTsaAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTsaAlgorithm.FormattingEnabled = true;
            this.comboBoxTsaAlgorithm.Items.AddRange(new object[] {
            "SHA1",
            "SHA256",
            "SHA512"});
            this.comboBoxTsaAlgorithm.Location = new System.Drawing.Point(74, 93);
            this.comboBoxTsaAlgorithm.Name = "comboBoxTsaAlgorithm";
            this.comboBoxTsaAlgorithm.Size = new System.Drawing.Size(75, 21);
            this.comboBoxTsaAlgorithm.TabIndex = 42;
            this.comboBoxTsaAlgorithm.SelectedValueChanged += new System.EventHandler(this.comboBoxTsaAlgorithm_SelectedValueChanged);
            // 
            // labelTsaAlgorithm
            // 
            this.labelTsaAlgorithm.AutoSize = true;
            this.labelTsaAlgorithm.Location = new System.Drawing.Point(6, 96);
            this.labelTsaAlgorithm.Name = "labelTsaAlgorithm";
            this.labelTsaAlgorithm.Size = new System.Drawing.Size(58, 13);
            this.labelTsaAlgorithm.TabIndex = 41;
            this.labelTsaAlgorithm.Text = "Algoritmus:";
            // 
            // textBoxPolicy
            // 
            this.textBoxPolicy.Location = new System.Drawing.Point(278, 93);
            this.textBoxPolicy.Name = "textBoxPolicy";
            this.textBoxPolicy.Size = new System.Drawing.Size(362, 20);
            this.textBoxPolicy.TabIndex = 40;
            // 
            // labelPolicy
            // 
            this.labelPolicy.AutoSize = true;
            this.labelPolicy.Location = new System.Drawing.Point(165, 96);
            this.labelPolicy.Name = "labelPolicy";
            this.labelPolicy.Size = new System.Drawing.Size(72, 13);
            this.labelPolicy.TabIndex = 8;
            this.labelPolicy.Text = "Politika (OID):";
            // 
            // checkBoxLogin
            // 
            this.checkBoxLogin.AutoSize = true;
            this.checkBoxLogin.Location = new System.Drawing.Point(7, 42);
            this.checkBoxLogin.Name = "checkBoxLogin";
            this.checkBoxLogin.Size = new System.Drawing.Size(155, 17);
            this.checkBoxLogin.TabIndex = 35;
            this.checkBoxLogin.Text = "Server vyžaduje přihlášení:";
            this.checkBoxLogin.UseVisualStyleBackColor = true;
            // 
            // checkBoxTimeStamp
            // 
            this.checkBoxTimeStamp.AutoSize = true;
            this.checkBoxTimeStamp.Location = new System.Drawing.Point(6, 16);
            this.checkBoxTimeStamp.Name = "checkBoxTimeStamp";
            this.checkBoxTimeStamp.Size = new System.Drawing.Size(96, 17);
            this.checkBoxTimeStamp.TabIndex = 34;
            this.checkBoxTimeStamp.Text = "Použít razítko:";
            this.checkBoxTimeStamp.UseVisualStyleBackColor = true;
            // 
            // textBoxPasswd
            // 
            this.textBoxPasswd.Location = new System.Drawing.Point(565, 41);
            this.textBoxPasswd.Name = "textBoxPasswd";
            this.textBoxPasswd.Size = new System.Drawing.Size(75, 20);
            this.textBoxPasswd.TabIndex = 39;
            this.textBoxPasswd.UseSystemPasswordChar = true;
            // 
            // textBoxUser
            // 
            this.textBoxUser.Location = new System.Drawing.Point(278, 39);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(157, 20);
            this.textBoxUser.TabIndex = 38;
            // 
            // textBoxUrl
            // 
            this.textBoxUrl.Location = new System.Drawing.Point(278, 14);
            this.textBoxUrl.Name = "textBoxUrl";
            this.textBoxUrl.Size = new System.Drawing.Size(362, 20);
            this.textBoxUrl.TabIndex = 37;
            // 
            // labelPasswd
            // 
            this.labelPasswd.AutoSize = true;
            this.labelPasswd.Location = new System.Drawing.Point(522, 44);
            this.labelPasswd.Name = "labelPasswd";
            this.labelPasswd.Size = new System.Drawing.Size(37, 13);
            this.labelPasswd.TabIndex = 2;
            this.labelPasswd.Text = "Heslo:";
            // 
            // labelUrl
            // 
            this.labelUrl.AutoSize = true;
            this.labelUrl.Location = new System.Drawing.Point(165, 17);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(70, 13);
            this.labelUrl.TabIndex = 0;
            this.labelUrl.Text = "URL serveru:";
            // 
            // groupBoxFile
            // 
            this.groupBoxFile.Controls.Add(this.txtFileSign);
            this.groupBoxFile.Controls.Add(this.labelFileSign);
            this.groupBoxFile.Controls.Add(this.buttonFile);
            this.groupBoxFile.Controls.Add(this.buttonViewFileSign);
            this.groupBoxFile.Controls.Add(this.txtFile);
            this.groupBoxFile.Controls.Add(this.labelFile);
            this.groupBoxFile.Controls.Add(this.buttonFileSign);
            this.groupBoxFile.Controls.Add(this.buttonViewFile);
            this.groupBoxFile.Location = new System.Drawing.Point(12, 141);
            this.groupBoxFile.Name = "groupBoxFile";
            this.groupBoxFile.Size = new System.Drawing.Size(647, 69);
            this.groupBoxFile.TabIndex = 38;
            this.groupBoxFile.TabStop = false;
            this.groupBoxFile.Text = "Soubor";
            // 
            // groupBoxSign
            // 
            this.groupBoxSign.Controls.Add(this.labelSgnAlgorithm);
            this.groupBoxSign.Controls.Add(this.comboBoxSgnAlgorithm);
            this.groupBoxSign.Controls.Add(this.labelDown);
            this.groupBoxSign.Controls.Add(this.labelUp);
            this.groupBoxSign.Controls.Add(this.comboBoxUp);
            this.groupBoxSign.Controls.Add(this.comboBoxDown);
            this.groupBoxSign.Controls.Add(this.comboBoxLocation);
            this.groupBoxSign.Controls.Add(this.comboBoxReason);
            this.groupBoxSign.Controls.Add(this.labelStampSize);
            this.groupBoxSign.Controls.Add(this.numericUpDownStampWidth);
            this.groupBoxSign.Controls.Add(this.buttonFileImage);
            this.groupBoxSign.Controls.Add(this.numericUpDownStampHeight);
            this.groupBoxSign.Controls.Add(this.labelPageBorder);
            this.groupBoxSign.Controls.Add(this.numericUpDownLeftRightBorder);
            this.groupBoxSign.Controls.Add(this.numericUpDownBottomTopBorder);
            this.groupBoxSign.Controls.Add(this.numericUpDownPage);
            this.groupBoxSign.Controls.Add(this.radioButtonPage);
            this.groupBoxSign.Controls.Add(this.radioButtonPageLast);
            this.groupBoxSign.Controls.Add(this.radioButtonPageFirst);
            this.groupBoxSign.Controls.Add(this.panelStamp);
            this.groupBoxSign.Controls.Add(this.checkBoxImage);
            this.groupBoxSign.Controls.Add(this.checkBoxSignature);
            this.groupBoxSign.Controls.Add(this.textBoxImage);
            this.groupBoxSign.Controls.Add(this.labelLocation);
            this.groupBoxSign.Controls.Add(this.labelReason);
            this.groupBoxSign.Location = new System.Drawing.Point(12, 292);
            this.groupBoxSign.Name = "groupBoxSign";
            this.groupBoxSign.Size = new System.Drawing.Size(646, 158);
            this.groupBoxSign.TabIndex = 39;
            this.groupBoxSign.TabStop = false;
            this.groupBoxSign.Text = "Podpis PDF";
            // 
            // labelSgnAlgorithm
            // 
            this.labelSgnAlgorithm.AutoSize = true;
            this.labelSgnAlgorithm.Location = new System.Drawing.Point(10, 129);
            this.labelSgnAlgorithm.Name = "labelSgnAlgorithm";
            this.labelSgnAlgorithm.Size = new System.Drawing.Size(58, 13);
            this.labelSgnAlgorithm.TabIndex = 44;
            this.labelSgnAlgorithm.Text = "Algoritmus:";
            // 
            // comboBoxSgnAlgorithm
            // 
            this.comboBoxSgnAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSgnAlgorithm.FormattingEnabled = true;
            this.comboBoxSgnAlgorithm.Items.AddRange(new object[] {
            "SHA1",
            "SHA256",
            "SHA512"});
            this.comboBoxSgnAlgorithm.Location = new System.Drawing.Point(74, 126);
            this.comboBoxSgnAlgorithm.Name = "comboBoxSgnAlgorithm";
            this.comboBoxSgnAlgorithm.Size = new System.Drawing.Size(75, 21);
            this.comboBoxSgnAlgorithm.TabIndex = 43;
            this.comboBoxSgnAlgorithm.SelectedValueChanged += new System.EventHandler(this.comboBoxSgnAlgorithm_SelectedValueChanged);
            // 
            // labelDown
            // 
            this.labelDown.AutoSize = true;
            this.labelDown.Location = new System.Drawing.Point(9, 103);
            this.labelDown.Name = "labelDown";
            this.labelDown.Size = new System.Drawing.Size(52, 13);
            this.labelDown.TabIndex = 34;
            this.labelDown.Text = "Text pod:";
            // 
            // labelUp
            // 
            this.labelUp.AutoSize = true;
            this.labelUp.Location = new System.Drawing.Point(10, 24);
            this.labelUp.Name = "labelUp";
            this.labelUp.Size = new System.Drawing.Size(52, 13);
            this.labelUp.TabIndex = 34;
            this.labelUp.Text = "Text nad:";
            // 
            // comboBoxUp
            // 
            this.comboBoxUp.FormattingEnabled = true;
            this.comboBoxUp.Location = new System.Drawing.Point(74, 20);
            this.comboBoxUp.Name = "comboBoxUp";
            this.comboBoxUp.Size = new System.Drawing.Size(160, 21);
            this.comboBoxUp.TabIndex = 12;
            this.comboBoxUp.SelectedValueChanged += new System.EventHandler(this.comboBoxUp_SelectedValueChanged);
            // 
            // comboBoxDown
            // 
            this.comboBoxDown.FormattingEnabled = true;
            this.comboBoxDown.Location = new System.Drawing.Point(74, 100);
            this.comboBoxDown.Name = "comboBoxDown";
            this.comboBoxDown.Size = new System.Drawing.Size(160, 21);
            this.comboBoxDown.TabIndex = 15;
            this.comboBoxDown.SelectedValueChanged += new System.EventHandler(this.comboBoxDown_SelectedValueChanged);
            // 
            // comboBoxLocation
            // 
            this.comboBoxLocation.FormattingEnabled = true;
            this.comboBoxLocation.Location = new System.Drawing.Point(74, 73);
            this.comboBoxLocation.Name = "comboBoxLocation";
            this.comboBoxLocation.Size = new System.Drawing.Size(160, 21);
            this.comboBoxLocation.TabIndex = 14;
            this.comboBoxLocation.SelectedValueChanged += new System.EventHandler(this.comboBoxLocation_SelectedValueChanged);
            // 
            // comboBoxReason
            // 
            this.comboBoxReason.FormattingEnabled = true;
            this.comboBoxReason.Location = new System.Drawing.Point(74, 47);
            this.comboBoxReason.Name = "comboBoxReason";
            this.comboBoxReason.Size = new System.Drawing.Size(160, 21);
            this.comboBoxReason.TabIndex = 13;
            this.comboBoxReason.SelectedValueChanged += new System.EventHandler(this.comboBoxReason_SelectedValueChanged);
            // 
            // labelStampSize
            // 
            this.labelStampSize.AutoSize = true;
            this.labelStampSize.Location = new System.Drawing.Point(432, 72);
            this.labelStampSize.Name = "labelStampSize";
            this.labelStampSize.Size = new System.Drawing.Size(99, 13);
            this.labelStampSize.TabIndex = 18;
            this.labelStampSize.Text = "Rozměr V x Š (mm):";
            // 
            // numericUpDownStampWidth
            // 
            this.numericUpDownStampWidth.Location = new System.Drawing.Point(491, 93);
            this.numericUpDownStampWidth.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownStampWidth.Name = "numericUpDownStampWidth";
            this.numericUpDownStampWidth.Size = new System.Drawing.Size(50, 20);
            this.numericUpDownStampWidth.TabIndex = 24;
            this.numericUpDownStampWidth.Value = new decimal(new int[] {
            68,
            0,
            0,
            0});
            // 
            // buttonFileImage
            // 
            this.buttonFileImage.Location = new System.Drawing.Point(565, 124);
            this.buttonFileImage.Name = "buttonFileImage";
            this.buttonFileImage.Size = new System.Drawing.Size(75, 23);
            this.buttonFileImage.TabIndex = 33;
            this.buttonFileImage.Text = "Procházet...";
            this.buttonFileImage.UseVisualStyleBackColor = true;
            this.buttonFileImage.Click += new System.EventHandler(this.buttonFileImage_Click);
            // 
            // numericUpDownStampHeight
            // 
            this.numericUpDownStampHeight.Location = new System.Drawing.Point(435, 93);
            this.numericUpDownStampHeight.Name = "numericUpDownStampHeight";
            this.numericUpDownStampHeight.Size = new System.Drawing.Size(50, 20);
            this.numericUpDownStampHeight.TabIndex = 23;
            this.numericUpDownStampHeight.Value = new decimal(new int[] {
            18,
            0,
            0,
            0});
            // 
            // labelPageBorder
            // 
            this.labelPageBorder.AutoSize = true;
            this.labelPageBorder.Location = new System.Drawing.Point(432, 24);
            this.labelPageBorder.Name = "labelPageBorder";
            this.labelPageBorder.Size = new System.Drawing.Size(95, 13);
            this.labelPageBorder.TabIndex = 15;
            this.labelPageBorder.Text = "Okraje V / H (mm):";
            // 
            // numericUpDownLeftRightBorder
            // 
            this.numericUpDownLeftRightBorder.Location = new System.Drawing.Point(491, 48);
            this.numericUpDownLeftRightBorder.Name = "numericUpDownLeftRightBorder";
            this.numericUpDownLeftRightBorder.Size = new System.Drawing.Size(50, 20);
            this.numericUpDownLeftRightBorder.TabIndex = 22;
            this.numericUpDownLeftRightBorder.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // numericUpDownBottomTopBorder
            // 
            this.numericUpDownBottomTopBorder.Location = new System.Drawing.Point(435, 48);
            this.numericUpDownBottomTopBorder.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownBottomTopBorder.Name = "numericUpDownBottomTopBorder";
            this.numericUpDownBottomTopBorder.Size = new System.Drawing.Size(50, 20);
            this.numericUpDownBottomTopBorder.TabIndex = 21;
            this.numericUpDownBottomTopBorder.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // numericUpDownPage
            // 
            this.numericUpDownPage.Location = new System.Drawing.Point(321, 93);
            this.numericUpDownPage.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownPage.Name = "numericUpDownPage";
            this.numericUpDownPage.Size = new System.Drawing.Size(50, 20);
            this.numericUpDownPage.TabIndex = 20;
            this.numericUpDownPage.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // radioButtonPage
            // 
            this.radioButtonPage.AutoSize = true;
            this.radioButtonPage.Location = new System.Drawing.Point(250, 93);
            this.radioButtonPage.Name = "radioButtonPage";
            this.radioButtonPage.Size = new System.Drawing.Size(65, 17);
            this.radioButtonPage.TabIndex = 19;
            this.radioButtonPage.Text = "Stránka:";
            this.radioButtonPage.UseVisualStyleBackColor = true;
            // 
            // radioButtonPageLast
            // 
            this.radioButtonPageLast.AutoSize = true;
            this.radioButtonPageLast.Location = new System.Drawing.Point(250, 70);
            this.radioButtonPageLast.Name = "radioButtonPageLast";
            this.radioButtonPageLast.Size = new System.Drawing.Size(105, 17);
            this.radioButtonPageLast.TabIndex = 18;
            this.radioButtonPageLast.Text = "Poslední stránka";
            this.radioButtonPageLast.UseVisualStyleBackColor = true;
            // 
            // radioButtonPageFirst
            // 
            this.radioButtonPageFirst.AutoSize = true;
            this.radioButtonPageFirst.Checked = true;
            this.radioButtonPageFirst.Location = new System.Drawing.Point(250, 49);
            this.radioButtonPageFirst.Name = "radioButtonPageFirst";
            this.radioButtonPageFirst.Size = new System.Drawing.Size(89, 17);
            this.radioButtonPageFirst.TabIndex = 17;
            this.radioButtonPageFirst.TabStop = true;
            this.radioButtonPageFirst.Text = "První stránka";
            this.radioButtonPageFirst.UseVisualStyleBackColor = true;
            // 
            // panelStamp
            // 
            this.panelStamp.BackColor = System.Drawing.SystemColors.Control;
            this.panelStamp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelStamp.BackgroundImage")));
            this.panelStamp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelStamp.Controls.Add(this.radioButtonStampBottom3);
            this.panelStamp.Controls.Add(this.radioButtonStampBottom1);
            this.panelStamp.Controls.Add(this.radioButtonStampBottom2);
            this.panelStamp.Controls.Add(this.radioButtonStampTop3);
            this.panelStamp.Controls.Add(this.radioButtonStampTop2);
            this.panelStamp.Controls.Add(this.radioButtonStampTop1);
            this.panelStamp.Location = new System.Drawing.Point(547, 17);
            this.panelStamp.Name = "panelStamp";
            this.panelStamp.Size = new System.Drawing.Size(93, 97);
            this.panelStamp.TabIndex = 0;
            // 
            // radioButtonStampBottom3
            // 
            this.radioButtonStampBottom3.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonStampBottom3.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonStampBottom3.Checked = true;
            this.radioButtonStampBottom3.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.radioButtonStampBottom3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonStampBottom3.Location = new System.Drawing.Point(66, 75);
            this.radioButtonStampBottom3.Name = "radioButtonStampBottom3";
            this.radioButtonStampBottom3.Size = new System.Drawing.Size(15, 10);
            this.radioButtonStampBottom3.TabIndex = 30;
            this.radioButtonStampBottom3.TabStop = true;
            this.radioButtonStampBottom3.UseVisualStyleBackColor = false;
            // 
            // radioButtonStampBottom1
            // 
            this.radioButtonStampBottom1.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonStampBottom1.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonStampBottom1.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.radioButtonStampBottom1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonStampBottom1.Location = new System.Drawing.Point(24, 75);
            this.radioButtonStampBottom1.Name = "radioButtonStampBottom1";
            this.radioButtonStampBottom1.Size = new System.Drawing.Size(15, 10);
            this.radioButtonStampBottom1.TabIndex = 28;
            this.radioButtonStampBottom1.UseVisualStyleBackColor = false;
            // 
            // radioButtonStampBottom2
            // 
            this.radioButtonStampBottom2.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonStampBottom2.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonStampBottom2.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.radioButtonStampBottom2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonStampBottom2.Location = new System.Drawing.Point(45, 75);
            this.radioButtonStampBottom2.Name = "radioButtonStampBottom2";
            this.radioButtonStampBottom2.Size = new System.Drawing.Size(15, 10);
            this.radioButtonStampBottom2.TabIndex = 29;
            this.radioButtonStampBottom2.UseVisualStyleBackColor = false;
            // 
            // radioButtonStampTop3
            // 
            this.radioButtonStampTop3.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonStampTop3.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonStampTop3.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.radioButtonStampTop3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonStampTop3.Location = new System.Drawing.Point(66, 4);
            this.radioButtonStampTop3.Name = "radioButtonStampTop3";
            this.radioButtonStampTop3.Size = new System.Drawing.Size(15, 10);
            this.radioButtonStampTop3.TabIndex = 27;
            this.radioButtonStampTop3.UseVisualStyleBackColor = false;
            // 
            // radioButtonStampTop2
            // 
            this.radioButtonStampTop2.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonStampTop2.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonStampTop2.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.radioButtonStampTop2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonStampTop2.Location = new System.Drawing.Point(45, 4);
            this.radioButtonStampTop2.Name = "radioButtonStampTop2";
            this.radioButtonStampTop2.Size = new System.Drawing.Size(15, 10);
            this.radioButtonStampTop2.TabIndex = 26;
            this.radioButtonStampTop2.UseVisualStyleBackColor = false;
            // 
            // radioButtonStampTop1
            // 
            this.radioButtonStampTop1.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonStampTop1.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonStampTop1.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.radioButtonStampTop1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.radioButtonStampTop1.Location = new System.Drawing.Point(24, 4);
            this.radioButtonStampTop1.Name = "radioButtonStampTop1";
            this.radioButtonStampTop1.Size = new System.Drawing.Size(15, 10);
            this.radioButtonStampTop1.TabIndex = 25;
            this.radioButtonStampTop1.UseVisualStyleBackColor = false;
            // 
            // checkBoxImage
            // 
            this.checkBoxImage.AutoSize = true;
            this.checkBoxImage.Location = new System.Drawing.Point(247, 128);
            this.checkBoxImage.Name = "checkBoxImage";
            this.checkBoxImage.Size = new System.Drawing.Size(105, 17);
            this.checkBoxImage.TabIndex = 31;
            this.checkBoxImage.Text = "Zobrazit obrázek";
            this.checkBoxImage.UseVisualStyleBackColor = true;
            // 
            // checkBoxSignature
            // 
            this.checkBoxSignature.AutoSize = true;
            this.checkBoxSignature.Location = new System.Drawing.Point(247, 23);
            this.checkBoxSignature.Name = "checkBoxSignature";
            this.checkBoxSignature.Size = new System.Drawing.Size(163, 17);
            this.checkBoxSignature.TabIndex = 16;
            this.checkBoxSignature.Text = "Zobrazit podpis v dokumentu";
            this.checkBoxSignature.UseVisualStyleBackColor = true;
            // 
            // textBoxImage
            // 
            this.textBoxImage.Location = new System.Drawing.Point(358, 126);
            this.textBoxImage.Name = "textBoxImage";
            this.textBoxImage.Size = new System.Drawing.Size(201, 20);
            this.textBoxImage.TabIndex = 32;
            // 
            // labelLocation
            // 
            this.labelLocation.AutoSize = true;
            this.labelLocation.Location = new System.Drawing.Point(9, 76);
            this.labelLocation.Name = "labelLocation";
            this.labelLocation.Size = new System.Drawing.Size(37, 13);
            this.labelLocation.TabIndex = 1;
            this.labelLocation.Text = "Místo:";
            // 
            // labelReason
            // 
            this.labelReason.AutoSize = true;
            this.labelReason.Location = new System.Drawing.Point(9, 50);
            this.labelReason.Name = "labelReason";
            this.labelReason.Size = new System.Drawing.Size(42, 13);
            this.labelReason.TabIndex = 0;
            this.labelReason.Text = "Důvod:";
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(260, 596);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 23);
            this.buttonRefresh.TabIndex = 52;
            this.buttonRefresh.Text = "Aktualizovat";
            this.toolTipSigner.SetToolTip(this.buttonRefresh, "Aktualizuje seznam certifikátů");
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // groupBoxDocument
            // 
            this.groupBoxDocument.Controls.Add(this.labelKeywords);
            this.groupBoxDocument.Controls.Add(this.labelSubject);
            this.groupBoxDocument.Controls.Add(this.labelAuthor);
            this.groupBoxDocument.Controls.Add(this.labelTitle);
            this.groupBoxDocument.Controls.Add(this.textBoxPdfKeywords);
            this.groupBoxDocument.Controls.Add(this.textBoxPdfSubject);
            this.groupBoxDocument.Controls.Add(this.textBoxPdfAuthor);
            this.groupBoxDocument.Controls.Add(this.textBoxPdfTitle);
            this.groupBoxDocument.Location = new System.Drawing.Point(12, 216);
            this.groupBoxDocument.Name = "groupBoxDocument";
            this.groupBoxDocument.Size = new System.Drawing.Size(647, 70);
            this.groupBoxDocument.TabIndex = 38;
            this.groupBoxDocument.TabStop = false;
            this.groupBoxDocument.Text = "Dokument PDF";
            // 
            // labelKeywords
            // 
            this.labelKeywords.AutoSize = true;
            this.labelKeywords.Location = new System.Drawing.Point(329, 42);
            this.labelKeywords.Name = "labelKeywords";
            this.labelKeywords.Size = new System.Drawing.Size(75, 13);
            this.labelKeywords.TabIndex = 31;
            this.labelKeywords.Text = "Klíčová slova:";
            // 
            // labelSubject
            // 
            this.labelSubject.AutoSize = true;
            this.labelSubject.Location = new System.Drawing.Point(329, 16);
            this.labelSubject.Name = "labelSubject";
            this.labelSubject.Size = new System.Drawing.Size(50, 13);
            this.labelSubject.TabIndex = 31;
            this.labelSubject.Text = "Předmět:";
            // 
            // labelAuthor
            // 
            this.labelAuthor.AutoSize = true;
            this.labelAuthor.Location = new System.Drawing.Point(10, 42);
            this.labelAuthor.Name = "labelAuthor";
            this.labelAuthor.Size = new System.Drawing.Size(35, 13);
            this.labelAuthor.TabIndex = 31;
            this.labelAuthor.Text = "Autor:";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Location = new System.Drawing.Point(10, 16);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(30, 13);
            this.labelTitle.TabIndex = 31;
            this.labelTitle.Text = "Titul:";
            // 
            // textBoxPdfKeywords
            // 
            this.textBoxPdfKeywords.Location = new System.Drawing.Point(410, 39);
            this.textBoxPdfKeywords.Name = "textBoxPdfKeywords";
            this.textBoxPdfKeywords.Size = new System.Drawing.Size(232, 20);
            this.textBoxPdfKeywords.TabIndex = 11;
            // 
            // textBoxPdfSubject
            // 
            this.textBoxPdfSubject.Location = new System.Drawing.Point(408, 13);
            this.textBoxPdfSubject.Name = "textBoxPdfSubject";
            this.textBoxPdfSubject.Size = new System.Drawing.Size(232, 20);
            this.textBoxPdfSubject.TabIndex = 10;
            // 
            // textBoxPdfAuthor
            // 
            this.textBoxPdfAuthor.Location = new System.Drawing.Point(74, 39);
            this.textBoxPdfAuthor.Name = "textBoxPdfAuthor";
            this.textBoxPdfAuthor.Size = new System.Drawing.Size(249, 20);
            this.textBoxPdfAuthor.TabIndex = 9;
            // 
            // textBoxPdfTitle
            // 
            this.textBoxPdfTitle.Location = new System.Drawing.Point(74, 13);
            this.textBoxPdfTitle.Name = "textBoxPdfTitle";
            this.textBoxPdfTitle.Size = new System.Drawing.Size(249, 20);
            this.textBoxPdfTitle.TabIndex = 8;
            // 
            // buttonRegistration
            // 
            this.buttonRegistration.Location = new System.Drawing.Point(92, 596);
            this.buttonRegistration.Name = "buttonRegistration";
            this.buttonRegistration.Size = new System.Drawing.Size(75, 23);
            this.buttonRegistration.TabIndex = 51;
            this.buttonRegistration.Text = "Registrace";
            this.buttonRegistration.UseVisualStyleBackColor = true;
            this.buttonRegistration.Click += new System.EventHandler(this.buttonRegistration_Click);
            // 
            // FormSigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(671, 633);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.groupBoxSign);
            this.Controls.Add(this.groupBoxDocument);
            this.Controls.Add(this.groupBoxFile);
            this.Controls.Add(this.groupBoxTimeStamp);
            this.Controls.Add(this.buttonDisplayCert);
            this.Controls.Add(this.buttonVerify);
            this.Controls.Add(this.buttonFinish);
            this.Controls.Add(this.buttonSign);
            this.Controls.Add(this.buttonRegistration);
            this.Controls.Add(this.buttonAbout);
            this.Controls.Add(this.labelCerts);
            this.Controls.Add(this.dataGridViewCerts);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormSigner";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "LorbeLix";
            this.Load += new System.EventHandler(this.FormSigner_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCerts)).EndInit();
            this.groupBoxTimeStamp.ResumeLayout(false);
            this.groupBoxTimeStamp.PerformLayout();
            this.groupBoxFile.ResumeLayout(false);
            this.groupBoxFile.PerformLayout();
            this.groupBoxSign.ResumeLayout(false);
            this.groupBoxSign.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStampWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStampHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLeftRightBorder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBottomTopBorder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPage)).EndInit();
            this.panelStamp.ResumeLayout(false);
            this.groupBoxDocument.ResumeLayout(false);
            this.groupBoxDocument.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
