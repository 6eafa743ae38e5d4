/*
 * Runs EvsaNix's MainForm on its own STA thread, fills in its combo boxes and file name and clicks
 * Skenovat, then opens the resulting PDF with iTextSharp to check page count, page size, image
 * size, bit depth, colour space and duplex preference. Message boxes are answered from a WinForms
 * timer that ticks on the form's thread while a modal box runs its own message loop. Their texts
 * are collected and compared with the expected prompts. Each test gets a fresh temporary directory
 * that is deleted when the test ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using Xunit;

namespace Enterprise.Tests
{
    // Drives EvsaNix's MainForm as a user does: picks the settings in its combo boxes, types the
    // file name and clicks Skenovat; the scanner is the TwainLib stand-in.
    [Collection("Programs")]
    public class EvsaNixTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes into its own directory.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "EvsaNixTests-" + Guid.NewGuid().ToString("N"));

        public EvsaNixTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        // Opens MainForm on its own thread and runs the steps once it shows. Each message box
        // that comes up is answered from a timer with the next answer (the last one repeats);
        // returns the boxes' texts.
        static List<string> Drive(Action<Func<string, Control>> steps, params DialogResult[] answers)
        {
            var messages = new List<string>();
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    var form = new EvsaNix.MainForm();
                    // A WinForms timer ticks on this thread, so it can close boxes shown from
                    // inside the click handler.
                    var timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (s, e) =>
                    {
                        // Every open form except MainForm is treated as a message box; ToList
                        // takes a snapshot because closing a box changes OpenForms.
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                        {
                            // The text is read by reflection from the non-public field
                            // msgbox_text, so a box type without that field throws here.
                            messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                            // After the Add, the first box takes answers[0]; with Yes, No a third
                            // box takes Min(3, 2) − 1 = 1, so No repeats.
                            box.DialogResult = answers[Math.Min(messages.Count, answers.Length) - 1];
                        }
                    };
                    form.Shown += (s, e) =>
                    {
                        timer.Start();
                        // The steps run inside Shown on the UI thread, so each PerformClick
                        // returns only after the scan and its boxes are done; Find searches child
                        // controls, and [0] throws when the name is missing.
                        try { steps(name => form.Controls.Find(name, true)[0]); }
                        catch (Exception ex) { error = ex; }
                        timer.Stop();
                        // Closing the main form ends Application.Run and lets the thread finish.
                        form.Close();
                    };
                    Application.Run(form);
                }
                catch (Exception ex) { error = ex; }
            });
            // WinForms controls need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Waits up to two minutes; an exception caught on the form's thread is thrown again
            // here on the test thread as the inner exception.
            Assert.True(thread.Join(120000), "MainForm did not close");
            if (error != null)
                throw new Exception("MainForm failed", error);
            return messages;
        }

        // Indices into the combo boxes: scanFrom 0 glass, 2 feeder two-sided; pixel 0 BW, 1 grey,
        // 2 colour; resolution 0 150 dpi, 1 300 dpi; docType 0 PDF, 2 PDF (přidat stránku).
        static void Scan(Func<string, Control> c, string file, int docType, int scanFrom = 0, int pixel = 0, int resolution = 0)
        {
            ((ComboBox)c("comboBoxScanFrom")).SelectedIndex = scanFrom;
            ((ComboBox)c("comboBoxPixelType")).SelectedIndex = pixel;
            ((ComboBox)c("comboBoxResolution")).SelectedIndex = resolution;
            ((ComboBox)c("comboBoxDocType")).SelectedIndex = docType;
            // The combo boxes are set before the click so that the scan uses these settings.
            c("txtFile").Text = file;
            ((Button)c("buttonScan")).PerformClick();
        }

        [Fact]
        public void PdfThenAddPageAppendsUntilNo()
        {
            string file = Path.Combine(dir, "scan.pdf");
            int first = 0;
            var messages = Drive(c =>
            {
                // The plain PDF scan shows no box, so both recorded messages come from the
                // add-page scan.
                Scan(c, file, 0);
                first = Pdf.Pages(file);
                // Yes scans once more, No stops.
                Scan(c, file, 2);
            }, DialogResult.Yes, DialogResult.No);

            Assert.Equal(1, first);
            // One page from the first scan, plus one for the first add-page scan, plus one more
            // after Yes gives 3.
            Assert.Equal(3, Pdf.Pages(file));
            Assert.Equal(new[] { "Skenovat další stránku?", "Skenovat další stránku?" }, messages);
        }

        [Fact]
        public void FeederTwoSidedGivesTwoPagesAndDuplexPreference()
        {
            string file = Path.Combine(dir, "duplex.pdf");
            // No box appears, so the OK answer is never used.
            Assert.Empty(Drive(c => Scan(c, file, 0, scanFrom: 2), DialogResult.OK));

            var reader = new PdfReader(file);
            try
            {
                Assert.Equal(2, reader.NumberOfPages);
                Assert.Equal(PdfName.Duplexfliplongedge, reader.Catalog.GetAsDict(PdfName.Viewerpreferences).GetAsName(PdfName.Duplex));
            }
            finally { reader.Close(); }
        }

        [Theory]
        [InlineData(0, 0, 1240, 1754, 1, "/Indexed")]
        [InlineData(1, 1, 2480, 3508, 8, "/Indexed")]
        [InlineData(0, 2, 1240, 1754, 8, "/DeviceRGB")]
        public void PageIsA4WithImageOfResolutionAndPixelType(int resolution, int pixel, int width, int height, int bits, string colorSpace)
        {
            string file = Path.Combine(dir, "page.pdf");
            Assert.Empty(Drive(c => Scan(c, file, 0, pixel: pixel, resolution: resolution), DialogResult.OK));

            var reader = new PdfReader(file);
            try
            {
                var size = reader.GetPageSize(1);
                // 595 × 842 points is A4 at 72 points per inch; precision 0 compares the values
                // rounded to whole points.
                Assert.Equal(595, size.Width, 0);
                Assert.Equal(842, size.Height, 0);
                var xobjects = reader.GetPageN(1).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject);
                // Single requires exactly one image XObject on the page.
                var image = (PdfDictionary)PdfReader.GetPdfObject(xobjects.Get(xobjects.Keys.Cast<PdfName>().Single()));
                Assert.Equal(width, image.GetAsNumber(PdfName.Width).IntValue);
                Assert.Equal(height, image.GetAsNumber(PdfName.Height).IntValue);
                Assert.Equal(bits, image.GetAsNumber(PdfName.Bitspercomponent).IntValue);
                var cs = PdfReader.GetPdfObject(image.Get(PdfName.Colorspace));
                // An indexed colour space is an array whose first element is the name, so only
                // that element is compared.
                Assert.Equal(colorSpace, (cs.IsArray() ? ((PdfArray)cs)[0] : cs).ToString());
            }
            finally { reader.Close(); }
        }

        [Fact]
        public void EmptyFileNameIsReportedAndNothingScanned()
        {
            var messages = Drive(c => Scan(c, "", 0), DialogResult.OK);
            Assert.Equal(new[] { "Není zadán výstupní soubor." }, messages);
            // Nothing may be written to the directory when the file name is empty.
            Assert.Empty(Directory.GetFiles(dir));
        }
    }
}
