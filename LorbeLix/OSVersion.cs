using System;

namespace LorbeLix {
	/// OS version info is exposed through the class Environment.
	public static class OSVersion {
	    // Get the OS version string info.
	    public static string getOSInfo() {
	        //Get operating system information.
	        OperatingSystem os = Environment.OSVersion;
	        //Get version information about the os.
	        Version vs = os.Version;
	 
	        //Variable to hold our return value
	        string operatingSystem = "";
	         
	        // The 9x family is told apart by the minor number: 0 is 95, 10 is 98 and 90 is Me.
	        if(os.Platform == PlatformID.Win32Windows) {
	            //This is a pre-NT version of Windows
	            switch(vs.Minor) {
	                case 0:
	                    operatingSystem = "95";
	                    break;
	                case 10:
	                    if(vs.Revision.ToString() == "2222A")
	                        operatingSystem = "98SE";
	                    else
	                        operatingSystem = "98";
	                    break;
	                case 90:
	                    operatingSystem = "Me";
	                    break;
	                // An unknown 9x minor leaves the name empty, so the method returns "".
	                default:
	                    break;
	            }
	        } else if(os.Platform == PlatformID.Win32NT) {
	            // The NT family is keyed on the major number. 5.0 is 2000 and any other 5.x is
	            // reported as XP.
	            switch(vs.Major) {
	                case 3:
	                    operatingSystem = "NT 3.51";
	                    break;
	                case 4:
	                    operatingSystem = "NT 4.0";
	                    break;
	                case 5:
	                    if(vs.Minor == 0)
	                        operatingSystem = "2000";
	                    else
	                        operatingSystem = "XP";
	                    break;
	                // Minor 0, 1 and 2 map to Vista, 7 and 8. Any higher minor falls through to
	                // 8.1.
	                case 6:
					    if(vs.Minor == 0)
							operatingSystem = "Vista";  
						else if(vs.Minor == 1)
							operatingSystem = "7";
						else if(vs.Minor == 2)
							operatingSystem = "8";
						else
							operatingSystem = "8.1";
	                    break;
	                case 10:
	                    operatingSystem = "10";
	                    break;
	                // Unrecognised majors leave the name empty. The result is then "", with no
	                // "Windows" prefix and no service pack.
	                default:
	                    break;
	            }
	        }
	        //Make sure we actually got something in our OS check
	        //We don't want to just return " Service Pack 2"
	        //That information is useless without the OS version.
	        if(operatingSystem != "") {
	            //Got something.  Let's prepend "Windows" and get more info.
	            operatingSystem = "Windows " + operatingSystem;
	            //See if there's a service pack installed.
	            if(os.ServicePack != "") {
	                //Append it to the OS name.  i.e. "Windows XP Service Pack 3"
	                operatingSystem += " " + os.ServicePack;

	            }
		    }
			//Return the information we've gathered.
			return operatingSystem;
		}
	}
}
