// Stand-in for CAPICOM, the Windows COM certificate library (Store, IStore, Certificates, Certificate, CAPICOM_* enums).
// Only the members CertsHelper calls, over System.Security.Cryptography.X509Certificates.
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CAPICOM
{
    public enum CAPICOM_STORE_LOCATION { CAPICOM_CURRENT_USER_STORE = StoreLocation.CurrentUser }
    public enum CAPICOM_STORE_OPEN_MODE { CAPICOM_STORE_OPEN_MAXIMUM_ALLOWED = OpenFlags.MaxAllowed }
    public enum CAPICOM_CERT_INFO_TYPE { CAPICOM_CERT_INFO_SUBJECT_SIMPLE_NAME = X509NameType.SimpleName }

    public interface IStore
    {
        void Open(CAPICOM_STORE_LOCATION location, string name, CAPICOM_STORE_OPEN_MODE mode);
        Certificates Certificates { get; }
    }

    /// <summary>A certificate store, opened by location and name.</summary>
    public class Store : IStore
    {
        X509Store _store;

        public void Open(CAPICOM_STORE_LOCATION location, string name, CAPICOM_STORE_OPEN_MODE mode)
        {
            _store = new X509Store(name, (StoreLocation)location);
            _store.Open((OpenFlags)mode);
        }

        public Certificates Certificates
        {
            get { return new Certificates(_store.Certificates); }
        }
    }

    /// <summary>The certificates of a store.</summary>
    public class Certificates : IEnumerable
    {
        readonly List<Certificate> _list = new List<Certificate>();

        internal Certificates(X509Certificate2Collection certs)
        {
            foreach (X509Certificate2 c in certs)
                _list.Add(new Certificate(c));
        }

        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    /// <summary>One certificate: its names and serial number.</summary>
    public class Certificate
    {
        readonly X509Certificate2 _cert;

        internal Certificate(X509Certificate2 cert) { _cert = cert; }

        public string GetInfo(CAPICOM_CERT_INFO_TYPE type) { return _cert.GetNameInfo((X509NameType)type, false); }
        public string SerialNumber { get { return _cert.SerialNumber; } }
        public string SubjectName { get { return _cert.Subject; } }
    }
}
