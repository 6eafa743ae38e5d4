/*
 * Lists the current user's personal-store certificates that are valid at the moment of loading,
 * and exposes them by index. The constructor and Refresh each open the store read-only and rebuild
 * the filtered collection, so every accessor's index refers to the latest snapshot.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace LorbeLix {
	/// Class Cert.
	public class Cert {
		X509Store st = new X509Store(StoreName.My, StoreLocation.CurrentUser);
		X509Certificate2Collection col;

		public Cert() {
			st.Open(OpenFlags.ReadOnly);
			col = st.Certificates;
			col = col.Find(X509FindType.FindByTimeValid, DateTime.Now, false); // Bere jenom platny.
		}

		public int Count { get { return col.Count; } }
		public string SimpleName(int i) { return col[i].GetNameInfo(X509NameType.SimpleName, false); }
		/// <summary>
		/// Passing true reads the issuer's simple name rather than the subject's.
		/// </summary>
		public string SimpleNameCA(int i) { return col[i].GetNameInfo(X509NameType.SimpleName, true); }
		public string FriendlyName(int i) { return col[i].FriendlyName; }
		public DateTime NotAfter(int i) { return col[i].NotAfter; }
		public void Display(int i) { X509Certificate2UI.DisplayCertificate(col[i]); }
		public X509Certificate2 GetCert(int i) { return col[i]; }

		public void Refresh() {
			st.Open(OpenFlags.ReadOnly);
			col = st.Certificates;
			col = col.Find(X509FindType.FindByTimeValid, DateTime.Now, false); // Bere jenom platny.
		}
	}
}
