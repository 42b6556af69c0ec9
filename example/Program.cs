// A merchant's application in short: a payment request, then a status enquiry to the gateway
// stand-in (start it first, see README) and the verified answer.
// Usage: dotnet run --project example -- <merchant transaction reference> <amount>
using System;
using System.IO;
using DotNetIntegrationKit_Core;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The shipped appsettings.json, ErrorMessage.property and Merchant.property lie beside the program.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            string txnRef = args.Length > 0 ? args[0] : "";
            string amount = args.Length > 1 ? args[1] : "";
            string today = DateTime.Now.ToString("dd-MM-yyyy");
            RequestURL kit = new RequestURL();

            string payment = kit.SendRequest("T", "L1234", txnRef, "itc1", amount, "INR", "CUST1", "https://shop.example/return", "", "NA",
                "FIRST_" + amount + "_0.0", today, "buyer@shop.example", "9876543210", "", "Buyer", "Merchant.property");
            Console.WriteLine("Payment request: " + payment);
            if (payment == null || payment.StartsWith("ERROR"))
            {
                return;
            }

            string status = kit.SendRequest("S", "L1234", txnRef, "itc1", amount, "INR", "CUST1", "", "", "NA",
                "", today, "", "", "", "", "Merchant.property");
            Console.WriteLine("Status answer: " + status);
            Console.WriteLine("Verified answer: " + kit.VerifyPGResponse(status, "Merchant.property"));
        }
    }
}
