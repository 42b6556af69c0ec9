/*
 * Runs the kit against the PaymentGateway program, started in this process on a free loopback
 * port. The Gateway class fixture starts one listener for the whole test class, using the shipped
 * key file, and stops it in Dispose. Each test points a RequestURL's TPSLService at that listener
 * through Url, so status, offline and refund requests leave the kit and their encrypted answers
 * come back to VerifyPGResponse. The proxy test starts a tinyproxy process that needs basic
 * authentication and routes the same kind of call through it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;
using static DotNetIntegrationKit_Core.Tests.Kit;

namespace DotNetIntegrationKit_Core.Tests
{
    // The gateway stand-in (stubs/PaymentGateway) on a free port, with the shipped key file.
    public sealed class Gateway : IDisposable
    {
        /// <summary>
        /// FreePort runs in the field initializer, before the constructor body, so Port already
        /// holds the chosen number when Start binds to it.
        /// </summary>
        public readonly int Port = FreePort();
        private readonly HttpListener listener;

        public Gateway()
        {
            // Start reads lskey and lsIv from the key file once, relative to the current folder,
            // and then serves on a background thread until Dispose.
            listener = PaymentGateway.Program.Start(Port, KeyFile);
        }

        public string Url(string path)
        {
            return "http://127.0.0.1:" + Port + path;
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the operating system pick an unused port. Stopping the probe
            // right away frees that number for the gateway or the proxy to bind.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            // Stop makes the blocked GetContext call throw, and the serving thread's catch then
            // ends its loop.
            listener.Stop();
        }
    }

    public class GatewayTests : IClassFixture<Gateway>
    {
        private readonly Gateway gateway;

        public GatewayTests(Gateway gateway)
        {
            this.gateway = gateway;
        }

        /// <summary>
        /// None of these types is a payment request, so the gateway answers from the request alone:
        /// R gets REFUND_REFUSED, S and O get NOT_FOUND, and the client reference and tpsl_txn_id
        /// are echoed back.
        /// </summary>
        [Theory]
        [InlineData("S")]
        [InlineData("O")]
        [InlineData("R")]
        public void Status_offline_and_refund_answers_come_back_and_verify(string type)
        {
            RequestURL kit = new RequestURL { TPSLService = gateway.Url("/uat/TokenService") };
            string answer = kit.VerifyPGResponse(T17(kit, type, txnRef: "ORD-" + type, tpslTxnId: "TX77"), KeyFile);
            Assert.StartsWith(type == "R" ? "txn_status=REFUND_REFUSED" : "txn_status=NOT_FOUND", answer);
            Assert.Contains("|clnt_txn_ref=ORD-" + type + "|", answer);
            Assert.Contains("|tpsl_txn_id=TX77|", answer);
            // The gateway encrypts with the key file's values, so verifying with the explicit Key
            // and Iv succeeds only while they equal lskey and lsIv.
            Assert.Contains("|clnt_txn_ref=ORD-K" + type + "|", kit.VerifyPGResponse(T20(kit, type, txnRef: "ORD-K" + type, tpslTxnId: "TX77"), Key, Iv));
        }

        [Fact]
        public void Payment_request_to_other_service_returns_its_token_url()
        {
            // On this path the kit asks the service for a token and returns the gateway's
            // ForwardProcessor URL. A /uat/ path with type T instead yields a forward URL that the
            // kit builds itself, as RequestTests shows.
            RequestURL kit = new RequestURL { TPSLService = gateway.Url("/TokenService") };
            Assert.StartsWith(gateway.Url("/ForwardProcessor?token="), T17(kit));
            // A key unlike the file's makes the gateway fail to decrypt the request or to match
            // its hash, and the caller gets a text starting with ERROR.
            Assert.StartsWith("ERROR", T20(kit, key: "6543210987654321"));
        }

        [Fact]
        public void Service_call_goes_through_authenticating_proxy()
        {
            int port = Gateway.FreePort();
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "Port " + port + "\nListen 127.0.0.1\nTimeout 30\nAllow 127.0.0.1\nBasicAuth merchant s3cret\n");
            using Process proxy = Process.Start("tinyproxy", "-d -c " + config);
            try
            {
                // Polls up to 100 times, 50 ms apart (about 5 seconds), until the proxy accepts
                // connections.
                for (int i = 0; i < 100 && !Listening(port); i++)
                {
                    System.Threading.Thread.Sleep(50);
                }
                RequestURL kit = new RequestURL
                {
                    TPSLService = gateway.Url("/uat/TokenService"),
                    strProxyAuthReq = "Y",
                    strProxyAddress = "http://127.0.0.1:" + port,
                    strUserName = "merchant",
                    strPassword = "s3cret"
                };
                Assert.Contains("|clnt_txn_ref=ORD1|", kit.VerifyPGResponse(T17(kit, "S"), KeyFile));
                kit.strPassword = "wrong";
                // When the proxy rejects the credentials, the kit returns the bare code ERROR069,
                // with no message after it.
                Assert.Equal("ERROR069", T17(kit, "S"));
            }
            finally
            {
                proxy.Kill();
            }
        }

        /// <summary>
        /// A completed TCP connect means something accepts on the port; a SocketException means
        /// nothing does yet.
        /// </summary>
        private static bool Listening(int port)
        {
            try
            {
                using TcpClient client = new TcpClient("127.0.0.1", port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
