/*
 * Gets an RFC 3161 timestamp token for a precomputed hash. It builds a request that asks for the
 * authority's certificate, adds a policy when one is given, and uses the current tick count as the
 * nonce. The request is posted through HttpClient with optional user and certificate credentials.
 * The response is checked against the request, and the method returns the DER-encoded token.
 */
using System;
using System.Security.Cryptography;
using System.Security.Policy;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Math;

using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Security.Certificates;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

namespace LorbeLix
{
    public class X509Utils
    {
        public static byte[] GetTimestampToken(string tsaURL, string tsaUserName, string tsaPassword,
            string tsaCertFile, string tsaCertPasswd,
            string tsaPolicy, byte[] imprint, string tsaAlgorithm,
            HttpClient.AuthType authType)
        {
            TimeStampRequestGenerator reqGen = new TimeStampRequestGenerator();
            reqGen.SetCertReq(true);
            if( tsaPolicy != null && tsaPolicy.Length > 0 ) { reqGen.SetReqPolicy(tsaPolicy); }
            BigInteger nonce = BigInteger.ValueOf(DateTime.Now.Ticks);
            // The algorithm name, such as "SHA256", is mapped to its OID. The imprint must be a
            // digest made with that algorithm.
            TimeStampRequest tsaReq = reqGen.Generate(
                System.Security.Cryptography.CryptoConfig.MapNameToOID(tsaAlgorithm), imprint, nonce);
            byte[] buf = tsaReq.GetEncoded();

            HttpClient tsaClient = new HttpClient();
            tsaClient.UrlAddress = tsaURL;
            tsaClient.UserName = tsaUserName;
            tsaClient.UserPasswd = tsaPassword;
            tsaClient.CertFile   = tsaCertFile;
            tsaClient.CertPasswd = tsaCertPasswd;
            tsaClient.ContentType = "application/timestamp-query";
            byte[] respBytes = tsaClient.Execute(buf, authType);

            TimeStampResponse tsaResp = new TimeStampResponse(respBytes);
            // Throws if the response does not match the request, for example if the nonce or
            // imprint differs.
            tsaResp.Validate(tsaReq);

            Org.BouncyCastle.Asn1.Cmp.PkiFailureInfo failure = tsaResp.GetFailInfo();
            // A missing failure info counts as success. Any other failure code raises an exception
            // that carries the status text.
            int value = (failure == null) ? 0 : failure.IntValue;
            if (value != 0) {
                throw new Exception("Neplatná odpověď TSA '" + tsaURL + "', chyba " +
                    value + ".\n" + tsaResp.GetStatusString());
            }

            TimeStampToken tsToken = tsaResp.TimeStampToken;
            // The status can be successful and still carry no token, so this case is rejected
            // separately.
            if (tsToken == null) {
                throw new Exception("TSA '" + tsaURL + "' se nepodařilo vrátit časové razítko");
            }
            return tsToken.GetEncoded();
        }
    }
}
