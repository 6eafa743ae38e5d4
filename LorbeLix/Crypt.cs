/*
 * Encrypts and decrypts byte arrays with Triple DES, using the caller's key and IV and the
 * provider's default mode and padding. Each method writes the input through a write-mode
 * CryptoStream into a MemoryStream.
 */
using System.IO;
using System.Security.Cryptography;


namespace LorbeLix
{
	//Třída pro šifrování a dešifrování dat pomocí 3 DES.
	public class Crypt 
	{
		// Šifruje data.
		public static byte[] EncryptData(byte[] desKey, byte[] desIV, byte[] byteData)
		{
			MemoryStream ms = new System.IO.MemoryStream();
			TripleDESCryptoServiceProvider csp = new TripleDESCryptoServiceProvider();
			
			CryptoStream encStream = new CryptoStream(ms, csp.CreateEncryptor(desKey, desIV), CryptoStreamMode.Write); 
			encStream.Write(byteData, 0, byteData.Length);
			// Closing the CryptoStream flushes the final padded block before the buffer is read;
			// ToArray still works on a closed MemoryStream.
			encStream.Close();
			ms.Close(); 
			return ms.ToArray();
		}

		// Dešifruje data.
		public static byte[] DecryptData(byte[] byteData, byte[] desKey, byte[] desIV)
		{
			MemoryStream ms = new System.IO.MemoryStream();
			TripleDESCryptoServiceProvider csp = new TripleDESCryptoServiceProvider();
			CryptoStream encStream = new CryptoStream(ms, csp.CreateDecryptor(desKey, desIV), CryptoStreamMode.Write);
			encStream.Write(byteData, 0, byteData.Length);
			encStream.Close(); 
			ms.Close();
			return ms.ToArray();
		}
	}


}
