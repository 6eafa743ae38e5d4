using System;
using System.Xml;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

namespace LorbeLix 
{
	/// <summary>
	/// Creates and checks enveloped XML signatures over the whole document. Errors are shown to the
	/// user and reported as false.
	/// </summary>
	internal class XmlSigner
	{
		// Podepíše xml soubor.
		// xmlFile - cesta a jméno xml souboru, který se bude podepisovat.
		// xmlFileSign - cesta a jméno xml souboru, který se vytvoří (podepsaný).
		public bool SignXml(string xmlFile, string xmlFileSign, X509Certificate2 cert) 
		{
			bool noerr = true;

			try
			{
			// Dokument xml.
			XmlDocument xmlDoc = new XmlDocument();
			// External DTDs and entities are not fetched while loading.
			xmlDoc.XmlResolver = null;

			//Zachova bile znaky.
			xmlDoc.PreserveWhitespace = true;		
			xmlDoc.Load(xmlFile);

			//Vytvori instanci podepisovaciho objektu.
			SignedXml signedXml = new SignedXml(xmlDoc);

			//Priradi podepisovaci privatni klic.
			signedXml.SigningKey = cert.PrivateKey;

			//Vytvori novy objekt informace o klici s certifikatem.
			//Vlozi certifikat do informaci o klici.
			KeyInfo keyInfo = new KeyInfo();
			// Embeds the signer certificate. VerifyXml takes the key from the first one found
			// here.
			keyInfo.AddClause(new KeyInfoX509Data(cert));

			//Priradime informace o klici.
			signedXml.KeyInfo = keyInfo;

			//Reference na element, ktery podepisujeme (cely dokument).
			Reference reference = new Reference("");
			// Only exactly "SHA256" or "SHA512" change the digest; anything else, including an
			// unset value, gives SHA-1. The signature method itself is not set here.
			reference.DigestMethod = sgnAlgorithm == "SHA256" ? "http://www.w3.org/2001/04/xmlenc#sha256" : sgnAlgorithm == "SHA512" ? "http://www.w3.org/2001/04/xmlenc#sha512" :
				"http://www.w3.org/2000/09/xmldsig#sha1";

			//Pridame transformace.
			reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
			// The enveloped transform drops the Signature element before digesting, so the
			// signature can later sit inside the signed root.
			reference.AddTransform(new XmlDsigExcC14NTransform());

			//Pridani reference do podepisovaciho objektu.
			signedXml.AddReference(reference);

			//Vypocte podpis.
			signedXml.ComputeSignature();

			//Ziska XML reprezentaci podpisu.
			XmlElement xmlDigitalSignature = signedXml.GetXml();

			//Pripoji podpis ke korenovemu elementu dokumentu.
			XmlNode signatureNode = xmlDoc.ImportNode (xmlDigitalSignature, true);
			// The signature becomes the last child of the root element.
			xmlDoc.DocumentElement.AppendChild(signatureNode);
				
			//Ulozi xml podpis.
			XmlTextWriter writer = new XmlTextWriter(xmlFileSign, new System.Text.UTF8Encoding(false));
			// Whitespace is preserved and no BOM is written. Any reformatting after this point
			// changes the digest and breaks verification.
			xmlDoc.WriteTo(writer);
			writer.Close();
			}
			catch (Exception e)
			{
				// Needs a UI context. The caller sees only false.
				MessageBox.Show(e.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
				noerr = false;
			}

			return noerr;
		}

		// Overí podpis v xml souboru.
		// xmlFileSign - cesta a jméno xml souboru s podpisem.
		public bool VerifyXml(string xmlFileSign)
		{
			bool noerr = true;

			try
			{
			// Dokument xml.
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;

			//Zachova bile znaky.
			xmlDoc.PreserveWhitespace = true;
			xmlDoc.Load(xmlFileSign);

			//Vytvori instanci podepisovaciho objektu.
			SignedXml signedXml = new SignedXml(xmlDoc);
 
			//Vyhleda podpis v dokumentu.
			XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");
			// Matches elements by qualified name, so a prefixed "ds:Signature" is not found.
			// Exactly one match is required.
			if (nodeList.Count <= 0) 
				throw new CryptographicException("Chyba: Dokument nebyl podepsán.");

			if (nodeList.Count >= 2) 
				throw new CryptographicException("Chyba: V dokumentu byl nalezen více než jeden podpis.");

			//Nacte informace o podpisu z dokumentu a priradi je do podepisovaciho objektu.
			signedXml.LoadXml((XmlElement)nodeList[0]);

			//Podpis musi pokryvat cely dokument.
			if (signedXml.SignedInfo.References.Count != 1 || ((Reference)signedXml.SignedInfo.References[0]).Uri != "")
				throw new CryptographicException("Chyba: Podpis nepokrývá celý dokument.");

			//Vyhleda certifikat podepisujiciho v informacich o klici.
			X509Certificate2 signerCert = null;
			// The first certificate of the first X509Data clause is used. The key comes from the
			// document itself.
			foreach (KeyInfoClause clause in signedXml.KeyInfo)
			{
				KeyInfoX509Data x509Data = clause as KeyInfoX509Data;
				if (x509Data != null && x509Data.Certificates != null && x509Data.Certificates.Count > 0)
				{
					signerCert = (X509Certificate2)x509Data.Certificates[0];
					break;
				}
			}
			// CheckSignature with false below validates the certificate chain too. A chain failure
			// returns false rather than throwing.
			if (signerCert == null)
				throw new CryptographicException("Chyba: V podpisu nebyl nalezen certifikát.");
                
			//Overi podpis i platnost certifikatu.
			noerr = signedXml.CheckSignature(signerCert, false);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
				noerr = false;
			}
		    return noerr;
		}

		private string sgnAlgorithm;
		/// <summary>
		/// Write-only. It must be set before SignXml, and only "SHA256" or "SHA512" change the
		/// digest.
		/// </summary>
		public string SignAlgorithm { set { sgnAlgorithm = value; } }
	}
}
