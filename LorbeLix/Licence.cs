/*
 * Checks a licence for the product named appName against an XML licence file and reads the
 * product's trial date. Read streams the file into the shared static fields of DataLic and keeps
 * the file's encoding. Klic rebuilds a numeric key from those fields and that encoding. Verify
 * chains them: the file must exist, the product must be found, the computed key must equal the
 * stored klic, and the trial date must not have passed. Write serialises DataLic back in the same
 * element layout that Read expects.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

namespace LorbeLix
{
    class Licence
    {
        private const string CONST_LICKOD = "01";
        /// <summary>
        /// Taken from the licence file's reader in Read; Klic and Write need it, so Read must run
        /// before either of them.
        /// </summary>
        private static Encoding licEncoding;

        public static string licKod;
        public static string appName;
        public static string appSection;

        /// <summary>
        /// Derives the key from DataLic and appName, so Read must have filled them first. Compare
        /// the result with the stored DataLic.klic.
        /// </summary>
        public static int Klic()
        {
            // One weight for each of the 14 byte columns that the checksum loop folds together.
            int[] a = { 5, 7, 11, 13, 17, 19, 23, 290, 310, 370, 410, 430, 470, 530 };
            string obec = DataLic.obec;
            string os = DataLic.os;
            string pasmo = DataLic.pasmo;
            string name = appName;
            string rezim = DataLic.rezim;
            string typ = DataLic.typ;
            string datum = DataLic.datum;

            // Only the first character of rezim and typ goes into the key, and two rezim letters
            // are replaced before use.
            rezim = rezim.Substring(0, 1);
            if(rezim == "Č") rezim = "C";
            if(rezim == "P") rezim = "N";
            typ = typ.Substring(0, 1);

            // Padding to at least 40 characters lets the two 20-character halves be taken safely;
            // they enter the key swapped.
            obec = String.Format("{0,-40}", obec);
            name = String.Format("{0,-4}", name);
            if(typ == "P") typ = "p";

            if(licKod == null) licKod = CONST_LICKOD;
            string licetxt = licKod + obec.Substring(20, 20) + obec.Substring(0, 20) +
                name + os + pasmo + rezim + typ;
            // Characters 8-9, 5-6 and 0-3 are taken, so a date such as "2030-12-31" adds
            // "31122030".
            if(datum != null && datum.Length > 0) {
                licetxt += datum.Substring(8, 2) + datum.Substring(5, 2) + datum.Substring(0, 4);
            }
            // Only bytes 0 to 69 are summed, so text beyond 70 characters does not affect the key.
            licetxt = String.Format("{0,-70}", licetxt);

            byte[] bytes = licEncoding.GetBytes(licetxt);

            int kod = 0;
            // Column i sums bytes i, i+14, i+28, i+42 and i+56, and the weight a[i] scales that
            // sum.
            for(int i = 0; i < 14; i++) {
                int m = bytes[i] + bytes[i + 14] + bytes[i + 28] +
                    bytes[i + 42] + bytes[i + 56];
                kod += a[i] * m;
            }
            // Makes the last digit non-zero, so the reversed number never starts with zero.
            if(kod % 10 == 0) kod++;
            string skod = String.Format("{0:0000000}", kod);
            string rkod = null;
            // Reverses the first seven digits and keeps six. For example, kod 12345 gives
            // "0012345", then "5432100", then 543210.
            for(int i = 6; i >= 0; i--) rkod += skod[i];
            kod = int.Parse(rkod.Substring(0, 6));
            return kod;
        }
        /// <summary>
        /// Returns true only when a produkt named appName is found inside a produkty element whose
        /// name equals appSection. organizace is only captured before that section starts.
        /// </summary>
        public static bool Read(string licFile)
        {
            bool found = false;
            bool rk = false;
            // os is always "U" here and is part of the Klic input.
            DataLic.os = "U";
            XmlTextReader r = new XmlTextReader(licFile);
            // Keeps the reader from resolving external DTDs or entities.
            r.XmlResolver = null;
            while(r.Read()) {
                if(rk) {
                    if(r.Name == "produkt" && r.NodeType == XmlNodeType.Element
                        && r.GetAttribute("name") == appName) {
                        DataLic.rezim = r.GetAttribute("rezim");
                        DataLic.pasmo = r.GetAttribute("pasmo");
                        DataLic.typ = r.GetAttribute("typ");
                        DataLic.datum = r.GetAttribute("datum");
                        // Throws if klic is missing or not numeric.
                        DataLic.klic = int.Parse(r.GetAttribute("klic"));
                        found = true;
                        break;
                    }
                } else if(r.Name == "organizace" && r.NodeType == XmlNodeType.Element) {
                    DataLic.obec = r.GetAttribute("name");
                } else if(r.Name == "produkty" && r.NodeType == XmlNodeType.Element
                    && r.GetAttribute("name") == appSection) {
                    rk = true;
                }
            }
            licEncoding = r.Encoding;
            r.Close();
            return found;
        }
        public static void Write(string licFile)
        {
            // Uses the encoding recorded by Read, so the rewritten file keeps its original
            // encoding.
            XmlTextWriter w = new XmlTextWriter(licFile, licEncoding);
            w.WriteStartDocument();
            w.WriteStartElement("licence");
            w.WriteStartElement("organizace");
                w.WriteAttributeString("name", DataLic.obec);
                w.WriteEndElement();
            w.WriteStartElement("produkty");
                w.WriteAttributeString("name", appSection);
                w.WriteStartElement("produkt");
                    w.WriteAttributeString("name", appName);
                    w.WriteAttributeString("rezim", DataLic.rezim);
                    w.WriteAttributeString("datum", DataLic.datum);
                    w.WriteAttributeString("pasmo", DataLic.pasmo);
                    w.WriteAttributeString("typ", DataLic.typ);
                    w.WriteAttributeString("klic", DataLic.klic.ToString());
                w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndDocument();
            w.Flush();
            w.Close();
        }
        /// <summary>
        /// All three checks must pass. A trial date of today still counts as valid.
        /// </summary>
        public static bool Verify(string licFile)
        {
            bool ok = false;
            if (File.Exists(licFile) && Read(licFile)) {
                if(Klic() == DataLic.klic) {
                    ok = true;
                    if(Zkusebni() < 0) {
                        ok = false;
                    }
                }
            }
            return ok;
        }
        /// <summary>
        /// Returns 9999 when there is no date. Otherwise it returns a negative value once the date
        /// is earlier than today, zero on that day, and a positive value before it.
        /// </summary>
        public static int Zkusebni()
        {
            int stav = 9999;
            if(DataLic.datum != null && DataLic.datum.Length > 0) {
                DateTime datum = DateTime.Parse(DataLic.datum);
                DateTime dnes = DateTime.Now.Date;
                stav = datum.CompareTo(dnes);
            }
            return stav;
        }
        /// <summary>
        /// Returns whole days left, truncated toward zero, or 9999 when no trial date is set.
        /// </summary>
        public static int ZkusebniDnu()
        {
            int dnu = 9999;
            if(DataLic.datum != null && DataLic.datum.Length > 0) {
                DateTime datum = DateTime.Parse(DataLic.datum);
                DateTime dnes = DateTime.Now.Date;
                TimeSpan diff = datum - dnes;
                dnu = (int)diff.TotalDays;
            }
            return dnu;
        }
    }
    /// <summary>
    /// Holds only static fields, so every use shares one global copy filled by Licence.Read.
    /// </summary>
    public struct DataLic
    {
        public static string obec;
        public static string os;
        public static string rezim;
        public static string pasmo;
        public static string typ;
        public static string datum;
        public static int klic;

    }
}
