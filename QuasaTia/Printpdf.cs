/*
 * Converts a document to PDF by driving an OpenOffice.org installation through the UNO bridge. The
 * constructor makes sure UNO_PATH is set, reading it from the registry when it is missing, so that
 * the later bootstrap can find the office installation. Export2PDF then bootstraps a context,
 * loads the input file hidden through the Desktop service and stores it with the PDF export
 * filter.
 */
using System;
using uno;
using unoidl.com.sun.star.beans;
using unoidl.com.sun.star.frame;
using unoidl.com.sun.star.lang;
using unoidl.com.sun.star.text;
using unoidl.com.sun.star.uno;

namespace QuasaTia
{
    using Microsoft.Win32;
    using System.Windows.Forms;
    public class PrintPDF
    {
        #region Constructors

        public PrintPDF()
        {
            string unoPath = System.Environment.GetEnvironmentVariable("UNO_PATH");
            if (unoPath == null)
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\OpenOffice.org\\UNO\\InstallPath", false);

                if (key != null)
                {
                    // Only the last value under the key is kept; if the key holds no values,
                    // unoPath stays null.
                    foreach (string s in key.GetValueNames())
                    {
                        unoPath = key.GetValue(s).ToString();
                    }
                    key.Close();
                }

                // This also runs when the key is absent, and setting the variable to null removes
                // it from the process environment.
                System.Environment.SetEnvironmentVariable("UNO_PATH", unoPath);
            }
        }

        #endregion

        #region Methods

        public void Export2PDF(string filename, string filenameoutput)
        {
            XComponentContext xComponentContext = null;
            try
            {
                xComponentContext = uno.util.Bootstrap.bootstrap();
            }
            catch (System.Runtime.InteropServices.SEHException ex)
            {
                // A failed bootstrap shows up as an SEHException, so the export ends with a
                // message instead of throwing.
                MessageBox.Show("SEHException: není nastavena proměnná UNO_PATH", ex.Message);
                return;
            }

            XMultiServiceFactory xMultiServiceFactory = (XMultiServiceFactory)xComponentContext.getServiceManager();
            XComponentLoader xComponentLoader = (XComponentLoader)xMultiServiceFactory.createInstance("com.sun.star.frame.Desktop");

            PropertyValue[] propertyValue = new PropertyValue[1];
            PropertyValue property = new PropertyValue();
            property.Name = "Hidden";
            property.Value = new Any(true);
            propertyValue[0] = property;

            string inputFile = "file:///" + filename.Replace('\\', '/');
            string outputFile = "file:///" + filenameoutput.Replace('\\', '/');
            XComponent xComponent = xComponentLoader.loadComponentFromURL(inputFile, "_blank", 0, propertyValue);
            if (xComponent == null)
            {
                MessageBox.Show("Soubor " + filename + " nelze otevřít.", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            PropertyValue[] docProps = new PropertyValue[1];
            docProps[0] = new PropertyValue();
            docProps[0].Name = "FilterName";
            docProps[0].Value = new Any("writer_pdf_Export");
            try
            {
                ((XStorable)xComponent).storeToURL(outputFile, docProps);
            }
            finally
            {
                // The loaded document is closed even when storeToURL throws, and the exception
                // still propagates to the caller.
                xComponent.dispose();
            }
        }

        #endregion
    }
}
