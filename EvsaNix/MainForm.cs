/*
 * Windows Forms front end that collects scanner settings from drop-down lists, runs an acquisition
 * through an EvsaNix object and writes each transferred image into the PDF named in txtFile. Load
 * reads the command line, subscribes MainForm_Next to the private Next event, fills the combo
 * boxes from small DataTables and then restores the saved settings. A scan click sets nextPage
 * from the document type, and Scan copies the selected values onto a fresh EvsaNix and calls
 * Acquire. Its Transfer callback, twain_Transfer, hands each image to PdfApp. nextPage is the
 * state they share: it decides append versus new file, and for multi-page types the callback
 * raises Next, which can call Scan again.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;
using System.Collections;
using System.IO;
using System.Threading;
using TwainLib;

namespace EvsaNix
{
	public class MainForm : Form
	{
		private delegate void NextHandler();
		/// <summary>
		/// Backing delegate of Next; twain_Transfer reads and invokes it directly, and only when it
		/// is non-null.
		/// </summary>
		private NextHandler next;
		/// <summary>
		/// Custom accessors keep subscription lock-free: each one swaps the combined delegate in
		/// with CompareExchange and retries if another thread changed next between the read and the
		/// swap.
		/// </summary>
		private event NextHandler Next
		{
			add
			{
				NextHandler current = this.next;
				NextHandler previous;
				do
				{
					previous = current;
					// Delegate.Combine builds a new delegate and leaves previous unchanged, so a
					// failed swap has nothing to undo before the retry.
					NextHandler updated = (NextHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref this.next, updated, previous);
				}
				while (current != previous);
			}
			remove
			{
				NextHandler current = this.next;
				NextHandler previous;
				do
				{
					previous = current;
					// Delegate.Remove returns null once the last handler is gone, which makes
					// twain_Transfer stop raising Next.
					NextHandler updated = (NextHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref this.next, updated, previous);
				}
				while (current != previous);
			}
		}
		/// <summary>
		/// Passed to PdfApp.MakePdfFile for every image; true means the page is added to the PDF
		/// already in txtFile.
		/// </summary>
		private bool nextPage;
		private System.ComponentModel.IContainer components;
		private Button buttonScan;
		private Button buttonEnd;
		private ComboBox comboBoxDocType;
		private Label labelDocType;
		private Label labelPixeltype;
		private Label labelResolution;
		private Label labelSize;
		private GroupBox groupBoxScanner;
		private ComboBox comboBoxSize;
		private ComboBox comboBoxResolution;
		private ComboBox comboBoxPixelType;
		private GroupBox groupBoxFile;
		private TextBox txtFile;
		private Button buttonViewFile;
		private Label labelFile;
		private Button buttonFile;
		private CheckBox checkBoxGui;
		private ComboBox comboBoxScanFrom;
		private Label labelScanFrom;
		private OpenFileDialog openFileDialogScanner;
		private Button buttonSelect;

		public MainForm()
		{
			InitializeComponent();
		}

    private void buttonScan_Click(object sender, EventArgs e)
    {
      // Index 2 appends even the first page to the existing file; indices 0 and 1 start a new
      // file.
      switch (comboBoxDocType.SelectedIndex)
      {
        case 1:
          nextPage = false;
          break;
        case 2:
          nextPage = true;
          break;
        default:
          nextPage = false;
          break;
      }

      // Any exception from Scan, including the one for an empty output path, ends up in the
      // information box; nextPage keeps the value set above.
      try
      {
        Scan();
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Informace", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
    }

		private void buttonEnd_Click(object sender, EventArgs e)
		{
			// Settings are saved only through this button, so closing the window another way keeps
			// the previous settings.
			SetProperties ();
			Application.Exit ();
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			// Must run before the GetTarget check below and before any Scan, which copies
			// GetTarget into OutputFile.
			CommandLine.Read();

			// One handler is attached per load, so each multi-page transfer prompts once.
			this.Next+=new NextHandler(this.MainForm_Next);

			InitComboScanFrom();
			InitComboPixelType();
			InitComboResolution();
			InitComboSize();
			InitComboDocType();
			// Must run after the combo boxes are filled, because settings restore each selection
			// by matching its display text.
			GetProperties();

			// An output file given on the command line takes precedence over the saved one and
			// cannot be edited or browsed away from.
			if (CommandLine.GetTarget!=null && CommandLine.GetTarget.Length>0)
			{
				txtFile.Text = CommandLine.GetTarget;
				txtFile.Enabled = false;
				buttonFile.Enabled = false;
			}
		}

		private void InitComboScanFrom()
		{
			// The int literals written to the short Id column are converted by the DataTable, so
			// SelectedValue comes back boxed as short and the (short) unboxing in Scan and
			// twain_Transfer succeeds.
			DataTable dbl = new DataTable ();

			dbl.Columns.Add(new DataColumn("Display", typeof(string)));
			dbl.Columns.Add(new DataColumn("Id", typeof(short)));
			dbl.Rows.Add (dbl.NewRow());

			dbl.Rows[0][0] = "Sklo pro předlohy";
			dbl.Rows[0][1] = 0;

			dbl.Rows.Add (dbl.NewRow());
			dbl.Rows[1][0] = "Podavač předloh - jedna strana";
			dbl.Rows[1][1] = 1;

			dbl.Rows.Add (dbl.NewRow());
			dbl.Rows[2][0] = "Podavač předloh - dvě strany";
			dbl.Rows[2][1] = 2;
		
			comboBoxScanFrom.DataSource = dbl;
			comboBoxScanFrom.DisplayMember = "Display";
			comboBoxScanFrom.ValueMember = "Id";
		}

		private void InitComboPixelType()
		{
			DataTable dbl = new DataTable ();

			dbl.Columns.Add(new DataColumn("Display", typeof(string)));
			// The Id column holds the enum itself, so SelectedValue is a boxed TwPixelType, not a
			// short.
			dbl.Columns.Add(new DataColumn("Id", typeof(TwPixelType)));
			dbl.Rows.Add (dbl.NewRow());

			dbl.Rows[0][0] = "Černobíle";
			dbl.Rows[0][1] = TwPixelType.BW;

			dbl.Rows.Add (dbl.NewRow());
			dbl.Rows[1][0] = "Stupně šedi";
			dbl.Rows[1][1] = TwPixelType.GRAY;

			dbl.Rows.Add (dbl.NewRow());
			dbl.Rows[2][0] = "Barevně";
			dbl.Rows[2][1] = TwPixelType.RGB;
		
			comboBoxPixelType.DataSource = dbl;
			comboBoxPixelType.DisplayMember = "Display";
			comboBoxPixelType.ValueMember = "Id";
		}

		private void InitComboResolution()
		{
			DataTable dbl = new DataTable ();

			dbl.Columns.Add(new DataColumn("Display", typeof(string)));
			dbl.Columns.Add(new DataColumn("Id", typeof(short)));
			dbl.Rows.Add (dbl.NewRow());

			// The chosen value feeds both xResolution and yResolution, so 150 dpi gives a 150 x
			// 150 scan.
			dbl.Rows[0][0] = "150 dpi";
			dbl.Rows[0][1] = 150;

			dbl.Rows.Add (dbl.NewRow());
			dbl.Rows[1][0] = "300 dpi";
			dbl.Rows[1][1] = 300;
		
			comboBoxResolution.DataSource = dbl;
			comboBoxResolution.DisplayMember = "Display";
			comboBoxResolution.ValueMember = "Id";
		}

		private void InitComboSize()
		{
			DataTable dbl = new DataTable ();

			dbl.Columns.Add(new DataColumn("Display", typeof(string)));
			dbl.Columns.Add(new DataColumn("Id", typeof(TwSupportedSizes)));
			dbl.Rows.Add (dbl.NewRow());

			// The only row, so every scan requests A4.
			dbl.Rows[0][0] = "A4";
			dbl.Rows[0][1] = TwSupportedSizes.A4;
		
			comboBoxSize.DataSource = dbl;
			comboBoxSize.DisplayMember = "Display";
			comboBoxSize.ValueMember = "Id";
		}

		private void InitComboDocType()
		{
			DataTable dbl = new DataTable ();

			dbl.Columns.Add(new DataColumn("Display", typeof(string)));
			dbl.Columns.Add(new DataColumn("Id", typeof(short)));
			dbl.Rows.Add (dbl.NewRow());

			// Code elsewhere tests SelectedIndex, not these Ids, so the row order must stay 0, 1,
			// 2.
			dbl.Rows[0][0] = "PDF";
			dbl.Rows[0][1] = 0;

			dbl.Rows.Add (dbl.NewRow());
			dbl.Rows[1][0] = "PDF (více stránek)";
			dbl.Rows[1][1] = 1;

			dbl.Rows.Add (dbl.NewRow());
			dbl.Rows[2][0] = "PDF (přidat stránku)";
			dbl.Rows[2][1] = 2;

			comboBoxDocType.DataSource = dbl;
			comboBoxDocType.DisplayMember = "Display";
			comboBoxDocType.ValueMember = "Id";
		}

		/// <summary>
		/// Called with the transferred images; every image is saved to a temporary bitmap, written
		/// into the PDF in txtFile, then the bitmap is deleted.
		/// </summary>
		private void twain_Transfer (ArrayList pics)
		{
			// Example: three feeder sheets with plain PDF: image 0 uses nextPage false, images 1
			// and 2 are appended, and nextPage is then reset to false.
			for (int ii=0; ii<pics.Count;ii++) {
				// GetTempFileName creates an empty file under a unique name, which GdiPlus.Save
				// then fills with this image.
				string tempFile = Path.GetTempFileName ();
				// Every image after the first is appended, so a feeder batch of three sheets goes
				// into one PDF, not three overwrites.
				if (ii > 0){
					nextPage = true;
				}
				GdiPlus.Save (tempFile, (IntPtr)pics [ii]);
				// A new PdfApp per image reads the controls again each time.
				PdfApp pdf = new PdfApp ();
				pdf.FileName = txtFile.Text;
				pdf.FileNameImage = tempFile;
				// Only value 2 (feeder, two sides) counts as duplex for the PDF.
				pdf.Duplex = ((short)comboBoxScanFrom.SelectedValue == 2);
				pdf.ScanGui = checkBoxGui.Checked;
				pdf.MakePdfFile (nextPage);
				File.Delete (tempFile);
			}

			// For "more pages" and "add page" (index 1 or 2) the next scan always appends, and
			// MainForm_Next asks whether to scan again; a single PDF resets nextPage so the next
			// click starts fresh.
			if (next != null && comboBoxDocType.SelectedIndex>0) {
				nextPage = true;
				// next runs inside this handler, so after a Yes the following Scan starts from
				// within it and each further page nests one more call deeper.
				next ();
			} else {
				nextPage = false;
			}
		}

		private void Scan()
		{
			// The message is shown by the catch in buttonScan_Click.
			if (txtFile.Text == null || txtFile.Text.Length == 0)
				throw new Exception ("Není zadán výstupní soubor.");

			// A new instance per scan with its own Transfer subscription, so earlier instances
			// never deliver into a later scan.
			EvsaNix twain = new EvsaNix (this);
			// Takes the command-line target, not txtFile, so it is null or empty when none was
			// given.
			twain.OutputFile = CommandLine.GetTarget;
			twain.ImageFile = Path.GetTempFileName ();
			twain.Transfer +=
				new EvsaNix.TransferHandler (twain_Transfer);
			// Glass is 0 and both feeder modes are 1; two-sided feeding is carried only by the
			// separate duplex flag.
			twain.scanFrom = (short)comboBoxScanFrom.SelectedValue == 0 ? (short)0 : (short)1;
			twain.duplex   = (short)comboBoxScanFrom.SelectedValue == 2 ? (short)1 : (short)0;
			// Unboxing straight to short succeeds only while the enum's underlying type is short;
			// otherwise it throws InvalidCastException.
			twain.pixelType = (short)comboBoxPixelType.SelectedValue;
			twain.scanSize = (short)comboBoxSize.SelectedValue;
			twain.xResolution = (short)comboBoxResolution.SelectedValue;
			twain.yResolution = (short)comboBoxResolution.SelectedValue;
			twain.scanGui = checkBoxGui.Checked;
			twain.Acquire ();
			// Runs after Acquire returns; images reach the PDF through the temporary files made in
			// twain_Transfer.
			File.Delete (twain.ImageFile);
		}

		private void MainForm_Next ()
		{
			DialogResult result = MessageBox.Show (
				"Skenovat další stránku?"
				, Application.ProductName 
				, MessageBoxButtons.YesNo 
				, MessageBoxIcon.Question);

			// Answering Yes starts another acquisition whose transfer may raise Next again, so the
			// yes/no prompt repeats until No.
			if (result == DialogResult.Yes)
				Scan ();
		}

		private void buttonViewFile_Click(object sender, EventArgs e)
		{
			try
			{
				// With a PDF path the shell opens it in the associated program; an empty path or
				// no association throws an exception derived from SystemException, caught below.
				Process.Start(txtFile.Text);
			}
			catch (SystemException ex)
			{
				MessageBox.Show(ex.Message, "Informace", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void buttonFile_Click(object sender, EventArgs e)
		{
			// GetDirectoryName throws on an empty string, so an empty path leaves the dialog's
			// default folder.
			openFileDialogScanner.InitialDirectory = txtFile.Text.Length>0?Path.GetDirectoryName (txtFile.Text):null;
			openFileDialogScanner.FileName = Path.GetFileName (txtFile.Text);
			openFileDialogScanner.Filter = "Soubory Adobe PDF (*.pdf)|*.pdf";
			DialogResult result = openFileDialogScanner.ShowDialog ();
			// Cancelling leaves the current path untouched.
			if (result == DialogResult.OK) {
				txtFile.Text = openFileDialogScanner.FileName;
			}
		}
			
		private void GetProperties()
		{
			// On a DropDownList combo box, assigning Text selects the item whose display text
			// matches.
			comboBoxScanFrom.Text = global::EvsaNix.Properties.Settings.Default.scanFrom;
			comboBoxPixelType.Text = global::EvsaNix.Properties.Settings.Default.pixelType;
			comboBoxResolution.Text = global::EvsaNix.Properties.Settings.Default.resolution;
			comboBoxSize.Text = global::EvsaNix.Properties.Settings.Default.size;
			checkBoxGui.Checked = global::EvsaNix.Properties.Settings.Default.gui;
			comboBoxDocType.Text = global::EvsaNix.Properties.Settings.Default.docType;
			// Load overwrites this when the command line names a target.
			txtFile.Text = global::EvsaNix.Properties.Settings.Default.file;
		}
			
		private void SetProperties()
		{
			global::EvsaNix.Properties.Settings.Default.scanFrom = comboBoxScanFrom.Text;
			global::EvsaNix.Properties.Settings.Default.pixelType = comboBoxPixelType.Text;
			global::EvsaNix.Properties.Settings.Default.resolution = comboBoxResolution.Text ;
			global::EvsaNix.Properties.Settings.Default.size = comboBoxSize.Text ;
			global::EvsaNix.Properties.Settings.Default.gui = checkBoxGui.Checked ;
			global::EvsaNix.Properties.Settings.Default.docType = comboBoxDocType.Text ;
			global::EvsaNix.Properties.Settings.Default.file = txtFile.Text ;
			// Persists the values assigned above so GetProperties restores them at the next start.
			global::EvsaNix.Properties.Settings.Default.Save ();
		}

		private void buttonSelect_Click(object sender, EventArgs e)
		{
			EvsaNix twain = new EvsaNix (this);
			twain.Select ();
		}

		protected override void Dispose( bool disposing )
		{
			// Components are disposed only when disposing is true, not during finalization.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Creates and lays out the controls and wires the Click handlers and the Load handler; the
		/// combo boxes stay empty until MainForm_Load fills them.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonScan = new System.Windows.Forms.Button();
			this.buttonEnd = new System.Windows.Forms.Button();
			this.comboBoxDocType = new System.Windows.Forms.ComboBox();
			this.labelDocType = new System.Windows.Forms.Label();
			this.labelPixeltype = new System.Windows.Forms.Label();
			this.labelResolution = new System.Windows.Forms.Label();
			this.labelSize = new System.Windows.Forms.Label();
			this.groupBoxScanner = new System.Windows.Forms.GroupBox();
			this.comboBoxScanFrom = new System.Windows.Forms.ComboBox();
			this.labelScanFrom = new System.Windows.Forms.Label();
			this.checkBoxGui = new System.Windows.Forms.CheckBox();
			this.comboBoxSize = new System.Windows.Forms.ComboBox();
			this.comboBoxResolution = new System.Windows.Forms.ComboBox();
			this.comboBoxPixelType = new System.Windows.Forms.ComboBox();
			this.groupBoxFile = new System.Windows.Forms.GroupBox();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.buttonViewFile = new System.Windows.Forms.Button();
			this.labelFile = new System.Windows.Forms.Label();
			this.buttonFile = new System.Windows.Forms.Button();
			this.openFileDialogScanner = new System.Windows.Forms.OpenFileDialog();
			this.buttonSelect = new System.Windows.Forms.Button();
			this.groupBoxScanner.SuspendLayout();
			this.groupBoxFile.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonScan
			// 
			this.buttonScan.Location = new System.Drawing.Point(292, 263);
			this.buttonScan.Name = "buttonScan";
			this.buttonScan.Size = new System.Drawing.Size(75, 23);
			this.buttonScan.TabIndex = 7;
			this.buttonScan.Text = "Skenovat";
			this.buttonScan.UseVisualStyleBackColor = true;
			this.buttonScan.Click += new System.EventHandler(this.buttonScan_Click);
			// 
			// buttonEnd
			// 
			this.buttonEnd.Location = new System.Drawing.Point(373, 263);
			this.buttonEnd.Name = "buttonEnd";
			this.buttonEnd.Size = new System.Drawing.Size(75, 23);
			this.buttonEnd.TabIndex = 8;
			this.buttonEnd.Text = "Dokončit";
			this.buttonEnd.UseVisualStyleBackColor = true;
			this.buttonEnd.Click += new System.EventHandler(this.buttonEnd_Click);
			// 
			// comboBoxDocType
			// 
			this.comboBoxDocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDocType.FormattingEnabled = true;
			this.comboBoxDocType.Location = new System.Drawing.Point(107, 19);
			this.comboBoxDocType.Name = "comboBoxDocType";
			this.comboBoxDocType.Size = new System.Drawing.Size(165, 21);
			this.comboBoxDocType.TabIndex = 3;
			// 
			// labelDocType
			// 
			this.labelDocType.AutoSize = true;
			this.labelDocType.Location = new System.Drawing.Point(8, 22);
			this.labelDocType.Name = "labelDocType";
			this.labelDocType.Size = new System.Drawing.Size(84, 13);
			this.labelDocType.TabIndex = 3;
			this.labelDocType.Text = "Typ dokumentu:";
			// 
			// labelPixeltype
			// 
			this.labelPixeltype.AutoSize = true;
			this.labelPixeltype.Location = new System.Drawing.Point(6, 49);
			this.labelPixeltype.Name = "labelPixeltype";
			this.labelPixeltype.Size = new System.Drawing.Size(93, 13);
			this.labelPixeltype.TabIndex = 4;
			this.labelPixeltype.Text = "Režim skenování:";
			// 
			// labelResolution
			// 
			this.labelResolution.AutoSize = true;
			this.labelResolution.Location = new System.Drawing.Point(6, 75);
			this.labelResolution.Name = "labelResolution";
			this.labelResolution.Size = new System.Drawing.Size(83, 13);
			this.labelResolution.TabIndex = 4;
			this.labelResolution.Text = "Kvalita obrázku:";
			// 
			// labelSize
			// 
			this.labelSize.AutoSize = true;
			this.labelSize.Location = new System.Drawing.Point(6, 102);
			this.labelSize.Name = "labelSize";
			this.labelSize.Size = new System.Drawing.Size(81, 13);
			this.labelSize.TabIndex = 4;
			this.labelSize.Text = "Velikost papíru:";
			// 
			// groupBoxScanner
			// 
			this.groupBoxScanner.Controls.Add(this.comboBoxScanFrom);
			this.groupBoxScanner.Controls.Add(this.labelScanFrom);
			this.groupBoxScanner.Controls.Add(this.checkBoxGui);
			this.groupBoxScanner.Controls.Add(this.comboBoxSize);
			this.groupBoxScanner.Controls.Add(this.comboBoxResolution);
			this.groupBoxScanner.Controls.Add(this.comboBoxPixelType);
			this.groupBoxScanner.Controls.Add(this.labelResolution);
			this.groupBoxScanner.Controls.Add(this.labelSize);
			this.groupBoxScanner.Controls.Add(this.labelPixeltype);
			this.groupBoxScanner.Location = new System.Drawing.Point(12, 12);
			this.groupBoxScanner.Name = "groupBoxScanner";
			this.groupBoxScanner.Size = new System.Drawing.Size(444, 155);
			this.groupBoxScanner.TabIndex = 5;
			this.groupBoxScanner.TabStop = false;
			this.groupBoxScanner.Text = "Nastavení skeneru";
			// 
			// comboBoxScanFrom
			// 
			this.comboBoxScanFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxScanFrom.FormattingEnabled = true;
			this.comboBoxScanFrom.Location = new System.Drawing.Point(105, 19);
			this.comboBoxScanFrom.Name = "comboBoxScanFrom";
			this.comboBoxScanFrom.Size = new System.Drawing.Size(200, 21);
			this.comboBoxScanFrom.TabIndex = 7;
			// 
			// labelScanFrom
			// 
			this.labelScanFrom.AutoSize = true;
			this.labelScanFrom.Location = new System.Drawing.Point(6, 22);
			this.labelScanFrom.Name = "labelScanFrom";
			this.labelScanFrom.Size = new System.Drawing.Size(64, 13);
			this.labelScanFrom.TabIndex = 6;
			this.labelScanFrom.Text = "Skenovat z:";
			// 
			// checkBoxGui
			// 
			this.checkBoxGui.AutoSize = true;
			this.checkBoxGui.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxGui.Location = new System.Drawing.Point(6, 126);
			this.checkBoxGui.Name = "checkBoxGui";
			this.checkBoxGui.Size = new System.Drawing.Size(167, 17);
			this.checkBoxGui.TabIndex = 5;
			this.checkBoxGui.Text = "Uživatelské rozhraní skeneru:";
			this.checkBoxGui.UseVisualStyleBackColor = true;
			// 
			// comboBoxSize
			// 
			this.comboBoxSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSize.FormattingEnabled = true;
			this.comboBoxSize.Location = new System.Drawing.Point(105, 99);
			this.comboBoxSize.Name = "comboBoxSize";
			this.comboBoxSize.Size = new System.Drawing.Size(200, 21);
			this.comboBoxSize.TabIndex = 2;
			// 
			// comboBoxResolution
			// 
			this.comboBoxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxResolution.FormattingEnabled = true;
			this.comboBoxResolution.Location = new System.Drawing.Point(105, 72);
			this.comboBoxResolution.Name = "comboBoxResolution";
			this.comboBoxResolution.Size = new System.Drawing.Size(200, 21);
			this.comboBoxResolution.TabIndex = 1;
			// 
			// comboBoxPixelType
			// 
			this.comboBoxPixelType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPixelType.FormattingEnabled = true;
			this.comboBoxPixelType.Location = new System.Drawing.Point(105, 46);
			this.comboBoxPixelType.Name = "comboBoxPixelType";
			this.comboBoxPixelType.Size = new System.Drawing.Size(200, 21);
			this.comboBoxPixelType.TabIndex = 0;
			// 
			// groupBoxFile
			// 
			this.groupBoxFile.Controls.Add(this.txtFile);
			this.groupBoxFile.Controls.Add(this.comboBoxDocType);
			this.groupBoxFile.Controls.Add(this.buttonViewFile);
			this.groupBoxFile.Controls.Add(this.labelFile);
			this.groupBoxFile.Controls.Add(this.labelDocType);
			this.groupBoxFile.Controls.Add(this.buttonFile);
			this.groupBoxFile.Location = new System.Drawing.Point(10, 173);
			this.groupBoxFile.Name = "groupBoxFile";
			this.groupBoxFile.Size = new System.Drawing.Size(444, 84);
			this.groupBoxFile.TabIndex = 6;
			this.groupBoxFile.TabStop = false;
			this.groupBoxFile.Text = "Soubor";
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(107, 46);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(165, 20);
			this.txtFile.TabIndex = 4;
			// 
			// buttonViewFile
			// 
			this.buttonViewFile.Location = new System.Drawing.Point(363, 44);
			this.buttonViewFile.Name = "buttonViewFile";
			this.buttonViewFile.Size = new System.Drawing.Size(75, 23);
			this.buttonViewFile.TabIndex = 6;
			this.buttonViewFile.Text = "Prohlédnout";
			this.buttonViewFile.UseVisualStyleBackColor = true;
			this.buttonViewFile.Click += new System.EventHandler(this.buttonViewFile_Click);
			// 
			// labelFile
			// 
			this.labelFile.AutoSize = true;
			this.labelFile.Location = new System.Drawing.Point(8, 49);
			this.labelFile.Name = "labelFile";
			this.labelFile.Size = new System.Drawing.Size(51, 13);
			this.labelFile.TabIndex = 3;
			this.labelFile.Text = "Uložit do:";
			// 
			// buttonFile
			// 
			this.buttonFile.Location = new System.Drawing.Point(282, 44);
			this.buttonFile.Name = "buttonFile";
			this.buttonFile.Size = new System.Drawing.Size(75, 23);
			this.buttonFile.TabIndex = 5;
			this.buttonFile.Text = "Procházet...";
			this.buttonFile.UseVisualStyleBackColor = true;
			this.buttonFile.Click += new System.EventHandler(this.buttonFile_Click);
			// 
			// buttonSelect
			// 
			this.buttonSelect.Location = new System.Drawing.Point(12, 263);
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new System.Drawing.Size(87, 23);
			this.buttonSelect.TabIndex = 9;
			this.buttonSelect.Text = "Vybrat skener";
			this.buttonSelect.UseVisualStyleBackColor = true;
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(466, 297);
			Controls.Add(this.buttonSelect);
			Controls.Add(this.groupBoxFile);
			Controls.Add(this.groupBoxScanner);
			Controls.Add(this.buttonEnd);
			Controls.Add(this.buttonScan);
			Name = "MainForm";
			Text = "EvsaNix";
			Load+=new System.EventHandler(this.MainForm_Load);
			this.groupBoxScanner.ResumeLayout(false);
			this.groupBoxScanner.PerformLayout();
			this.groupBoxFile.ResumeLayout(false);
			this.groupBoxFile.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
