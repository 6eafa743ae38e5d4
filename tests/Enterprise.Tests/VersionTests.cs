/*
 * Checks that OfficeVersion.GetVersion reads the installed release from the LocalMachine registry:
 * with no Office key it gives empty, and with a 14.0 subkey it gives 2010. Finally removes the key
 * tree again, without throwing if the tree is absent.
 */
using Microsoft.Win32;
using Xunit;
using OfficeVersion = Alrelix.Lib.Microsoft.Office.Version;

namespace Enterprise.Tests
{
    public class VersionTests
    {
        [Fact]
        public void OfficeKeyGivesItsVersion()
        {
            const string office = @"SOFTWARE\Microsoft\Office";
            Assert.Equal(OfficeVersion.OfficeVersion.empty, OfficeVersion.GetVersion);
            try
            {
                Registry.LocalMachine.CreateSubKey(office + @"\14.0").Close();
                Assert.Equal(OfficeVersion.OfficeVersion._2010, OfficeVersion.GetVersion);
            }
            finally { Registry.LocalMachine.DeleteSubKeyTree(office, false); }
        }
    }
}
