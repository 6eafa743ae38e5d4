using System.util;
using System.IO;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.xml.xmp;

/// The meta data Class
/// Implements the Setters and Getters for the meta Data Properties that iText.NET allows us to change
/// Also implements a function to create a xmlStream from the metaData Hash
namespace LorbeLix {	
	/// <summary>
	/// Holds PDF document info under fixed keys. Each property reads or writes one key of the same
	/// dictionary.
	/// </summary>
	class PdfMetaData {

			//our hash with all the key / value pairs for meta data
			private INullValueDictionary<string, string> info = new NullValueDictionary<string, string>();
		
			public INullValueDictionary<string, string> Info {
				get {
					return info;
				}
				// Replaces the whole dictionary. Values set earlier through Title, Author and the
				// rest are not carried over.
				set {
					info = value;
				}
			}

			public string Title {
				get {
					return info["Title"];
				}
				set {
					info["Title"] = value;
				}
			}
		
			public string Author {
				get {
					return info["Author"];
				}
				set {
					info["Author"] = value;
				}
			}

			public string Subject {
				get {
					return info["Subject"];
				}
				set {
					info["Subject"] = value;
				}
			}
		
			public string Keywords {
				get {
					return info["Keywords"];
				}
				set {
					info["Keywords"] = value;
				}
			}
		
			public string Producer {
				get {
					return info["Producer"];
				}
				set {
					info["Producer"] = value;
				}
			}

		
			public string Creator {
				get {
					return info["Creator"];
				}
				set {
					info["Creator"] = value;
				}
			}

			/// return the dictionary with the metaData
			public INullValueDictionary<string, string> GetMetaData() {
				// Returns the live dictionary, not a copy, so changes made by the caller show up
				// in this object.
				return info;
			}

			///return the StreamedMetaData - an XMP metadata 
			public byte[] GetStreamedMetaData() {
	
				MemoryStream os = new System.IO.MemoryStream();
				XmpWriter xmp = new XmpWriter(os, info);
		
				// The XMP packet is only complete once the writer is closed, so ToArray must come
				// after Close.
				xmp.Close();
		
				return os.ToArray();
			}
	}
}
