/*
 * Renders a string as a Code 39 or Code 128 (set B) barcode bitmap with System.Drawing. The
 * constructor scales bar height and font from a size and loads the chosen symbology's pattern
 * table into a shared dictionary. It checks every input character against that table, then stores
 * both the readable text and the encoded string with start and stop characters added, plus a
 * checksum for Code 128. Paint() sizes the bitmap from the pattern widths, draws each character's
 * pattern with the per-pattern Paint overload, and optionally writes the text centred below. A
 * pattern is a string of '1' and '0' modules, where each run of equal digits becomes one bar or
 * space.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace Alrelix.Lib.Drawing
{
	public class BarCode
	{
		/// <summary>
		/// Picks which table the constructor loads and how it wraps the input with start, stop and
		/// check characters.
		/// </summary>
		public enum Code
		{
			code39,
			code128B
		}

		private int barCodeHeight = 36;
		private int leftMargin = 6;
		private int rightMargin = 6;
		/// <summary>
		/// Stays 0, so no space is reserved under the text.
		/// </summary>
		private int bottomMargin;
		private int topMargin = 6;
		private int narrowWidth = 1;
		/// <summary>
		/// Stays 0 for Code 128 because only InitCode39 sets it.
		/// </summary>
		private int interCharacterGap;
		private bool drawText = true;
		private int codeToTextGapHeight = 1;

		private Font font = new Font(FontFamily.GenericSansSerif, 10);
		private Brush brush = Brushes.Black;

		/// <summary>
		/// Maps each encodable character to its module pattern and is filled by exactly one Init
		/// method. It serves both validation and drawing, so both depend on the same table.
		/// </summary>
		private Dictionary<char, string> codes = new Dictionary<char, string>();

		private string code;
		private string text;

		public BarCode(string barCode, Code code, float size)
		{
			// The size scales bar height by 3 and font size by 3/4. For example, size 12 gives
			// 36-pixel bars and 9-point text.
			size *= 3;
			barCodeHeight = Convert.ToInt32(size);
			font = new Font("Arial", size / 4);
			switch (code)
			{
				case Code.code39:
					InitCode39(); 
					break;
				case Code.code128B: 
					InitCode128(); 
					break;
			}
			// Validation runs before start, stop or check characters are added. Those characters
			// are always in the table, so the lookups in Paint() cannot fail afterwards.
			foreach (char c in barCode)
			{
				if (!codes.ContainsKey(c))
				{
					throw new ArgumentException("Znak '" + c + "' nelze převést na čárový kód typu '" + code + "'.");
				}
			}
			switch (code)
			{
				case Code.code39:
					text = barCode;
					// The text is captured before the asterisks are added. An asterisk the caller
					// already supplied is kept as is and is not doubled.
					if (!barCode.StartsWith("*"))
						barCode = "*" + barCode;
					if (!barCode.EndsWith("*"))
						barCode = barCode + "*";
					break;
				case Code.code128B:
					text = barCode;
					barCode = ((char)136) + barCode;    //{Start B}
					// The checksum is computed over the start character plus the data. The result
					// always falls between 32 and 134, and every value in that range is a key in
					// the Code 128 table.
					barCode = barCode + ((char)Checksum(barCode));
					barCode = barCode + ((char)138);   //{Stop};
					break;
			}
			this.code = barCode;
		}

		/// <summary>
		/// Weights the start character by 1 and the data character at index i by i, using values
		/// offset by 32. For example, start 136 plus "A" gives 104 + 33 = 137, then 137 % 103 = 34,
		/// and 34 + 32 = 66, which is 'B'.
		/// </summary>
		private int Checksum(string barCode)
		{
			int sum = barCode[0] - 32;
			for (int i = 1; i < barCode.Length; i++)
			{
				sum += (i * (barCode[i] - 32));
			}
			sum %= 103;
			return sum + 32;
		}

		private void InitCode39()
		{
			// The gap is set here and is read by Paint() for both width and placement.
			codes.Clear();
			// Code 39 characters are separated by one narrow space.
			interCharacterGap = narrowWidth;
			codes.Add('0', "101001101101");
			codes.Add('1', "110100101011");
			codes.Add('2', "101100101011");
			codes.Add('3', "110110010101");
			codes.Add('4', "101001101011");
			codes.Add('5', "110100110101");
			codes.Add('6', "101100110101");
			codes.Add('7', "101001011011");
			codes.Add('8', "110100101101");
			codes.Add('9', "101100101101");
			codes.Add('A', "110101001011");
			codes.Add('B', "101101001011");
			codes.Add('C', "110110100101");
			codes.Add('D', "101011001011");
			codes.Add('E', "110101100101");
			codes.Add('F', "101101100101");
			codes.Add('G', "101010011011");
			codes.Add('H', "110101001101");
			codes.Add('I', "101101001101");
			codes.Add('J', "101011001101");
			codes.Add('K', "110101010011");
			codes.Add('L', "101101010011");
			codes.Add('M', "110110101001");
			codes.Add('N', "101011010011");
			codes.Add('O', "110101101001");
			codes.Add('P', "101101101001");
			codes.Add('Q', "101010110011");
			codes.Add('R', "110101011001");
			codes.Add('S', "101101011001");
			codes.Add('T', "101011011001");
			codes.Add('U', "110010101011");
			codes.Add('V', "100110101011");
			codes.Add('W', "110011010101");
			codes.Add('X', "100101101011");
			codes.Add('Y', "110010110101");
			codes.Add('Z', "100110110101");
			codes.Add('-', "100101011011");
			codes.Add('.', "110010101101");
			codes.Add(' ', "100110101101");
			codes.Add('$', "100100100101");
			codes.Add('/', "100100101001");
			codes.Add('+', "100101001001");
			codes.Add('%', "101001001001");
			codes.Add('*', "100101101101");
		}

		private void InitCode128()
		{
			codes.Clear();
			codes.Add(' ', "11011001100");
			codes.Add('!', "11001101100");
			codes.Add('"', "11001100110");
			codes.Add('#', "10010011000");
			codes.Add('$', "10010001100");
			codes.Add('%', "10001001100");
			codes.Add('&', "10011001000");
			codes.Add('\'', "10011000100");
			codes.Add('(', "10001100100");
			codes.Add(')', "11001001000");
			codes.Add('*', "11001000100");
			codes.Add('+', "11000100100");
			codes.Add(',', "10110011100");
			codes.Add('-', "10011011100");
			codes.Add('.', "10011001110");
			codes.Add('/', "10111001100");
			codes.Add('0', "10011101100");
			codes.Add('1', "10011100110");
			codes.Add('2', "11001110010");
			codes.Add('3', "11001011100");
			codes.Add('4', "11001001110");
			codes.Add('5', "11011100100");
			codes.Add('6', "11001110100");
			codes.Add('7', "11101101110");
			codes.Add('8', "11101001100");
			codes.Add('9', "11100101100");
			codes.Add(':', "11100100110");
			codes.Add(';', "11101100100");
			codes.Add('<', "11100110100");
			codes.Add('=', "11100110010");
			codes.Add('>', "11011011000");
			codes.Add('?', "11011000110");
			codes.Add('@', "11000110110");
			codes.Add('A', "10100011000");
			codes.Add('B', "10001011000");
			codes.Add('C', "10001000110");
			codes.Add('D', "10110001000");
			codes.Add('E', "10001101000");
			codes.Add('F', "10001100010");
			codes.Add('G', "11010001000");
			codes.Add('H', "11000101000");
			codes.Add('I', "11000100010");
			codes.Add('J', "10110111000");
			codes.Add('K', "10110001110");
			codes.Add('L', "10001101110");
			codes.Add('M', "10111011000");
			codes.Add('N', "10111000110");
			codes.Add('O', "10001110110");
			codes.Add('P', "11101110110");
			codes.Add('Q', "11010001110");
			codes.Add('R', "11000101110");
			codes.Add('S', "11011101000");
			codes.Add('T', "11011100010");
			codes.Add('U', "11011101110");
			codes.Add('V', "11101011000");
			codes.Add('W', "11101000110");
			codes.Add('X', "11100010110");
			codes.Add('Y', "11101101000");
			codes.Add('Z', "11101100010");
			codes.Add('[', "11100011010");
			codes.Add('\\', "11101111010");
			codes.Add(']', "11001000010");
			codes.Add('^', "11110001010");
			codes.Add('_', "10100110000");
			codes.Add('`', "10100001100");
			codes.Add('a', "10010110000");
			codes.Add('b', "10010000110");
			codes.Add('c', "10000101100");
			codes.Add('d', "10000100110");
			codes.Add('e', "10110010000");
			codes.Add('f', "10110000100");
			codes.Add('g', "10011010000");
			codes.Add('h', "10011000010");
			codes.Add('i', "10000110100");
			codes.Add('j', "10000110010");
			codes.Add('k', "11000010010");
			codes.Add('l', "11001010000");
			codes.Add('m', "11110111010");
			codes.Add('n', "11000010100");
			codes.Add('o', "10001111010");
			codes.Add('p', "10100111100");
			codes.Add('q', "10010111100");
			codes.Add('r', "10010011110");
			codes.Add('s', "10111100100");
			codes.Add('t', "10011110100");
			codes.Add('u', "10011110010");
			codes.Add('v', "11110100100");
			codes.Add('w', "11110010100");
			codes.Add('x', "11110010010");
			codes.Add('y', "11011011110");
			codes.Add('z', "11011110110");
			codes.Add('{', "11110110110");
			codes.Add('|', "10101111000");
			codes.Add('}', "10100011110");
			codes.Add('~', "10001011110");
			codes.Add((char)0x7f, "10111101000");
			codes.Add((char)0x80, "10111100010");
			codes.Add((char)0x81, "11110101000");
			codes.Add((char)0x82, "11110100010");
			codes.Add((char)0x83, "10111011110");
			codes.Add((char)0x84, "10111101110");
			codes.Add((char)0x85, "11101011110");
			codes.Add((char)0x86, "11110101110");
			codes.Add((char)0x87, "11010000100");
			codes.Add((char)0x88, "11010010000");
			codes.Add((char)0x89, "11010011100");
			codes.Add((char)0x8A, "1100011101011");
		}

		/// <summary>
		/// Draws one pattern starting at x = left. Only runs of '1' are filled. It returns the
		/// pixel width so the caller can advance x. For example, "1101" draws a 2-module bar, skips
		/// 1 module, then draws a 1-module bar, and returns 4 × narrowWidth.
		/// </summary>
		public int Paint(String str, Graphics g, int left)
		{
			int len, x = left;
			int width = 0;
			for (int i = 0; i < str.Length; i += len)
			{
				len = Pocet(str, i);
				int w = narrowWidth * len;
				// Parsing assumes every pattern character is a digit. Only a 1 paints, so any
				// other digit is treated as a space.
				if (int.Parse(str[i].ToString()) == 1)
				{
					Rectangle r = new Rectangle(x, topMargin, w, barCodeHeight);
					g.FillRectangle(brush, r);
				}
				x += w;
				width += w;
			}
			return width;
		}

		/// <summary>
		/// Returns how many identical characters follow from index i onward, including i itself,
		/// with a minimum of 1. For example, "110100" at index 0 gives 2.
		/// </summary>
		private int Pocet(string str, int i)
		{
			int len = 1;
			char c = str[i];
			i++;
			for (; i < str.Length; i++)
			{
				if (str[i] != c) break;
				++len;
			}
			return len;
		}

		public Bitmap Paint()
		{
			// A throwaway 1×1 bitmap supplies a Graphics object, so the text can be measured
			// before the real image size is known.
			Bitmap img = new Bitmap(1, 1);
			Graphics gg = Graphics.FromImage(img);
			SizeF sizeText = gg.MeasureString(text, font);
			gg.Dispose();
			img.Dispose();

			// Adds each pattern width plus one gap, then removes the trailing gap. For example,
			// Code 39 "A" becomes "*A*", which is 3 × (12 + 1) − 1 + 12 = 50 pixels wide.
			int width = leftMargin + rightMargin;
			foreach (char c in code)
			{
				width += GetWidth(codes[c]) + interCharacterGap;
			}
			width -= interCharacterGap;

			int height = topMargin + bottomMargin + barCodeHeight;
			if (drawText)
			{
				// The text height is truncated to an int, so any fractional part of a pixel is
				// dropped.
				height += codeToTextGapHeight + (int)sizeText.Height;
			}

			img = new Bitmap(width, height, PixelFormat.Format32bppArgb);

			Graphics g = Graphics.FromImage(img);
			g.Clear(Color.White);
			int x = leftMargin;
			foreach (char c in code)
			{
				// Drawing follows the same order and gaps as the width loop above, so the last bar
				// ends exactly at width − rightMargin.
				x += Paint(codes[c], g, x) + interCharacterGap;
			}

			if (drawText)
			{
				// Centres the text within the bar area. If the text is wider than that area, the
				// offset goes negative and is clamped to 0, so wide text is clipped on the right.
				int textX = leftMargin + (width - leftMargin - rightMargin - (int)sizeText.Width) / 2;
				if (textX < 0) textX = 0;

				int textY = topMargin + barCodeHeight + codeToTextGapHeight;
				g.DrawString(text, font, brush, textX, textY);
			}
			g.Dispose();
			return img;
		}

		/// <summary>
		/// Sums the run lengths, which comes to the pattern length times narrowWidth. Paint() uses
		/// this to size the bitmap before drawing.
		/// </summary>
		public int GetWidth(string str)
		{
			int len;
			int width = 0;
			for (int i = 0; i < str.Length; i += len)
			{
				len = Pocet(str, i);
				width += narrowWidth * len;
			}
			return width;
		}
	}
}
