/*
 * Signs a PDF with a certificate from the Windows store and checks the signatures in signed PDFs,
 * using iTextSharp for the PDF structure and BouncyCastle for CMS and certificate handling.
 * Callers first fill the public static fields, which serve as shared configuration for stamp text,
 * placement, the timestamp service and algorithms, and then call Signed. Signed builds the
 * optional visible stamp through GetRectangle and GetLayer2Text and reserves room for the
 * signature. It then signs the covered byte ranges, optionally adds a timestamp through
 * TimeStamping, and writes the padded result into the reserved space. SignVerify works separately,
 * reading a signed file and checking each signature against the user's certificate stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace LorbeLix
{
    class PdfSigner
    {
        /// <summary>
        /// Attribute type under which TimeStamping stores the token returned by the timestamp
        /// service as an unsigned attribute of each signer.
        /// </summary>
        private const string ID_TIME_STAMP_TOKEN = "1.2.840.113549.1.9.16.2.14";

        #region Public var
        /// <summary>
        /// Free text of the visible stamp. Signed turns an empty reason or location into null, so
        /// each is then left out of both the stamp text and the signature dictionary.
        /// </summary>
        public static string stampTextUp;
        public static string stampTextReason;
        public static string stampTextLocation;
        public static string stampTextDown;

        /// <summary>
        /// Timestamp service settings, used only when tsaCheck is true; TimeStamping passes them
        /// unchanged to X509Utils.GetTimestampToken.
        /// </summary>
        public static bool tsaCheck;
        public static string tsaServerUrl;
        public static string tsaUserName;
        public static string tsaPassword;
        public static string tsaPolicy;
        public static string tsaCertFile;
        public static string tsaCertPassword;

        /// <summary>
        /// Placement of the stamp: stampPosition selects a StampPosition case in GetRectangle, and
        /// sizes and borders are in millimetres, converted to points there. pageNumber is 1-based;
        /// Signed overwrites it with the last page when it is 0 or too large, and being static the
        /// corrected value stays for later calls.
        /// </summary>
        public static int stampPosition;
        public static int stampWidth;
        public static int stampHeight;
        public static int pageLeftRightBorder;
        public static int pageBottomTopBorder;
        public static int pageNumber;
        public static string stampImage;

        /// <summary>
        /// When set, its information dictionary and XMP stream are written as the metadata of the
        /// signed output.
        /// </summary>
        public static PdfMetaData pdfMetaData;

        // 2.3.1.1
        public static string sgnAlgorithm;
        /// <summary>
        /// Digest name given to DigestUtilities to hash each signature before a timestamp is
        /// requested, and forwarded to the service with that hash.
        /// </summary>
        public static string tsaAlgorithm;
        public static HttpClient.AuthType tsaAuthType;

        #endregion


        public PdfSigner()
        {
        }

        /// <summary>
        /// Signs fileName with the certificate card and writes fileNameSigned. Returns false when
        /// card is null or when a step inside the try block throws (after showing the message), and
        /// true otherwise; errors while opening the files happen before that block and reach the
        /// caller.
        /// </summary>
        public static bool Signed(X509Certificate2 card,
            string fileName,
            string fileNameSigned,
            bool isVisibleSignature,
            bool isVisibleImage)
        {

            if (card == null)
                return false;

            if (stampTextReason.Length == 0)
                stampTextReason = null;

            if (stampTextLocation.Length == 0)
                stampTextLocation = null;

            // Podpisující certifikát
            X509CertificateParser xcp = new X509CertificateParser();
            // The chain holds only the signer certificate converted to BouncyCastle form; no
            // issuer certificates are added.
            Org.BouncyCastle.X509.X509Certificate[] chain = new Org.BouncyCastle.X509.X509Certificate[] {
                xcp.ReadCertificate(card.RawData)
            };


            // Načtení PDF souboru
            PdfReader reader = new PdfReader(fileName);
            // Připravení výstupního souboru
            FileStream signedPDFStream = new FileStream(fileNameSigned, FileMode.Create);
            // Vytvoření PDF stampovače pro PDF soubor s uživatelským rozhraním
            PdfStamper stamper = PdfStamper.CreateSignature(reader, signedPDFStream, '\0', null, true);

            // Do podpisového PDF souboru vloží úplná metadata
            if (pdfMetaData != null)
            {
                stamper.MoreInfo = pdfMetaData.GetMetaData();
                stamper.XmpMetadata = pdfMetaData.GetStreamedMetaData();
            }

            // Přidání podpisového vzhledu
            PdfSignatureAppearance signApp = stamper.SignatureAppearance;
            // Nastavení data podpisu
            DateTime signingTime = DateTime.Now;

            if (isVisibleSignature || isVisibleImage)
            {

                // Only needed for a visible stamp: an out-of-range page falls back to the last
                // page, so 0 or 12 in a 10-page file becomes 10.
                if ((pageNumber == 0) || (pageNumber > reader.NumberOfPages))
                {
                    pageNumber = reader.NumberOfPages;
                }

                // Obdélník, ve kterém se bude zobrazovat podpis
                signApp.SetVisibleSignature(GetRectangle(reader), pageNumber, null);

                // Nastavení podpisového textu s osnovou popisu podpisu
                signApp.Layer2Text = "";

                if (isVisibleSignature)
                {
                    // Layer 2 holds the descriptive text of the signature field; it stays empty
                    // when only the image is requested.
                    signApp.Layer2Text = GetLayer2Text(chain[0], signingTime);

                    // Nastavení fony podpisového textu sjeho osnovou popisu
                    String FONT = Environment.GetEnvironmentVariable("WINDIR") + "\\FONTS\\ARIAL.TTF";
                    // Arial is loaded from the Windows fonts folder with the CP1250 encoding so
                    // Czech characters in the stamp text render, and true embeds the font in the
                    // output.
                    BaseFont bf = BaseFont.CreateFont(FONT, BaseFont.CP1250, true);
                    signApp.Layer2Font = new iTextSharp.text.Font(bf);
                }

                // Je-li nastaven obrázek pro razítko
                if (isVisibleImage && File.Exists(stampImage))
                {
                    // Nastavíme obrázek dle obdélníku, ve kterém se bude zobrazovat podpis
                    iTextSharp.text.Rectangle stampRect = GetRectangle(reader);

                    // Obdélínkový přenos velikosti obrázku
                    iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(stampImage);
                    // The image is placed as a square whose side equals the stamp height, at the
                    // right end of the rectangle. For a rectangle from x 100 to 200 and y 20 to 60
                    // it starts at (160, 20) and is scaled to fit 40 by 40 points.
                    image.SetAbsolutePosition(stampRect.Right - (stampRect.Top - stampRect.Bottom), stampRect.Bottom);
                    image.ScaleToFit(stampRect.Top - stampRect.Bottom, stampRect.Top - stampRect.Bottom);

                    // Umístění razítka za podpis
                    PdfContentByte cb = stamper.GetUnderContent(pageNumber);
                    // The under content is drawn beneath the page content, and the signature field
                    // appearance is drawn on top of it.
                    cb.AddImage(image);
                }
            }

            // Nastavení data podpisu
            signApp.SignDate = signingTime;

            // Nastavení informaci o podpisovacím adresáři
            signApp.SetCrypto(null, chain, null, null);

            // Nastavení komentáře v důvodu podpisu
            signApp.Reason = stampTextReason;

            // Nastavení komentáře k místu, kde byl dokument podepsán
            signApp.Location = stampTextLocation;

            // Podpisovací 6 vrstvy Acro
            signApp.Acro6Layers = true;

            // Podpisová metoda se standardním popisem a razítkem
            signApp.Render = PdfSignatureAppearance.SignatureRender.Description;


            // Vytvoření podpisového adresáře, který bude uložen do dígestu hash 
            PdfSignature signPdf = new PdfSignature(PdfName.AdobePpkms, PdfName.AdbePkcs7Detached);

            // Do adresáře je vloženo datum podpisu
            signPdf.Date = new PdfDate(signApp.SignDate);

            // Do adresáře je vloženo jméno podpisovatele
            signPdf.Name = PdfPkcs7.GetSubjectFields(chain[0]).GetField("CN");

            // V podpisovém adresáři lze uložit komentář proč byl soubor podepsán
            if (signApp.Reason != null)
                signPdf.Reason = signApp.Reason;

            // a rovněž lze uložit místo kde byl dokument podepsán
            if (signApp.Location != null)
                signPdf.Location = signApp.Location;

            // a jsou vloženy do podpisového vzhledu
            signApp.CryptoDictionary = signPdf;


            // Maximální velikost podpisu bude uložena do hexa hodnoty 15000 + 2 byty
            int contentEstimated = 15000;
            // PreClose reserves the Contents entry: 15000 signature bytes written as hex take two
            // characters each, plus 2 for the angle brackets, giving 30002.
            System.util.INullValueDictionary<PdfName, int> exc = new System.util.NullValueDictionary<PdfName, int>();
            exc[PdfName.Contents] = contentEstimated * 2 + 2;

            // Připraví odpovídající vlastnosti v podpisovém adresáři
            signApp.PreClose(exc);

            // V podpisovém adresáři jsou vložena data vloženého souboru
            Stream rangeData = signApp.RangeStream;

            // The range stream yields the file bytes outside the reserved Contents placeholder,
            // which are the bytes the signature must cover; they are gathered in memory in
            // 8192-byte chunks.
            MemoryStream mStream = new MemoryStream();
            int count;
            byte[] buffer = new byte[8192];

            while ((count = rangeData.Read(buffer, 0, 8192)) > 0)
            {
                mStream.Write(buffer, 0, count);
            }

            try
            {
                byte[] outc;
                // The signing helper depends on algorithm and operating system: any algorithm
                // other than SHA1 on Windows XP goes to SignedData, and every other case goes to
                // SignedData2. Both receive the gathered bytes and the certificate.
                if (!sgnAlgorithm.Equals("SHA1") && OSVersion.getOSInfo().Contains("Windows XP"))
                    outc = pkcs7Utils.SignedData(mStream.ToArray(), card, sgnAlgorithm, true);
                else
                     outc = pkcs7Utils.SignedData2(mStream.ToArray(), card, sgnAlgorithm, true);

                // The timestamp is added after signing because it is computed over the signature
                // value already inside the CMS structure.
                if (tsaCheck)
                    outc = TimeStamping(outc);

                // A result larger than the reserved 15000 bytes cannot fit the placeholder.
                // Smaller results are zero-padded to exactly 15000 bytes so the hex string matches
                // the reserved length.
                if (contentEstimated < outc.Length)
                    throw new Exception("Chyba aplikace, není dostatek místa pro uložení podpisu.");

                // Převod podpisových byte na hodnoty hexa
                byte[] paddedSig = new byte[contentEstimated];
                System.Array.Copy(outc, 0, paddedSig, 0, outc.Length);
                PdfDictionary dic2 = new PdfDictionary();
                dic2.Put(PdfName.Contents, new PdfString(paddedSig).SetHexWriting(true));

                // Uzavření PDF dokumentu s podpisem
                signApp.Close(dic2);
            }
            catch (Exception ex)
            {
                // Any failure in signing, timestamping or closing ends here, so the caller sees
                // only false.
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {

                // Uzavření PDF dokumentu a výstupního souboru
                reader.Close();
                // The finally block runs on both paths, so the reader and the output file handle
                // are released even when signing fails.
                signedPDFStream.Close();
            }
            return true;
        }

        #region private metody 
        /// <summary>
        /// Computes the stamp rectangle in points on page pageNumber. Example for an A4 page of 595
        /// by 842 points with a 60 mm wide stamp and 10 mm borders: these become 170 and 28 points,
        /// and StampBottom3 gives x = 595 - 28 - 170 = 397 and y = 28.
        /// </summary>
        private static iTextSharp.text.Rectangle GetRectangle(PdfReader reader)
        {
            // Milimetrový převod na využité stránky
            int borderLeftRight = Milimeter2Point(pageLeftRightBorder);
            int borderTopBottom = Milimeter2Point(pageBottomTopBorder);

            // Milimetrové převody na šířku a výšku na stránce pro obdélník, ve kterém se bude zobrazovat podpis
            int w = Milimeter2Point(stampWidth);
            int h = Milimeter2Point(stampHeight);

            // Točka reprezentující rozměry stránky
            PdfDictionary page = reader.GetPageN(pageNumber);
            iTextSharp.text.Rectangle pageSize = PdfReader.GetPageSize(page);
            float width = pageSize.Width;
            float height = pageSize.Height;

            // Žádané polohy stampovacího obdélníka
            Point p1 = new Point();
            // Bottom cases use the bottom border as y, and top cases put the upper edge at the top
            // border. The middle cases centre horizontally and ignore the side border. A value
            // matching no case leaves p1 at (0, 0).
            switch (stampPosition)
            {
                case (int)StampPosition.StampBottom1: // dole vlevo 
                    p1.X = borderLeftRight;
                    p1.Y = borderTopBottom;
                    break;
                case (int)StampPosition.StampBottom2: // dole uprostřed 
                    // Width is truncated to int before halving, so 595 gives 297, from which half
                    // the stamp width is subtracted.
                    p1.X = (int)width / 2 - w / 2;
                    p1.Y = borderTopBottom;
                    break;
                case (int)StampPosition.StampBottom3: // dole vpravo 
                    p1.X = (int)width - borderLeftRight - w;
                    p1.Y = borderTopBottom;
                    break;
                case (int)StampPosition.StampTop1: // nahoře vlevo 
                    p1.X = borderLeftRight;
                    p1.Y = (int)height - borderTopBottom - h;
                    break;
                case (int)StampPosition.StampTop2: // nahoře uprostřed 
                    p1.X = (int)width / 2 - w / 2;
                    p1.Y = (int)height - borderTopBottom - h;
                    break;
                case (int)StampPosition.StampTop3: // nahoře vpravo 
                    p1.X = (int)width - borderLeftRight - w;
                    p1.Y = (int)height - borderTopBottom - h;
                    break;
            }
            Point p2 = new Point();
            p2.X = p1.X + w;
            p2.Y = p1.Y + h;
            iTextSharp.text.Rectangle pageRect = new iTextSharp.text.Rectangle(p1.X, p1.Y, p2.X, p2.Y);
            return pageRect;
        }

        /// <summary>
        /// Adds a timestamp to each signer of a CMS signature and returns the re-encoded structure.
        /// Each signer's raw signature value is hashed with tsaAlgorithm and the hash is sent to
        /// the timestamp service. The returned token becomes the only unsigned attribute of that
        /// signer.
        /// </summary>
        private static byte[] TimeStamping(byte[] signedPkcs)
        {
            // Podpisové parametry
            CmsSignedData cms = new CmsSignedData(signedPkcs);
            List<SignerInformation> signerStore = new List<SignerInformation>();

            // Označení časového razítka
            foreach (SignerInformation signer in cms.GetSignerInfos().GetSigners())
            {
                // Obdržení podpisových hodnot
                byte[] hSignature = signer.GetSignature();

                // Vytváření dígestu
                IDigest digest = DigestUtilities.GetDigest(tsaAlgorithm);
                digest.BlockUpdate(hSignature, 0, hSignature.Length);
                byte[] hash = new byte[digest.GetDigestSize()];
                digest.DoFinal(hash, 0);

                // Požadavek na obdržení časového razítka od služby TSA
                byte[] response = X509Utils.GetTimestampToken(tsaServerUrl, tsaUserName, tsaPassword, tsaCertFile, tsaCertPassword, tsaPolicy, hash, tsaAlgorithm , tsaAuthType);

                // Zpracování odpovědi
                Dictionary<DerObjectIdentifier, object> timestampTable = new Dictionary<DerObjectIdentifier, object>();
                // The response is parsed as one ASN.1 object and wrapped in a set, since an
                // attribute carries its values as a set.
                Asn1Object signatureTimeStampObject = new Asn1InputStream(response).ReadObject();
                DerSet derSetSignatureTimeStamp = new DerSet(signatureTimeStampObject);
                Org.BouncyCastle.Asn1.Cms.Attribute signatureTimeStampAttribute = new Org.BouncyCastle.Asn1.Cms.Attribute(new DerObjectIdentifier(ID_TIME_STAMP_TOKEN), derSetSignatureTimeStamp);
                timestampTable.Add(new DerObjectIdentifier(ID_TIME_STAMP_TOKEN), signatureTimeStampAttribute);
                AttributeTable unsignedAttributes = new AttributeTable(timestampTable);
                // ReplaceUnsignedAttributes swaps the whole unsigned attribute table, so earlier
                // unsigned attributes of the signer are dropped. Signed attributes and the
                // signature value are untouched, so the signature itself still verifies.
                signerStore.Add(SignerInformation.ReplaceUnsignedAttributes(signer, unsignedAttributes));
            }
            SignerInformationStore signerInformationStore = new SignerInformationStore(signerStore);
            // ReplaceSigners rebuilds the CMS structure with the timestamped signers while keeping
            // its certificates and content.
            CmsSignedData cmsx = CmsSignedData.ReplaceSigners(cms, signerInformationStore);
            return cmsx.GetEncoded();
        }

        /// <summary>
        /// Returns true only when the file has at least one signature and every signature passes
        /// both the integrity check and the certificate chain check. The first failure stops the
        /// loop and returns false.
        /// </summary>
        public static bool SignVerify(string fileNameSigned)
        {
            bool verifyPDF = false;
            // Trust anchors are all certificates in the current user's Root and intermediate CA
            // stores, converted to BouncyCastle form for PdfPkcs7.VerifyCertificates.
            X509Store _x509Store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            _x509Store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection cCertificatesX509 = new X509Certificate2Collection(_x509Store.Certificates);
            _x509Store.Close();

            _x509Store = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser);
            _x509Store.Open(OpenFlags.ReadOnly);
            cCertificatesX509.AddRange(_x509Store.Certificates);
            _x509Store.Close();

            X509CertificateParser xcp = new X509CertificateParser();
            List<Org.BouncyCastle.X509.X509Certificate> qualifiedCerts = new List<Org.BouncyCastle.X509.X509Certificate>();
            foreach (System.Security.Cryptography.X509Certificates.X509Certificate cert in cCertificatesX509)
            {
                Org.BouncyCastle.X509.X509Certificate bouncyCert = xcp.ReadCertificate(cert.GetRawCertData());
                qualifiedCerts.Add(bouncyCert);
            }

            PdfReader reader = new PdfReader(fileNameSigned);

            AcroFields af = reader.AcroFields;
            IList<string> names = af.GetSignatureNames();
            for (int k = 0; k < names.Count; ++k)
            {
                string name = names[k];

                PdfPkcs7 pkcs7 = af.VerifySignature(name);
                // Verify checks that the signed byte ranges still match the signature value.
                if (!pkcs7.Verify())
                {
                    verifyPDF = false;
                    break;
                }
                DateTime signDate = pkcs7.SignDate;

                Org.BouncyCastle.X509.X509Certificate[] certs = pkcs7.Certificates;

                // The chain is checked at the signing date rather than the current time, without
                // CRLs; null means no failures.
                Object[] fails = PdfPkcs7.VerifyCertificates(certs, qualifiedCerts, null, signDate);
                if (fails == null)
                {
                    verifyPDF = true;
                }
                else
                {
                    verifyPDF = false;
                    break;
                }
            }
            reader.Close();
            return verifyPDF;
        }

        /// <summary>
        /// Builds the multi-line stamp text: optional header, signer common name, signing time,
        /// optional reason and location, optional footer. Reason and location are tested only for
        /// null because Signed has already turned empty values into null.
        /// </summary>
        private static string GetLayer2Text(Org.BouncyCastle.X509.X509Certificate chain, DateTime dateTime)
        {
            StringBuilder buf = new StringBuilder();
            if ((stampTextUp != null) && (stampTextUp.Length > 0))
                buf.Append(stampTextUp).Append('\n');
            buf.Append("Digitálně podepsal ").Append(PdfPkcs7.GetSubjectFields(chain).GetField("CN")).Append('\n');

            // The zzz specifier appends the local UTC offset, such as +01:00.
            buf.Append("Datum: ").Append(dateTime.ToString("dd.MM.yyyy HH:mm:ss zzz"));
            if (stampTextReason != null)
                buf.Append('\n').Append("Důvod: ").Append(stampTextReason);
            if (stampTextLocation != null)
                buf.Append('\n').Append("Místo: ").Append(stampTextLocation);
            if ((stampTextDown != null) && (stampTextDown.Length > 0))
                buf.Append('\n').Append(stampTextDown);
            return buf.ToString();
        }

        /// <summary>
        /// Converts millimetres to PDF points: dividing by 10 gives centimetres, dividing by 2.54
        /// gives inches, and multiplying by 72 gives points. So 10 mm gives 28.35, truncated to 28.
        /// </summary>
        private static int Milimeter2Point(int milimeter)
        {
            return (int)(((float)milimeter / 10 / 2.54) * 72);
        }

        /// <summary>
        /// Inverse conversion, also truncated: 72 points give 25.4 mm, returned as 25.
        /// </summary>
        private static int Point2Milimeter(int point)
        {
            return (int)(point * 10f * 2.54 / 72);
        }
        #endregion
    }
}
