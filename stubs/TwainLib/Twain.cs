// Stand-in for the TWAIN scanner library (TwainLib) and the scanner behind it, which cannot be had
// here. There is no device: one source can be selected, and a scan hands back blank white pages
// of the asked size, resolution and pixel type (1-bit black and white, 8-bit grey or 24-bit
// colour) as packed DIBs in memory, one page from the glass or a one-sheet feeder, two with duplex.
// The source has no user interface of its own: a scan with it shown scans as without.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace TwainLib
{
	/// <summary>ICAP_PIXELTYPE values (TWPT_*).</summary>
	public enum TwPixelType : short
	{
		BW = 0,
		GRAY = 1,
		RGB = 2
	}

	/// <summary>ICAP_SUPPORTEDSIZES values (TWSS_*).</summary>
	public enum TwSupportedSizes : short
	{
		A4 = 1
	}

	/// <summary>Capabilities of a source, by their TWAIN numbers.</summary>
	public enum TwCap : ushort
	{
		PixelType = 0x0101,
		FeederEnabled = 0x1002,
		DuplexEnabled = 0x1013,
		XResolution = 0x1118,
		YResolution = 0x1119,
		SupportedSizes = 0x1122
	}

	public class Twain
	{
		public const string SourceName = "TwainLib Scanner";

		private readonly Hashtable caps = new Hashtable();

		/// <summary>Lets the user choose the source; the only one is chosen. parent owns the
		/// dialog a real library shows. Returns the chosen source's name.</summary>
		public string Select(IntPtr parent)
		{
			return SourceName;
		}

		/// <summary>Sets a capability of the source for the next acquisition.</summary>
		public void SetCap(TwCap cap, short value)
		{
			caps[cap] = value;
		}

		private short Cap(TwCap cap, short byDefault)
		{
			return caps.ContainsKey(cap) ? (short)caps[cap] : byDefault;
		}

		/// <summary>Scans with the capabilities set and returns the pages as handles of packed
		/// DIBs (IntPtr), which the caller gives back through Free.</summary>
		public ArrayList Acquire(IntPtr parent, bool showUI)
		{
			if ((TwSupportedSizes)Cap(TwCap.SupportedSizes, (short)TwSupportedSizes.A4) != TwSupportedSizes.A4)
				throw new ArgumentException("Nepodporovaná velikost papíru.");
			int bits;
			switch ((TwPixelType)Cap(TwCap.PixelType, (short)TwPixelType.RGB))
			{
				case TwPixelType.BW: bits = 1; break;
				case TwPixelType.GRAY: bits = 8; break;
				case TwPixelType.RGB: bits = 24; break;
				default: throw new ArgumentException("Nepodporovaný režim skenování.");
			}
			// A4 is 210 x 297 mm.
			short xdpi = Cap(TwCap.XResolution, 300), ydpi = Cap(TwCap.YResolution, 300);
			int width = (int)Math.Round(210 / 25.4 * xdpi), height = (int)Math.Round(297 / 25.4 * ydpi);
			bool duplex = Cap(TwCap.FeederEnabled, 0) != 0 && Cap(TwCap.DuplexEnabled, 0) != 0;

			ArrayList pages = new ArrayList();
			for (int side = 0; side < (duplex ? 2 : 1); side++)
				pages.Add(BlankDib(width, height, bits, xdpi, ydpi));
			return pages;
		}

		/// <summary>Frees a DIB handed back by Acquire.</summary>
		public void Free(IntPtr dib)
		{
			Marshal.FreeHGlobal(dib);
		}

		// A BITMAPINFOHEADER, the palette (black to white for 1 and 8 bits) and bottom-up rows
		// padded to 4 bytes, every pixel white.
		private static IntPtr BlankDib(int width, int height, int bits, int xdpi, int ydpi)
		{
			int colors = bits == 24 ? 0 : 1 << bits;
			int stride = (width * bits + 31) / 32 * 4;
			int size = 40 + colors * 4 + stride * height;
			byte[] dib = new byte[size];
			BitConverter.GetBytes(40).CopyTo(dib, 0);
			BitConverter.GetBytes(width).CopyTo(dib, 4);
			BitConverter.GetBytes(height).CopyTo(dib, 8);
			BitConverter.GetBytes((short)1).CopyTo(dib, 12);
			BitConverter.GetBytes((short)bits).CopyTo(dib, 14);
			BitConverter.GetBytes(stride * height).CopyTo(dib, 20);
			BitConverter.GetBytes((int)Math.Round(xdpi / 0.0254)).CopyTo(dib, 24);
			BitConverter.GetBytes((int)Math.Round(ydpi / 0.0254)).CopyTo(dib, 28);
			BitConverter.GetBytes(colors).CopyTo(dib, 32);
			for (int i = 0; i < colors; i++)
			{
				byte grey = (byte)(i * 255 / (colors - 1));
				dib[40 + i * 4] = dib[41 + i * 4] = dib[42 + i * 4] = grey;
			}
			for (int i = 40 + colors * 4; i < size; i++)
				dib[i] = 0xFF;

			IntPtr handle = Marshal.AllocHGlobal(size);
			Marshal.Copy(dib, 0, handle, size);
			return handle;
		}
	}
}
