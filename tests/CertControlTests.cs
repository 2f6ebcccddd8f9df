/*
 * Drives CertsHelper's signing and certificate-reading calls against a current-user store kept in
 * a temp folder for this run, and against a ClassesRoot registry whose CLSID keys the tests delete
 * or create. The static constructor adds one self-made certificate. It then calls each helper once
 * while only the first CLSID key exists and keeps the results in one string. The other tests call
 * Register first and check signatures with SignedCms against that certificate.
 */
using System;
using System.IO;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CertControl;
using Microsoft.Win32;
using Xunit;
using Ex = Examples.CertControlExample;

namespace Tests
{
    /// <summary>
    /// CertsHelper over the stand-ins, on a fresh current-user "My" store (Mono keeps it under XDG_CONFIG_HOME, pointed
    /// at a temp folder) holding one self-made certificate with a private key. Message boxes are closed by a timer.
    /// </summary>
    public class CertControlTests
    {
        static readonly X509Certificate2 Cert;
        /// <summary>
        /// Results from before registration, comma-joined in call order, ending with the last error
        /// text and the count of boxes closed.
        /// </summary>
        static readonly string Unregistered;

        static CertControlTests()
        {
            // Set before AddSelfMadeCert, so the certificate is written into this run's own folder
            // and not into the user's store.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "CertControlTests-" + Guid.NewGuid().ToString("N"))).FullName);
            Cert = Ex.AddSelfMadeCert("Test Signer");
            // Mono's registry keeps handing out a key opened once with a trailing "\" after it is deleted, so the
            // unregistered calls run here, before any test registers: with only the first CLSID key.
            foreach (string k in Ex.Clsids)
                Registry.ClassesRoot.DeleteSubKeyTree(k, false);
            // Only this first key exists during the calls below, and the first test expects InitAx
            // to fail in that state.
            Registry.ClassesRoot.CreateSubKey(Ex.Clsids[0]).Close();
            string o = null, err = null;
            // Arguments are evaluated left to right, so the bracketed o is sign's output, read
            // before the two Read calls reuse o.
            Unregistered = string.Join(",", Ex.Quiet(CertsHelper.InitAx), Ex.Quiet(() => CertsHelper.sign("x", "Test Signer", out o)), "[" + o + "]",
                Ex.Quiet(() => CertsHelper.ReadCnFromFile("", "", out o, out err)), Ex.Quiet(() => CertsHelper.ReadContentFromFile(out o, out err)), err, Ex.BoxesClosed);
        }

        [Fact]
        public void InitAx_NeedsBothClsidKeys_ElseShowsBoxAndCallsFail()
        {
            // Four false results, an empty or null sign output, the register-failure text and four
            // closed boxes are expected.
            Assert.Equal("False,False,[],False,False,dll Register Failed,4", Unregistered);
            Register();
        }

        [Fact]
        public void Sign_ByNameOrSelected_VerifiesAgainstText_UnknownNameFails()
        {
            Register();
            foreach (string cn in new[] { "Test Signer", "" })
            {
                Assert.True(CertsHelper.sign("pay 100", cn, out string signed));
                var cms = new SignedCms();
                cms.Decode(Convert.FromBase64String(signed));
                // Passing true checks only the signature, so the self-made, untrusted certificate
                // is not chain-validated.
                cms.CheckSignature(true);
                Assert.Equal("pay 100", Encoding.UTF8.GetString(cms.ContentInfo.Content));
                Assert.Equal(Cert.Thumbprint, cms.SignerInfos[0].Certificate.Thumbprint);
            }
            // On failure the out value holds the error text, which must name the unknown signer.
            Assert.False(CertsHelper.sign("pay 100", "Nobody", out string error));
            Assert.Contains("Nobody", error);
        }

        [Fact]
        public void ReadCnFromFile_GivesSelectedCertificateName()
        {
            Register();
            Assert.True(CertsHelper.ReadCnFromFile("ignored.pfx", "pwd", out string cn, out string err));
            Assert.Equal("Test Signer", cn);
        }

        [Fact]
        public void ReadContentFromFile_GivesSerialAndSubject_EmptyStoreFails()
        {
            Register();
            Assert.True(CertsHelper.ReadContentFromFile(out string content, out string err));
            Assert.Equal(Cert.SerialNumber + ",CN=Test Signer", content);
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            // Removing the only certificate empties the store to reach the failure path; finally
            // puts it back for the other tests.
            store.Remove(Cert);
            try
            {
                Assert.False(CertsHelper.ReadContentFromFile(out content, out err));
                Assert.NotEmpty(err);
            }
            finally { store.Add(Cert); store.Close(); }
        }

        /// <summary>
        /// Creates every CLSID key, then requires InitAx to succeed; each test that calls
        /// CertsHelper starts here.
        /// </summary>
        static void Register()
        {
            foreach (string k in Ex.Clsids)
                Registry.ClassesRoot.CreateSubKey(k).Close();
            Assert.True(CertsHelper.InitAx());
        }
    }
}
