using System;
using System.IO;
using System.Collections.Generic;

using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;

using System.Security.Cryptography;

using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;


/// Třída pro podpisování dat.
namespace LorbeLix {
	class pkcs7Utils {
		/// <summary>
		/// BouncyCastle variant. The private key must be exportable to be converted. sgnAlgorithm
		/// is mapped to an OID, e.g. "SHA256" to 2.16.840.1.101.3.4.2.1. With detached false the
		/// content is embedded.
		/// </summary>
		public static byte[] SignedData(byte[] msg, X509Certificate2 signerCert, string sgnAlgorithm, bool detached){
            //Convert certificates to format used by BouncyCastle

            Org.BouncyCastle.X509.X509Certificate bcCert = DotNetUtilities.FromX509Certificate(signerCert);
           
            //Convert the private key to the BouncyCastle format
            AsymmetricKeyParameter acp = DotNetUtilities.GetKeyPair(signerCert.PrivateKey).Private;

			//Create the SignedDataGenerator
		CmsSignedDataGenerator sGen = new CmsSignedDataGenerator();

	            //Add the signer's details
            sGen.AddSigner(acp, bcCert, CryptoConfig.MapNameToOID(sgnAlgorithm));
	
            //Add the certificate collection to the SignedDataGenerator
	    List<Org.BouncyCastle.X509.X509Certificate> certList  = new List<Org.BouncyCastle.X509.X509Certificate>();
            // Only the signer's own certificate is embedded, without its chain.
            certList.Add(bcCert);
           IStore<Org.BouncyCastle.X509.X509Certificate> x509Store = CollectionUtilities.CreateStore(certList);
	   sGen.AddCertificates(x509Store);

             //Sign the data
		CmsSignedData signedData = sGen.Generate(CmsSignedDataGenerator.Data, new CmsProcessableByteArray(msg), !detached);

			// Returns the DER-encoded CMS ContentInfo.
			return signedData.GetEncoded();

		}

		/// <summary>
		/// .NET variant of SignedData with the same parameters. MapNameToOID returns null for a
		/// name it does not know.
		/// </summary>
		public static byte[] SignedData2(byte[] msg, X509Certificate2 signerCert, string sgnAlgorithm, bool detached){
			ContentInfo info = new ContentInfo(msg);
			SignedCms sgndMsg = new SignedCms(info, detached);
			CmsSigner cmsigner = new CmsSigner(signerCert);
			cmsigner.DigestAlgorithm.FriendlyName = sgnAlgorithm;
			cmsigner.DigestAlgorithm.Value = CryptoConfig.MapNameToOID(sgnAlgorithm);
			// Embeds only the signer's certificate, matching SignedData.
			cmsigner.IncludeOption = X509IncludeOption.EndCertOnly;

			// silent false allows Windows to prompt the user, for example for a key PIN.
			sgndMsg.ComputeSignature(cmsigner, false);
			return sgndMsg.Encode();
		}

		public static bool Verify(string filename) {
			bool noerr = false;
			byte[] encodedata;

			encodedata = System.IO.File.ReadAllBytes(filename);

			// Načte zakódovanné data do nového objektu 
			SignedCms msg = new SignedCms();
			// Decode is outside the try, so a malformed file throws out of Verify instead of
			// returning false.
			msg.Decode(encodedata);

			// Verifikuje podpis i platnost certifikátu.
			try {
				// false means the signer certificate chain is validated as well as the signature.
				// Any failure yields false.
				msg.CheckSignature(false);
				noerr = true;
			}
			catch {
				noerr = false;
			}

			return noerr;
		}

		public static void Extract(string filename, string extractfilename) {
			byte[] encodedata;

			encodedata = System.IO.File.ReadAllBytes(filename);

			// Načte zakódovanné data do nového objektu 
			SignedCms msg = new SignedCms();
			// CheckSignature(true) below checks only the signature, not the certificate. A
			// mismatch throws before anything is written.
			msg.Decode(encodedata);

			// Verifikuje podpis a spočítá hash.
			msg.CheckSignature(true);

			// Vezme data uložená v zakódovaném objektu.
			byte[] plainbytes = msg.ContentInfo.Content;

			// FileMode.Create overwrites an existing file.
			using (FileStream fs = new FileStream(extractfilename, FileMode.Create)) {
				fs.Write(plainbytes, 0, plainbytes.Length);
				fs.Flush();
				fs.Close();
			}

		}
	}
}
