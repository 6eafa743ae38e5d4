using System;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;
namespace LorbeLix
{
	/// <summary>
	/// Tøída urèená pro komunikaci s HTTP serverem ISDS.
	/// </summary>
	public class HttpClient
	{
		/// <summary>
		/// Selects which credentials Execute attaches. None sends the request without any.
		/// </summary>
		public enum AuthType{
			None,
			Basic,
			Certificate
		}
		//Prihlasovaci udaje
		string urlAddress;
		string userName;
		string userPasswd;
		string certFile;
		string certPasswd;
		string contentType;

		#region Properties

		/// <summary>
		///	Adresa ISDS serveru nebo proxy serveru, napøíklad https://services.datoveschranky.cz/...
		/// </summary>
		public string UrlAddress
		{
			get {return urlAddress;}
			set {urlAddress = value;}
		}

		/// <summary>
		///	Jméno uživatele.
		/// </summary>
		public string UserName
		{
			get {return userName;}
			set {userName = value;}
		}

		/// <summary>
		///	Heslo pøíslušnìho uživatele.
		/// </summary>
		public string UserPasswd
		{
			get {return userPasswd;}
			set {userPasswd = value;}
		}

		/// <summary>
		///	Identifikaèní certifikát v PFX formátu - (formát obsahující také privátní klíč).
		/// </summary>
		public string CertFile
		{
			get {return certFile;}
			set {certFile = value;}
		}

		/// <summary>
		///	Heslo ochraòující pøístup k privátnímu klíèi certifikátu.
		/// </summary>
		public string CertPasswd
		{
			get {return certPasswd;}
			set {certPasswd = value;}
		}

		/// <summary>
		///	Nastavuje typ obsahu http požadavku - napø. 'application/soap+xml; action="Application.AsyncDownloadReceivedMessage"'.
		/// </summary>
		public string ContentType
		{
			get {return contentType;}
			set {contentType = value;}
		}

		#endregion

		/// <summary>
		/// Metoda poslouží pro komunikaci s HTTP serverem pomocí SOAP protokolu.
		/// </summary>
		/// <param name="data">
		/// Data pro HTTP požadavek.
		/// </param>
		public  byte[] Execute(byte[] data, AuthType authType)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest) WebRequest.Create(urlAddress);
				
				request.ContentType = contentType;
				// Must equal data.Length, because the whole array is written below.
				request.ContentLength = data.Length;
				request.Method = "POST";
				// The PFX file is read and decrypted with CertPasswd on every call. A wrong path
				// or password throws here.
				if (authType == HttpClient.AuthType.Certificate)
				{
					// Pridani certifikatu do request.
					X509Certificate cert = new X509Certificate(certFile, certPasswd);
					request.ClientCertificates.Add(cert);
				}
				else if (authType == HttpClient.AuthType.Basic && userName != null && userName.Length > 0)
				{
					// Basic credentials are attached only when UserName is non-empty; otherwise
					// the request goes out without credentials. The cache offers them only for
					// this URL and the Basic scheme.
					CredentialCache cache = new CredentialCache();
					cache.Add(new Uri(urlAddress), "Basic", new NetworkCredential(userName, userPasswd));
					request.Credentials = cache;
				}

				// The body has to be written and the stream closed before GetResponse.
				Stream wrStream = request.GetRequestStream();	
				//Odeslani dat dotazu na HTTP server.
				wrStream.Write(data, 0, data.Length);
				wrStream.Close();
					
				// A non-success HTTP status makes GetResponse throw a WebException. That exception
				// ends up in the catch below.
				WebResponse wr = request.GetResponse();
				Stream rStream = wr.GetResponseStream();
				//Nacte celou odpoved serveru.
                byte[] resBuf;
                byte[] bufServIn=new byte[4096];
                using (MemoryStream ms = new MemoryStream())
                {
                    int numBytes = 0;
                    // Reads in 4096-byte chunks until Read returns 0. The final zero-length write
                    // adds nothing.
                    do
                    {
                        numBytes = rStream.Read(bufServIn, 0, bufServIn.Length);
                        ms.Write(bufServIn, 0, numBytes);
                    } while (numBytes != 0);

                    resBuf=ms.ToArray();
                }
				
                wr.Close();
				

				return resBuf;
			}
			catch (Exception ex)
			{
                // Callers receive a plain Exception carrying only the message. The original type,
                // such as WebException, and its status are not passed on.
                throw new System.Exception(ex.Message);
			}
		}
	}
}
