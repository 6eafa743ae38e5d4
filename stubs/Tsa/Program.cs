// Stands in for the time-stamping authority (an RFC 3161 time-stamp server) that LorbeLix asks when
// "Použít razítko" is checked. It makes a time-stamping key and certificate at start and answers
// each application/timestamp-query POST with a token signed by them, for the imprint, algorithm,
// nonce and policy the request carries. It listens on loopback only and asks for no login.
using System;
using System.IO;
using System.Net;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace Tsa
{
	static class Program
	{
		/// <summary>
		/// Usage: Tsa.exe [port] (8318 when left out). Serves http://127.0.0.1:port/ until stopped.
		/// </summary>
		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8318;

			RsaKeyPairGenerator keyGen = new RsaKeyPairGenerator();
			keyGen.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
			AsymmetricCipherKeyPair key = keyGen.GenerateKeyPair();

			// RFC 3161 wants the one extended key usage timeStamping, marked critical.
			X509Name name = new X509Name("CN=Tsa stand-in");
			X509V3CertificateGenerator certGen = new X509V3CertificateGenerator();
			certGen.SetSerialNumber(BigInteger.One);
			certGen.SetIssuerDN(name);
			certGen.SetSubjectDN(name);
			certGen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
			certGen.SetNotAfter(DateTime.UtcNow.AddYears(10));
			certGen.SetPublicKey(key.Public);
			certGen.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));
			X509Certificate cert = certGen.Generate(new Asn1SignatureFactory("SHA256WithRSA", key.Private));

			// The policy is used when the request names none.
			TimeStampTokenGenerator tokenGen = new TimeStampTokenGenerator(key.Private, cert, TspAlgorithms.Sha256, "2.999.1");
			tokenGen.SetCertificates(CollectionUtilities.CreateStore(new[] { cert }));
			TimeStampResponseGenerator respGen = new TimeStampResponseGenerator(tokenGen, TspAlgorithms.Allowed);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("Tsa: http://127.0.0.1:{0}/", port);

			long serial = 0;
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				HttpListenerResponse response = context.Response;
				try
				{
					if (context.Request.HttpMethod != "POST" || context.Request.ContentType != "application/timestamp-query")
					{
						response.StatusCode = 415;
					}
					else
					{
						MemoryStream body = new MemoryStream();
						context.Request.InputStream.CopyTo(body);
						TimeStampRequest request = new TimeStampRequest(body.ToArray());
						byte[] reply = respGen.Generate(request, BigInteger.ValueOf(++serial), DateTime.UtcNow).GetEncoded();
						response.ContentType = "application/timestamp-reply";
						response.OutputStream.Write(reply, 0, reply.Length);
					}
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex.Message);
					response.StatusCode = 400;
				}
				response.Close();
			}
		}
	}
}
