/*
 * Signs data and reads certificate details through a COM certificate toolkit, and finds a matching
 * certificate in the Windows store through CAPICOM. Each public method first checks the shared
 * _bInit flag and, until it is set, calls InitAx, which confirms that two COM classes are
 * registered. After that, each call creates a new toolkit object, selects a user certificate, and
 * returns success as a bool with results and errors in out parameters. RunCmd runs a shell command
 * with no window and returns the command followed by its captured output.
 */
using System;
using CERTKITAXLib;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;

namespace CertControl
{
    /// <summary>
    /// 数字证书辅助类
    /// </summary>
    public class CertsHelper
    {
        /// <summary>
        /// Shared by all methods and set only when InitAx succeeds; it is never reset, so the
        /// registry check repeats on every call until it first passes.
        /// </summary>
        static bool _bInit = false;
        /// <summary>
        /// ActiveX注册
        /// </summary>
        /// <returns></returns>
        public static bool InitAx()
        {
            RegistryKey rkCertKitAX = Registry.ClassesRoot.OpenSubKey(@"CLSID\{33FE9A3A-55F6-4B55-A473-D19A59C89E28}\");//CERTKITAX注册标识
            RegistryKey rkCertKitAX_New = Registry.ClassesRoot.OpenSubKey(@"CLSID\{03ACC284-B757-4B8F-9951-86E600D2CD06}\");
            // Only whether each key exists is needed, so both are closed at once.
            rkCertKitAX?.Close();
            rkCertKitAX_New?.Close();
            // Both classes must be registered; if either key is missing, the user is shown a
            // message and the flag stays false, so the next call checks again.
            if (rkCertKitAX == null || rkCertKitAX_New == null)
            {
                MessageBox.Show("请使用安装目录下的RegSvr.exe程序注册交易端运行的环境");
                return false;
            }
            _bInit = true;
            return true;
        }

        /// <summary>
        /// 数字签名
        /// </summary>
        /// <param name="srcData"></param>
        /// <param name="cn"></param>
        /// <param name="oSignData"></param>
        /// <returns></returns>
        public static bool sign(string srcData, string cn, out string oSignData)
        {
            // On a failed check the message box has already been shown, so only an empty signature
            // is returned.
            if (!_bInit)
            {
                if (!InitAx())
                {
                    oSignData = "";
                    return false;
                }
            }
            CERTKITAXLib.BlockHouseClass certKit = new BlockHouseClass();
            // A null or empty cn selects a certificate without a name; otherwise the context is
            // set up for that name. These calls sit outside the try, so their exceptions reach the
            // caller.
            if (cn == null || cn.Length == 0)
                certKit.CFCA_SelectUserCerts(true);
            else
                certKit.CFCA_InitCertAppContext(true, cn);
            try
            {
                oSignData = certKit.CFCA_SignData(srcData);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the out value holds the exception text rather than a signature, so
                // callers must check the return value before using it.
                oSignData = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 通过UKEY获取本机证书文件的通用名称
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="sPwd"></param>
        /// <param name="oCn"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool ReadCnFromFile(string sFilePath, string sPwd, out string oCn, out string errMsg)
        {
            // The outer catch covers InitAx and creating the COM object, while the inner catch
            // covers reading the name; both report errors the same way.
            try
            {
                errMsg = "";
                if (!_bInit)
                {
                    if (!InitAx())
                    {
                        oCn = "";
                        return false;
                    }
                }

                CERTKITAXLib.BlockHouseClass certKit = new BlockHouseClass();
                certKit.CFCA_SelectUserCerts(true);
                try
                {
                    oCn = certKit.CFCA_GetCertCN(true);
                    return true;
                }
                catch (Exception ex)
                {
                    oCn = "";
                    errMsg = ex.Message;
                    return false;
                }
            }
            catch (Exception ex)
            {
                oCn = "";
                errMsg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 从本地证书库读取证书,通过UKEY或者加载证书文件都可以
        /// </summary>
        /// <param name="oContent"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool ReadContentFromFile(out string oContent, out string errMsg)
        {
            // The outputs are preset so that every return path leaves them defined, including the
            // early empty-name return, where errMsg stays empty.
            oContent = "";
            errMsg = "";
            try
            {
                if (!_bInit)
                {
                    if (!InitAx())
                    {
                        errMsg = "dll Register Failed";
                        return false;
                    }
                }

                CERTKITAXLib.BlockHouseClass certKit = new BlockHouseClass();
                certKit.CFCA_SelectUserCerts(true);
                string _cn = certKit.CFCA_GetCertCN(true);
                bool _bGetIt = false;
                if (_cn == null || _cn.Length == 0)
                {
                    return false;
                }
                //到此步骤代表从UKEY以及本地证书文件获取正确的证书文件,以下代码获取本地UKEY对应的证书文件
                CAPICOM.IStore Store = new CAPICOM.Store();
                // The current user's personal ("My") store holds the certificates to search.
                Store.Open(CAPICOM.CAPICOM_STORE_LOCATION.CAPICOM_CURRENT_USER_STORE, "My", CAPICOM.CAPICOM_STORE_OPEN_MODE.CAPICOM_STORE_OPEN_MAXIMUM_ALLOWED);
                CAPICOM.Certificates Certs = Store.Certificates; //获取证书
                foreach (CAPICOM.Certificate Cert in Certs)
                {
                    string _subString = Cert.GetInfo(CAPICOM.CAPICOM_CERT_INFO_TYPE.CAPICOM_CERT_INFO_SUBJECT_SIMPLE_NAME);
                    // An exact, case-sensitive match on the simple subject name is required, and
                    // the first match wins. A serial of "01AB" with subject "CN=user" gives
                    // "01AB,CN=user".
                    if (_subString.Equals(_cn))
                    {
                        _bGetIt = true;
                        oContent = Cert.SerialNumber + "," + Cert.SubjectName;
                        return true;
                    }
                }
                // This is reached only when the loop found no match.
                if (!_bGetIt)
                {
                    errMsg = "没有找到对应的证书文件!";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 运行cmd命令
        /// 不显示命令窗口
        /// </summary>
        /// <param name="strCmd"></param>
        private static string RunCmd(string strCmd)
        {
            try
            {
                string output;
                Process p = new Process();
                ProcessStartInfo start = new ProcessStartInfo("cmd.exe");
                // Shell execution must be off for standard output to be redirected.
                start.UseShellExecute = false;
                start.CreateNoWindow = true;
                start.RedirectStandardOutput = true;
                p.StartInfo = start;
                // The /c switch makes cmd exit after the command, which lets the read below
                // finish.
                start.Arguments = "/c " + strCmd;
                p.Start();
                System.IO.StreamReader reader = p.StandardOutput;//截取输出流
                // The read blocks until the process closes its output; standard error is not
                // captured.
                output = reader.ReadToEnd();//读取进程的输出
                p.Close();
                output = strCmd + "\r\n" + output;
                return output;
            }
            catch (System.Exception e)
            {
                // If starting the process fails, the exception message is returned in place of the
                // output.
                return e.Message;
            }
        }

    }
}
