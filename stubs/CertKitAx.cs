// Stand-in for CERTKITAXLib, the CFCA USB-key ActiveX control (BlockHouseClass) that CertControl signs with.
// Only the members CertsHelper calls; the "key" is this machine's current-user "My" certificate store.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace CERTKITAXLib
{
    /// <summary>The USB key: binds one certificate with a private key from the current-user "My" store and signs with it.</summary>
    public class BlockHouseClass
    {
        X509Certificate2 _cert;
        string _cn;

        /// <summary>Binds the first certificate that has a private key.</summary>
        public void CFCA_SelectUserCerts(bool flag)
        {
            _cn = null;
            _cert = Find(c => true);
        }

        /// <summary>Binds the certificate (with a private key) whose common name is cn.</summary>
        public void CFCA_InitCertAppContext(bool flag, string cn)
        {
            _cn = cn;
            _cert = Find(c => c.GetNameInfo(X509NameType.SimpleName, false) == cn);
        }

        /// <summary>Signs the UTF-8 text with the bound certificate: PKCS#7 signed data holding the text, base64.</summary>
        public string CFCA_SignData(string data)
        {
            var cms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes(data)), false);
            cms.ComputeSignature(new CmsSigner(Bound()));
            return Convert.ToBase64String(cms.Encode());
        }

        /// <summary>The bound certificate's common name.</summary>
        public string CFCA_GetCertCN(bool flag)
        {
            return Bound().GetNameInfo(X509NameType.SimpleName, false);
        }

        X509Certificate2 Bound()
        {
            if (_cert == null)
                throw new CryptographicException(_cn == null ? "No certificate with a private key in the store" : "No certificate with common name " + _cn);
            return _cert;
        }

        static X509Certificate2 Find(Func<X509Certificate2, bool> match)
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (X509Certificate2 c in store.Certificates)
                    if (c.HasPrivateKey && match(c))
                        return c;
                return null;
            }
            finally { store.Close(); }
        }
    }
}
