using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using CertControl;
using Microsoft.Win32;

namespace Examples
{
    /// <summary>
    /// Runs CertsHelper against a fresh current-user "My" store (Mono keeps it under XDG_CONFIG_HOME, pointed at a
    /// temp folder): first without the CLSID registry keys, then with them (written to Mono's registry) and a
    /// self-made certificate. Message boxes are closed by a timer.
    /// </summary>
    public static class CertControlExample
    {
        public static readonly string[] Clsids = { @"CLSID\{33FE9A3A-55F6-4B55-A473-D19A59C89E28}", @"CLSID\{03ACC284-B757-4B8F-9951-86E600D2CD06}" };
        /// <summary>How many message boxes Quiet has closed so far.</summary>
        public static int BoxesClosed { get; private set; }

        public static void Run(string[] args)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "CertControl-" + Guid.NewGuid().ToString("N"))).FullName);
            string o = null, err = null;
            foreach (string k in Clsids)
                Registry.ClassesRoot.DeleteSubKeyTree(k, false);
            Console.WriteLine("No CLSID keys: InitAx {0}, sign {1}, ReadCnFromFile {2}, ReadContentFromFile {3} \"{4}\"; message boxes closed: {5}",
                Quiet(CertsHelper.InitAx), Quiet(() => CertsHelper.sign("x", "", out o)), Quiet(() => CertsHelper.ReadCnFromFile("", "", out o, out err)),
                Quiet(() => CertsHelper.ReadContentFromFile(out o, out err)), err, BoxesClosed);

            foreach (string k in Clsids)
                Registry.ClassesRoot.CreateSubKey(k).Close();
            Console.WriteLine("CLSID keys registered: InitAx " + CertsHelper.InitAx());
            Console.WriteLine("Empty store: ReadContentFromFile {0} \"{1}\"", CertsHelper.ReadContentFromFile(out o, out err), err);

            X509Certificate2 cert = AddSelfMadeCert("Example Signer");
            Console.WriteLine("Added certificate " + cert.Subject + ", serial " + cert.SerialNumber);
            foreach (string cn in new[] { "Example Signer", "", "Nobody" })
            {
                bool ok = CertsHelper.sign("pay 100 to Bob", cn, out o);
                Console.WriteLine("sign with \"{0}\": {1}, {2}", cn, ok, ok ? "signature verifies against the text: " + Verifies(o, "pay 100 to Bob") : o);
            }
            Console.WriteLine("ReadCnFromFile: {0} \"{1}\"", CertsHelper.ReadCnFromFile("", "", out o, out err), o);
            Console.WriteLine("ReadContentFromFile: {0} \"{1}\"", CertsHelper.ReadContentFromFile(out o, out err), o);
        }

        /// <summary>Runs a call that may show a message box, closing boxes of this thread from a timer.</summary>
        public static bool Quiet(Func<bool> call)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList()) { f.Close(); BoxesClosed++; } };
            timer.Start();
            try { return call(); } finally { timer.Dispose(); }
        }

        static bool Verifies(string signed, string text)
        {
            var cms = new SignedCms();
            cms.Decode(Convert.FromBase64String(signed));
            cms.CheckSignature(true);
            return Encoding.UTF8.GetString(cms.ContentInfo.Content) == text;
        }

        /// <summary>
        /// Makes a self-signed certificate with Mono.Security (CertificateRequest is not supported on Mono) and adds it
        /// to the store. Mono's store keeps only the certificate and finds its private key in the key container named
        /// after the certificate's hash, so the key is saved there first.
        /// </summary>
        public static X509Certificate2 AddSelfMadeCert(string cn)
        {
            var rsa = new RSACryptoServiceProvider(2048);
            Assembly ms = Assembly.Load("Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            Type bt = ms.GetType("Mono.Security.X509.X509CertificateBuilder");
            object builder = Activator.CreateInstance(bt, (byte)3);
            object[] props = { "SerialNumber", Guid.NewGuid().ToByteArray(), "IssuerName", "CN=" + cn, "SubjectName", "CN=" + cn, "NotBefore", DateTime.UtcNow.AddDays(-1), "NotAfter", DateTime.UtcNow.AddYears(1), "SubjectPublicKey", rsa, "Hash", "SHA256" };
            for (int i = 0; i < props.Length; i += 2)
                bt.GetProperty((string)props[i]).SetValue(builder, props[i + 1]);
            byte[] raw = (byte[])bt.GetMethod("Sign", new[] { typeof(AsymmetricAlgorithm) }).Invoke(builder, new object[] { rsa });
            object mx = Activator.CreateInstance(ms.GetType("Mono.Security.X509.X509Certificate"), raw);
            var key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = BitConverter.ToString((byte[])mx.GetType().GetProperty("Hash").GetValue(mx)).Replace("-", "") });
            key.ImportParameters(rsa.ExportParameters(true));
            key.PersistKeyInCsp = true;
            var cert = new X509Certificate2(raw);
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(cert);
            store.Close();
            return cert;
        }
    }
}
