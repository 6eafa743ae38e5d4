/*
 * Exercises the LorbeLix signing code end to end. PdfSigner signs a freshly built one-page PDF
 * with a stamp, a picture and metadata, optionally time-stamped by a local Tsa process. XmlSigner
 * and pkcs7Utils sign XML and raw bytes. Each signature is verified, and then verified again after
 * one signed byte or element is changed. xUnit builds a new instance per test, so every test gets
 * its own temp folder and a freshly trusted root, and Dispose undoes both. XML and p7s checks run
 * inside WithRootCrl, which adds the root's CRL through certmgr and removes it afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using LorbeLix;
using Org.BouncyCastle.Cms;
using Xunit;

namespace Enterprise.Tests
{
    // Signs and verifies as FormSigner.DocumentSign and DocumentVerify do. The signer's root is in
    // the user's Trust store (Mono's CurrentUser Root) only while a test runs.
    [Collection("Programs")]
    public class LorbeLixTests : IDisposable
    {
        /// <summary>
        /// Unique per instance, so each test writes into an empty folder that Dispose deletes with
        /// everything in it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "lorbelix-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The signing certificate with its private key, from the PFX in the test data; root is the
        /// certificate trusted for its chain.
        /// </summary>
        readonly X509Certificate2 signer = new X509Certificate2(Programs.Data("lorbelix-signer.pfx"), "lorbelix");
        readonly X509Certificate2 root = new X509Certificate2(Programs.Data("lorbelix-root.cer"));

        public LorbeLixTests()
        {
            Directory.CreateDirectory(dir);
            Trust(store => store.Add(root));
        }

        public void Dispose()
        {
            Trust(store => store.Remove(root));
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Opens the CurrentUser Root store for writing, applies one change and closes the store
        /// even if the change throws; the constructor, Dispose and the untrusted-root test all go
        /// through it.
        /// </summary>
        static void Trust(Action<X509Store> change)
        {
            var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            try { change(store); } finally { store.Close(); }
        }

        // Mono's certmgr, as a user runs it: CRLs have no X509Store call.
        static void Certmgr(string args)
        {
            // Output is redirected and read to the end before waiting, so certmgr cannot stall on
            // a full pipe.
            using (var certmgr = Process.Start(new ProcessStartInfo("certmgr", args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                certmgr.StandardOutput.ReadToEnd();
                certmgr.WaitForExit();
            }
        }

        // VerifyXml and pkcs7Utils.Verify check the signer's chain, and Mono's X509Chain counts a
        // signer as revoked-unknown unless the root's CRL is in the user's store (certmgr names a
        // CRL by the SHA-256 of its signed part).
        static void WithRootCrl(Action verify)
        {
            string crl = Programs.Data("lorbelix-root.crl");
            Certmgr("-add -crl Trust \"" + crl + "\"");
            try { verify(); }
            finally
            {
                // Runs in finally, so a failing assertion inside verify still removes the CRL. The
                // to-be-signed part is parsed with BouncyCastle and hashed, and the hash is passed
                // as uppercase hex without dashes, e.g. bytes 0A 1B give "0A1B".
                byte[] tbs = new Org.BouncyCastle.X509.X509CrlParser().ReadCrl(File.ReadAllBytes(crl)).GetTbsCertList();
                Certmgr("-del -crl Trust " + BitConverter.ToString(SHA256.Create().ComputeHash(tbs)).Replace("-", ""));
            }
        }

        /// <summary>
        /// Scans start positions from the end backwards and returns the first full match found,
        /// which is the last occurrence, or -1. Example: part "ab" in "abxab" starts at i = 5 - 2 =
        /// 3, matches there and returns 3. A part longer than bytes skips the loop and gives -1,
        /// and an empty part returns bytes.Length.
        /// </summary>
        static int LastIndexOf(byte[] bytes, byte[] part)
        {
            for (int i = bytes.Length - part.Length; i >= 0; i--)
            {
                int j = 0;
                while (j < part.Length && bytes[i + j] == part[j]) j++;
                if (j == part.Length) return i;
            }
            return -1;
        }

        // A one-page PDF signed with a visible stamp, a picture and metadata, as DocumentSign sets
        // PdfSigner up; tsaUrl null leaves the time stamp out.
        string SignPdf(string tsaUrl)
        {
            string pdf = Path.Combine(dir, "smlouva.pdf"), signedPdf = Path.Combine(dir, "smlouva_sign.pdf");
            // The unsigned input is one A4 page with a single paragraph; doc.Close completes the
            // file before it is signed.
            var doc = new Document(PageSize.A4);
            using (var stream = File.Create(pdf))
            {
                PdfWriter.GetInstance(doc, stream);
                doc.Open();
                doc.Add(new Paragraph("Smlouva"));
                doc.Close();
            }
            // PdfSigner takes the stamp picture from this static path, and a blank 20×20 PNG is
            // enough for it to draw an image.
            PdfSigner.stampImage = Path.Combine(dir, "razitko.png");
            using (var picture = new System.Drawing.Bitmap(20, 20))
                picture.Save(PdfSigner.stampImage, System.Drawing.Imaging.ImageFormat.Png);

            // PdfSigner opens %WINDIR%\FONTS\ARIAL.TTF: with MONO_IOMAP the folder path, without it
            // one file name in dir. Liberation Sans is metric-compatible with Arial.
            var match = Process.Start(new ProcessStartInfo("fc-match", "-f %{file} \"Liberation Sans\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Read the whole output before waiting so the child cannot block. The text is then
            // used as-is as a file path, so the format prints only the path.
            string font = match.StandardOutput.ReadToEnd();
            match.WaitForExit();
            Directory.CreateDirectory(Path.Combine(dir, "win", "FONTS"));
            File.Copy(font, Path.Combine(dir, "win", "FONTS", "ARIAL.TTF"), true);
            File.Copy(font, Path.Combine(dir, "win\\FONTS\\ARIAL.TTF"), true);
            Environment.SetEnvironmentVariable("WINDIR", Path.Combine(dir, "win"));

            // PdfSigner is configured through static fields, so each call overwrites what an
            // earlier test left. The time stamp is switched on exactly when a TSA URL is given.
            PdfSigner.sgnAlgorithm = "SHA256";
            PdfSigner.tsaCheck = tsaUrl != null;
            PdfSigner.tsaServerUrl = tsaUrl;
            PdfSigner.tsaAlgorithm = "SHA256";
            PdfSigner.tsaPolicy = "";
            PdfSigner.tsaAuthType = HttpClient.AuthType.None;
            PdfSigner.pageNumber = 1;
            PdfSigner.stampTextUp = "Obec Test";
            PdfSigner.stampTextReason = "Schváleno";
            PdfSigner.stampTextLocation = "Praha";
            PdfSigner.stampTextDown = "";
            PdfSigner.stampPosition = 5;
            PdfSigner.pageLeftRightBorder = 10;
            PdfSigner.pageBottomTopBorder = 10;
            PdfSigner.stampWidth = 68;
            PdfSigner.stampHeight = 18;
            // These metadata values are read back from reader.Info in the first PDF test.
            PdfSigner.pdfMetaData = new PdfMetaData { Title = "Smlouva", Author = "Jan Novák", Subject = "Kupní smlouva", Keywords = "prodej" };
            // Signing must report success; the signed copy goes to its own file, and the unsigned
            // original stays beside it.
            Assert.True(PdfSigner.Signed(signer, pdf, signedPdf, true, true));
            return signedPdf;
        }

        /// <summary>
        /// Verifies the first signature field by name and returns iTextSharp's PdfPkcs7 for it,
        /// through which Reason, Location and the time-stamp token are read.
        /// </summary>
        static PdfPkcs7 Signature(PdfReader reader) => reader.AcroFields.VerifySignature(reader.AcroFields.GetSignatureNames()[0]);

        [Fact]
        public void PdfSignedWithStampPictureAndMetadataVerifies()
        {
            // A null URL means no time stamp and no network use.
            string signedPdf = SignPdf(null);
            Assert.True(PdfSigner.SignVerify(signedPdf));
            // The reader is closed in finally so its file handle does not outlive a failing
            // assertion.
            var reader = new PdfReader(signedPdf);
            try
            {
                Assert.Equal("Schváleno", Signature(reader).Reason);
                Assert.Equal("Praha", Signature(reader).Location);
                Assert.Equal("Smlouva", reader.Info["Title"]);
                Assert.Equal("Jan Novák", reader.Info["Author"]);
                Assert.Equal("prodej", reader.Info["Keywords"]);
            }
            finally { reader.Close(); }
            // Do paints an XObject, so its presence in the page content shows the stamp picture
            // was drawn.
            Assert.Contains(" Do", Pdf.Content(signedPdf));   // the picture under the page content
        }

        [Fact]
        public void PdfByteChangedInSignedRangeFailsVerify()
        {
            string signedPdf = SignPdf(null);
            byte[] bytes = File.ReadAllBytes(signedPdf);
            // Turns the first byte of the last "Smlouva" in the file into 'T'. The change lies in
            // bytes the signature digest covers, so SignVerify must return false.
            bytes[LastIndexOf(bytes, Encoding.ASCII.GetBytes("Smlouva"))] = (byte)'T';
            File.WriteAllBytes(signedPdf, bytes);
            Assert.False(PdfSigner.SignVerify(signedPdf));
        }

        [Fact]
        public void PdfTimeStampFromStandInCoversSignatureValue()
        {
            // Binding to port 0 lets the OS pick a free port; it is read back and released so
            // Tsa.exe can listen on it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string tsaExe = Path.Combine(Programs.Root, "stubs", "Tsa", "bin", "Debug", "net48", "Tsa.exe");
            using (var tsa = Process.Start(new ProcessStartInfo("mono", "\"" + tsaExe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    // Blocking on this first line keeps signing from starting before the server
                    // accepts connections; the line's text is ignored.
                    tsa.StandardOutput.ReadLine();   // written once it listens
                    // The URL makes SignPdf turn tsaCheck on, so PdfSigner requests a token from
                    // the local server while signing.
                    string signedPdf = SignPdf("http://127.0.0.1:" + port + "/");
                    Assert.True(PdfSigner.SignVerify(signedPdf));
                    var reader = new PdfReader(signedPdf);
                    try
                    {
                        // The token's imprint is the SHA-256 of the signer's signature value (the
                        // port's VerifyTimestampImprint assumes SHA-1, so it is not asked).
                        string name = reader.AcroFields.GetSignatureNames()[0];
                        // Contents holds the encoded CMS SignedData; GetOriginalBytes returns its
                        // raw bytes for BouncyCastle to parse.
                        byte[] contents = reader.AcroFields.GetSignatureDictionary(name).GetAsString(PdfName.Contents).GetOriginalBytes();
                        byte[] signatureValue = new CmsSignedData(contents).GetSignerInfos().GetSigners().First().GetSignature();
                        // The SHA-256 of the first signer's signature value must equal the token's
                        // imprint, which shows the token stamps this signature.
                        Assert.Equal(SHA256.Create().ComputeHash(signatureValue), Signature(reader).TimeStampToken.TimeStampInfo.GetMessageImprintDigest());
                    }
                    finally { reader.Close(); }
                }
                finally { tsa.Kill(); }
            }
        }

        [Fact]
        public void XmlSignedWithSha256VerifiesAndChangedElementFails()
        {
            string xml = Path.Combine(dir, "doklad.xml"), signedXml = Path.Combine(dir, "doklad_sign.xml");
            // The amount element is the part changed later to break the signature.
            File.WriteAllText(xml, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<doklad><castka>100</castka></doklad>");
            var xmlSigner = new XmlSigner();
            xmlSigner.SignAlgorithm = "SHA256";
            Assert.True(xmlSigner.SignXml(xml, signedXml, signer));
            // The output must name the SHA-256 digest method, whose URI ends in xmlenc#sha256.
            Assert.Contains("xmlenc#sha256", File.ReadAllText(signedXml));

            WithRootCrl(() =>
            {
                Assert.True(new XmlSigner().VerifyXml(signedXml));
                // Only the signed amount changes, from 100 to 900. The chain is still trusted and
                // its CRL present, so the failing verify comes from the digest alone.
                File.WriteAllText(signedXml, File.ReadAllText(signedXml).Replace("<castka>100<", "<castka>900<"));
                Assert.False(new XmlSigner().VerifyXml(signedXml));
            });
        }

        [Fact]
        public void P7sVerifiesExtractsOriginalAndChangedByteFails()
        {
            // UTF-8 with non-ASCII letters, so the extract round trip compares raw bytes.
            byte[] data = Encoding.UTF8.GetBytes("Podepsaný obsah");
            string p7s = Path.Combine(dir, "obsah.txt.p7s"), extracted = Path.Combine(dir, "obsah.txt");
            // The signed content is embedded in the p7s; both Extract and the byte search below
            // rely on that.
            File.WriteAllBytes(p7s, pkcs7Utils.SignedData2(data, signer, "SHA256", false));
            WithRootCrl(() =>
            {
                Assert.True(pkcs7Utils.Verify(p7s));
                pkcs7Utils.Extract(p7s, extracted);
                Assert.Equal(data, File.ReadAllBytes(extracted));
                byte[] bytes = File.ReadAllBytes(p7s);
                // Flips the lowest bit of the first byte of the content's last copy, e.g. 'P' 0x50
                // becomes 'Q' 0x51. The content then no longer matches its signed digest.
                bytes[LastIndexOf(bytes, data)] ^= 1;
                File.WriteAllBytes(p7s, bytes);
                Assert.False(pkcs7Utils.Verify(p7s));
            });
        }

        [Fact]
        public void P7sOfSignerWithUntrustedRootFailsVerify()
        {
            string p7s = Path.Combine(dir, "obsah.txt.p7s");
            File.WriteAllBytes(p7s, pkcs7Utils.SignedData2(Encoding.UTF8.GetBytes("Podepsaný obsah"), signer, "SHA256", false));
            // The root leaves the store mid-test while its CRL is still added, so a failing verify
            // comes from the untrusted root alone.
            Trust(store => store.Remove(root));
            WithRootCrl(() => Assert.False(pkcs7Utils.Verify(p7s)));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("1")]
        public void LicenceMissingOrWithWrongKeyFails(string klic)
        {
            // With klic null the file is never written, so Verify meets a missing file.
            string licFile = Path.Combine(dir, "LorbeLixReg.xml");
            if (klic != null)
                File.WriteAllText(licFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<licence><organizace name=\"Obec Test\"/>" +
                    "<produkty name=\"SpecAplikace\"><produkt name=\"SG\" rezim=\"P\" datum=\"\" pasmo=\"1\" typ=\"S\" klic=\"" + klic + "\"/></produkty></licence>");
            // Licence takes the product name and the section to look in from static fields, which
            // must be set before Verify.
            Licence.appName = "SG";
            Licence.appSection = "SpecAplikace";
            Assert.False(Licence.Verify(licFile));
            if (klic != null) Assert.Equal(1, DataLic.klic);   // read, and refused for its key
        }
    }
}
