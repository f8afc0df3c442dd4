/*
 * Generates a fresh 2048-bit RSA key pair with BouncyCastle and issues a self-signed X.509 v3
 * certificate for it. The given X.500 name is both issuer and subject, and the subject alternative
 * name is the DNS name localhost. Key and certificate are then packed into a password-protected
 * PKCS#12 blob. Each call creates a new key and certificate, and nothing is kept between calls.
 */
using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace eu.valrelio.vxo.Communication {
    /// <summary>
    ///     Creates the self-signed certificate of the local web server.
    /// </summary>
    public class Certificate {
        /// <returns> the certificate with its RSA private key as PKCS#12 bytes. </returns>
        public static byte[] CreateSelfSignCertificatePfx(string x500, DateTime startTime, DateTime endTime, string password) {
            SecureRandom random = new SecureRandom();
            RsaKeyPairGenerator keyPairGenerator = new RsaKeyPairGenerator();
            keyPairGenerator.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair keyPair = keyPairGenerator.GenerateKeyPair();

            X509Name name = new X509Name(x500);
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            // The serial is the current UTC tick count, so certificates made at different moments
            // get different serials.
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            // Both validity bounds are converted to UTC, so local times are shifted by the
            // machine's offset.
            generator.SetNotBefore(startTime.ToUniversalTime());
            generator.SetNotAfter(endTime.ToUniversalTime());
            generator.SetPublicKey(keyPair.Public);
            // Non-critical extension naming localhost, the host name a TLS client checks the
            // certificate against.
            generator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(new GeneralName(GeneralName.DnsName, "localhost")));
            X509Certificate cert = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private, random));

            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            // The key is stored under the alias localhost with a chain holding only the
            // self-signed certificate.
            store.SetKeyEntry("localhost", new AsymmetricKeyEntry(keyPair.Private), new[] { new X509CertificateEntry(cert) });
            using (MemoryStream stream = new MemoryStream()) {
                // A null password is turned into the empty password before the store is written.
                store.Save(stream, (password ?? "").ToCharArray(), random);
                return stream.ToArray();
            }
        }
    }
}
