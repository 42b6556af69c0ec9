// Stand-in for the payment gateway's token service (SOAP over HTTP on 127.0.0.1), for runs and tests:
// not the gateway. It decrypts what the kit sends with the merchant's key file, checks its hash and
// answers from the request alone. It records no payments, so it never answers that one was paid.
// Start: dotnet run --project stubs/PaymentGateway -- <port> <key file>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using TPSLAESSecurityCipher_Core;

namespace PaymentGateway
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("Gateway stand-in listening on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string keyFile)
        {
            var keys = File.ReadLines(keyFile).Select(l => l.Split('=')).Where(p => p.Length > 1).ToDictionary(p => p[0].Trim(), p => p[1].Trim());
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return; // Stop() ended the listener; IsListening may not say so yet
                    }
                    Serve(context, port, keys["lskey"], keys["lsIv"]);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        // SOAP in (getTransactionToken/getTransactionTokenRequest), SOAP out; a bare body gets a bare answer.
        private static void Serve(HttpListenerContext context, int port, string key, string iv)
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            bool soap = body.Contains("Envelope");
            string answer;
            try
            {
                if (soap)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(body);
                    body = doc.GetElementsByTagName("getTransactionTokenRequest", "*")[0].InnerText;
                }
                answer = Answer(body.Trim(), port, key, iv);
            }
            catch (Exception ex)
            {
                answer = "ERROR: " + ex.Message;
            }
            if (soap)
            {
                answer = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body><getTransactionTokenResponse>"
                    + "<getTransactionTokenReturn>" + SecurityElement.Escape(answer) + "</getTransactionTokenReturn></getTransactionTokenResponse></soapenv:Body></soapenv:Envelope>";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = soap ? "text/xml; charset=utf-8" : "application/xml";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // The request is "<AESEncrypt output>|<merchant code>~".
        private static string Answer(string request, int port, string key, string iv)
        {
            int bar = request.LastIndexOf('|');
            if (bar < 0 || !request.EndsWith("~"))
            {
                return "ERROR: the request is not <encrypted request>|<merchant code>~";
            }
            string plain;
            try
            {
                plain = TPSLAESSecurity.AESDecrypt(request.Substring(0, bar), iv, key);
            }
            catch (Exception)
            {
                return "ERROR: the request does not decrypt with the merchant's key";
            }
            int at = plain.LastIndexOf("|hash=");
            string fields = at < 0 ? plain : plain.Substring(0, at);
            if (at < 0 || Sha1(fields) != plain.Substring(at + "|hash=".Length))
            {
                return "ERROR: the request's hash does not match";
            }
            var field = fields.Split('|').Select(f => f.Split('=', 2)).ToDictionary(f => f[0], f => f.Length > 1 ? f[1] : "");
            string type = field["rqst_type"];
            if (type != "S" && type != "O" && type != "R")
            {
                return "http://127.0.0.1:" + port + "/ForwardProcessor?token=" + Sha1(fields);
            }
            string status = type == "R"
                ? "txn_status=REFUND_REFUSED|txn_msg=refund refused|txn_err_msg=no payment is recorded for this transaction"
                : "txn_status=NOT_FOUND|txn_msg=no payment recorded|txn_err_msg=this stand-in records no payments";
            string answer = status + "|clnt_txn_ref=" + field["clnt_txn_ref"] + "|tpsl_bank_cd=NA|tpsl_txn_id=" + field["tpsl_txn_id"]
                + "|txn_amt=" + field["rqst_amnt"] + "|tpsl_clnt_cd=" + request.Substring(bar + 1).TrimEnd('~') + "|txn_dt=" + field["clnt_dt_tm"];
            return TPSLAESSecurity.AESEncrypt(answer + "|hash=" + Sha1(answer), iv, key);
        }

        private static string Sha1(string text)
        {
            return GenericCheckSums.ToHexStr(GenericCheckSums.getSHA1DigestStringMS(text));
        }
    }
}
