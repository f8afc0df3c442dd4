/*
 * Makes sure a self-signed certificate for localhost exists as a PFX file and, when the ini flag
 * asks for it, is installed as a trusted root. The thumbprint kept in the ini file under
 * "localhost"/"certThumbprint" ties the two together. IsCertValid accepts a certificate only if it
 * matches that thumbprint and expires more than a day from now. CreateCertFile writes a new PFX
 * and returns the thumbprint to record. The file is checked or created and the ini updated before
 * the store is looked at; the store helpers find, remove and add root certificates in the machine
 * or the user store.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using eu.valrelio.vxo.Common;
 
using log4net;

namespace eu.valrelio.vxo.Communication {
    /// <summary>
    ///     Representation of class SSLUtils
    /// </summary>
    public class SSLUtils {
        /// <summary>
        /// Both dates are fixed when the class is first used, so each certificate created in this
        /// process gets the five-year window that starts at that moment.
        /// </summary>
        public static readonly DateTime CertValidityFrom = DateTime.Now;
        public static readonly DateTime CertValidityTo = DateTime.Now.AddYears(5);
        public const string CertFriendlyName = "VALRELIO.EU VENTA Outlook AddIn";
        public const string CertX500Params = "CN=localhost,O=VALRELIO.EU,OU=VALRELIO.EU";
        public const string InternalCertPass = "CERT_PASSWORD_PLACEHOLDER";
        public const string certFilename = "createdLocalhost.pfx";

        /// <summary>
        /// Uses the application directory plus certFilename as the path.
        /// </summary>
        public static string CheckAndCreateSelfSignedCertificate() {
            return CheckAndCreateSelfSignedCertificate(CommonUtils.ApplicationDir() + certFilename, InternalCertPass);
        }

        /// <summary> Creates a self-signed certificate if it does not yet exist. </summary>
        /// <param name="certFile"> </param>
        /// <param name="certPass"> </param>
        /// <returns> </returns>
        public static string CheckAndCreateSelfSignedCertificate(string certFile, string certPass) {

            // A blank or whitespace-only password becomes null before the PFX is opened or
            // created.
            certPass = string.IsNullOrWhiteSpace(certPass) ? null : certPass;

            bool validFile = false;
            bool alreadyExisted = false;
            // Check wether cert exists and is valid.
            if (File.Exists(certFile)) {
                alreadyExisted = true;
                // An existing file counts as valid only if its thumbprint equals the one stored in
                // the ini and it does not expire within a day; otherwise it is rewritten below.
                validFile = IsCertValid(new X509Certificate2(certFile, certPass));
            }

            // obtain certificate thumbprint stored in startup.ini file
            var thumbprint = CommonUtils.IniValue("localhost", "certThumbprint");

            // Creating the file overwrites any existing one and records its thumbprint at once, so
            // later IsCertValid calls compare against the new value.
            if (!validFile) {
                // document new certificate
                var newThumbprint = CreateCertFile(certFile, certPass);
                CommonUtils.StoreIniValue("localhost", "certThumbprint", newThumbprint);
                
            }

            //install certificate flag must be set to 1!
            if (CommonUtils.IniValue("localhost", "installCertificate") != "1")
            {                
                return certFile;
            }

            X509Certificate2 cert = null;
            string certThumbprint = CommonUtils.IniValue("localhost", "certThumbprint");
            // If the file was created from scratch while an older thumbprint was recorded, the
            // store is searched for that old thumbprint. Example: the file is missing, the ini
            // held T1 and T2 was just stored; the store entry for T1 is found, fails IsCertValid
            // against T2, is deleted, and the new file is installed.
            if (!alreadyExisted && !string.IsNullOrWhiteSpace(thumbprint))
            {
                certThumbprint = thumbprint;
            }

            // Check wether cert is installed and valid.
            var storeLocation = (CommonUtils.isAllUserInstall() ? StoreLocation.LocalMachine : StoreLocation.CurrentUser);
            cert = FindCertificate(storeLocation, StoreName.Root, X509FindType.FindByThumbprint, certThumbprint); 
            // A store copy is kept only if it matches the current ini thumbprint and is not near
            // expiry.
            if (cert != null && IsCertValid(cert)) {
                return certFile;
            }

            if (cert != null) {
                DeleteCertificate(storeLocation, StoreName.Root, cert);
            }
            InstallCertificate(storeLocation, StoreName.Root, certFile, certPass);
            return certFile;
        }

        /// <summary>
        /// Opens the store read-only and returns the first match, or null if none. validOnly is
        /// false, so expired or untrusted matches are returned too, and the store is closed on each
        /// path.
        /// </summary>
        public static X509Certificate2 FindCertificate(StoreLocation location, StoreName name, X509FindType findType, string findValue) {
            var store = new X509Store(name, location);
            try {
                store.Open(OpenFlags.ReadOnly);
                var cers = store.Certificates.Find(findType, findValue, false);
                if (cers.Count > 0) {
                    return cers[0];
                }
                return null;
            } finally {
                store.Close();
            }


        }

        /// <summary>
        /// Opens the store read-write to remove the given certificate, closing it even if removal
        /// throws.
        /// </summary>
        public static void DeleteCertificate(StoreLocation storeLocation, StoreName storeName, X509Certificate2 cert) {
            var store = new X509Store(storeName, storeLocation);
            try {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(cert);
            } finally {
                store.Close();
            }
        }

        /// <summary>
        /// Loads the certificate again from the file with its password and sets its friendly name
        /// before adding it to the store.
        /// </summary>
        private static void InstallCertificate(StoreLocation storeLocation, StoreName storeName, string certFile, string certPass) {
            var store = new X509Store(storeName, storeLocation);
            try {
                store.Open(OpenFlags.ReadWrite);
                var cert = new X509Certificate2(certFile, certPass);
                cert.FriendlyName = CertFriendlyName;
                store.Add(cert);
            } finally {
                store.Close();
            }
        }

        /// <summary>
        /// The thumbprint is taken from the PFX bytes before they are written, so a write failure
        /// throws before the caller stores it in the ini.
        /// </summary>
        private static string CreateCertFile(string certFile, string certPass)
        {
            byte[] pfxBytes = Certificate.CreateSelfSignCertificatePfx(CertX500Params, CertValidityFrom, CertValidityTo, certPass);

            var certThumbprint = new X509Certificate2(pfxBytes, certPass).Thumbprint;

            File.WriteAllBytes(certFile, pfxBytes);

            return certThumbprint;
        }

        /// <summary>
        /// Reads the ini thumbprint at call time. Example for expiry: with a NotAfter of tomorrow
        /// at 00:00 and a limit of DateTime.Today plus one day, which is that same moment, the
        /// certificate is invalid.
        /// </summary>
        private static bool IsCertValid(X509Certificate2 cert) {
            var thumbprint = cert.Thumbprint;
            var dateNotAfter = cert.NotAfter;

            // check if stored thumbprint matches the cert on disk
            var thumbprintMatch = CommonUtils.IniValue("localhost", "certThumbprint") == thumbprint;

            var validForMoreThanOneDay = dateNotAfter > DateTime.Today.AddDays(1);

            return thumbprintMatch && validForMoreThanOneDay;
        }
    }
}
