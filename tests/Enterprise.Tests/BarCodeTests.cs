/*
 * Renders bar codes with BarCode.Paint and reads the bar row of the image back as a string of
 * modules, one pixel a module. The tests compare that string with expected Code 39 and Code 128
 * patterns, check the image width, and check that characters outside a code's table are rejected
 * by the constructor.
 */
using System;
using System.Drawing;
using System.Text;
using Alrelix.Lib.Drawing;
using Xunit;

namespace Enterprise.Tests
{
    public class BarCodeTests
    {
        /// <summary>
        /// Code 39 patterns for '*', 'A' and 'B', wide elements two modules: '*' is bar, wide
        /// space, bar, space, wide bar, space, wide bar, space, bar.
        /// </summary>
        const string Star = "100101101101", A = "110101001011", B = "101101001011";

        // The bar row between the margins, one character a module: '1' bar, '0' space.
        static string Modules(Bitmap img)
        {
            var sb = new StringBuilder();
            // Skips a 6-pixel margin on each side and samples row 20; a red channel below 128
            // counts as a bar.
            for (int x = 6; x < img.Width - 6; x++)
                sb.Append(img.GetPixel(x, 20).R < 128 ? '1' : '0');
            return sb.ToString();
        }

        [Fact]
        public void Code39HasNarrowGapBetweenCharacters()
        {
            using (var img = new BarCode("AB", BarCode.Code.code39, 12).Paint())
            {
                Assert.Equal(Star + "0" + A + "0" + B + "0" + Star, Modules(img));
                // Four characters of 12 modules (two stars, A, B) make 48, plus 3 one-module gaps,
                // plus 12 for the two 6-pixel margins, giving 63.
                Assert.Equal(12 + 4 * 12 + 3, img.Width);
            }
        }

        [Fact]
        public void Code39StarsAreNotDoubled()
        {
            // Text already wrapped in '*' must give the same modules as plain text, so the stars
            // are not added a second time.
            using (var plain = new BarCode("AB", BarCode.Code.code39, 12).Paint())
            using (var starred = new BarCode("*AB*", BarCode.Code.code39, 12).Paint())
                Assert.Equal(Modules(plain), Modules(starred));
        }

        [Fact]
        public void Code128HasStartChecksumAndStopWithoutGaps()
        {
            // Start B, "A", "B", check character 134 (value 102, as the Checksum comment says), Stop.
            using (var img = new BarCode("AB", BarCode.Code.code128B, 12).Paint())
                Assert.Equal("11010010000" + "10100011000" + "10001011000" + "11110101110" + "1100011101011", Modules(img));
        }

        [Theory]
        [InlineData("ab", BarCode.Code.code39)]
        [InlineData("é", BarCode.Code.code128B)]
        public void CharacterOutsideTableThrows(string text, BarCode.Code code)
        {
            // The check happens in the constructor, before Paint: lower case is outside Code 39
            // and 'é' is outside Code 128B.
            Assert.Throws<ArgumentException>(() => new BarCode(text, code, 12));
        }
    }
}
