using System;
using System.Collections;
using System.Windows.Forms;
using TwainLib;

namespace EvsaNix
{
	/// <summary>
	/// Drives the scanner through TwainLib for the form: Select chooses the source, Acquire scans
	/// with the settings in the fields and raises Transfer with the pages as DIB handles.
	/// </summary>
	public class EvsaNix
	{
		public delegate void TransferHandler(ArrayList pics);
		public event TransferHandler Transfer;

		public string OutputFile { get; set; }
		public string ImageFile { get; set; }

		// 0 glass, 1 feeder; duplex 1 scans both sides of the sheet.
		public short scanFrom;
		public short duplex;
		public short pixelType;
		public short scanSize;
		public short xResolution;
		public short yResolution;
		public bool scanGui;

		private Form parent;
		private Twain twain = new Twain();

		public EvsaNix(Form parent)
		{
			this.parent = parent;
		}

		public void Select()
		{
			twain.Select(parent.Handle);
		}

		public void Acquire()
		{
			twain.SetCap(TwCap.FeederEnabled, scanFrom);
			twain.SetCap(TwCap.DuplexEnabled, duplex);
			twain.SetCap(TwCap.PixelType, pixelType);
			twain.SetCap(TwCap.SupportedSizes, scanSize);
			twain.SetCap(TwCap.XResolution, xResolution);
			twain.SetCap(TwCap.YResolution, yResolution);
			ArrayList pics = twain.Acquire(parent.Handle, scanGui);
			try
			{
				if (Transfer != null)
					Transfer(pics);
			}
			finally
			{
				foreach (IntPtr dib in pics)
					twain.Free(dib);
			}
		}
	}
}
