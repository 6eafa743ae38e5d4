/*
 * Turns a packed DIB in unmanaged memory into a .bmp file by putting a 14-byte file header in
 * front of a copy of its header, palette and pixels.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace EvsaNix
{
	public class GdiPlus
	{
		/// <summary>
		/// Writes a packed DIB (BITMAPINFOHEADER, palette, pixels) as a .bmp file.
		/// </summary>
		public static void Save(string file, IntPtr dib)
		{
			int header = Marshal.ReadInt32(dib, 0);
			int height = Math.Abs(Marshal.ReadInt32(dib, 8));
			int bits = Marshal.ReadInt16(dib, 14);
			// Rows are padded to 4 bytes: 100 pixels at 24 bits give (2400 + 31) / 32 * 4 = 300.
			int stride = (Marshal.ReadInt32(dib, 4) * bits + 31) / 32 * 4;
			int colors = Marshal.ReadInt32(dib, 32);
			if (colors == 0 && bits <= 8)
				colors = 1 << bits;
			int offset = header + colors * 4;
			int size = offset + stride * height;

			byte[] bytes = new byte[14 + size];
			bytes[0] = (byte)'B';
			bytes[1] = (byte)'M';
			BitConverter.GetBytes(bytes.Length).CopyTo(bytes, 2);
			BitConverter.GetBytes(14 + offset).CopyTo(bytes, 10);
			Marshal.Copy(dib, bytes, 14, size);
			File.WriteAllBytes(file, bytes);
		}
	}
}
