/*
 * Finds an installed Office version by listing the subkeys of SOFTWARE\Microsoft\Office under
 * HKEY_LOCAL_MACHINE and mapping the first known version-number name to an OfficeVersion value. It
 * returns empty when the key is missing or no subkey matches.
 */
using System;
using Microsoft.Win32;

namespace Alrelix.Lib.Microsoft.Office
{
	public static class Version
	{
		public enum OfficeVersion { empty, _1995, _1997, _2000, _XP, _2003, _2007, _2010 };

		public static OfficeVersion GetVersion
		{
			get
			{
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Office");
				OfficeVersion retValue = OfficeVersion.empty;
				if (regKey == null)
				{
					return retValue;
				}
				string[] subKeys = regKey.GetSubKeyNames();
				regKey.Close();

				// The loop stops at the first match in registry enumeration order, so when several
				// versions are listed the result need not be the newest.
				foreach (string s in subKeys)
				{
					if (s == "7.0")
					{
						retValue = OfficeVersion._1995;
					}
					else if (s == "8.0")
					{
						retValue = OfficeVersion._1997;
					}
					else if (s == "9.0")
					{
						retValue = OfficeVersion._2000;
					}
					else if (s == "10.0")
					{
						retValue = OfficeVersion._XP;
					}
					else if (s == "11.0")
					{
						retValue = OfficeVersion._2003;
					}
					else if (s == "12.0")
					{
						retValue = OfficeVersion._2007;
					}
					else if (s == "14.0")
					{
						retValue = OfficeVersion._2010;
					}

					if (retValue != OfficeVersion.empty)
					{
						break;
					}
				}
				return retValue;
			}
		}
	}
}
