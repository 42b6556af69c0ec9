/*
 * Checks what the kit builds, mostly without a gateway answering. Payment requests come back as
 * forward URLs, and Kit.ForwardRequest turns their encData into hash-checked fields that the tests
 * compare one by one. Validation tests look only at the ERROR code prefix, which is followed by
 * the message from ErrorMessage.property. Verify tests build answers in the gateway's field layout
 * with Kit.Encrypt and Kit.Sha1. The log test covers daily file names, rolling past 2 MB, and one
 * log entry per call when calls run concurrently.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using static DotNetIntegrationKit_Core.Tests.Kit;

namespace DotNetIntegrationKit_Core.Tests
{
    public class RequestTests
    {
        [Fact]
        public void Settings_come_from_appsettings_in_the_current_folder()
        {
            // The current folder belongs to the whole process, so it is restored in finally. Kit
            // turns off parallel runs, so no other test sees the temporary folder meanwhile.
            string home = Directory.GetCurrentDirectory();
            string dir = Directory.CreateTempSubdirectory().FullName;
            // DALVORIOService in the JSON is read into TPSLService; the other keys map to
            // properties of the same name.
            File.WriteAllText(Path.Combine(dir, "appsettings.json"),
                "{\"AppSettings\":{\"ErrorFile\":\"e.property\",\"LogFilePath\":\"l/\",\"DALVORIOService\":\"http://127.0.0.1:9/uat\",\"IsFixedPath\":\"Y\",\"IsCustomLog\":\"N\"}}");
            try
            {
                Directory.SetCurrentDirectory(dir);
                RequestURL kit = new RequestURL();
                Assert.Equal(new[] { "e.property", "l/", "http://127.0.0.1:9/uat", "Y", "N" },
                    new[] { kit.ErrorFile, kit.LogFilePath, kit.TPSLService, kit.IsFixedPath, kit.IsCustomLog });
            }
            finally
            {
                Directory.SetCurrentDirectory(home);
            }
        }

        [Theory]
        [InlineData("http://127.0.0.1:9/uat/TokenService", "T", "https://uat.")]
        [InlineData("http://127.0.0.1:9/live/TokenService", "TNR", "https://live.")]
        public void Payment_request_returns_forward_url_with_hashed_request(string service, string type, string forward)
        {
            RequestURL kit = new RequestURL { TPSLService = service };
            string url = T17(kit, type);
            Assert.StartsWith(forward, url);
            var request = ForwardRequest(url);
            Assert.Equal(type, request["rqst_type"]);
            Assert.Equal("ORD1", request["clnt_txn_ref"]);
            Assert.Equal("10.00", request["rqst_amnt"]);
            // The kit packs item code, email, mobile, customer id and name into braces, in that
            // order.
            Assert.Equal("{itc:itc1}{email:a@b.example}{mob:9876543210}{custid:CUST9}{custname:Asha}", request["clnt_rqst_meta"]);
            // Of these two types, only TNR adds a separate cust_id field.
            Assert.Equal(type == "TNR", request.ContainsKey("cust_id"));
        }

        [Fact]
        public void Card_id_request_carries_card_id_and_customer_id()
        {
            // The key-file overload with a card id after the file name; TCI sends the card id and
            // the customer id as their own fields.
            string url = new RequestURL().SendRequest("TCI", "L1234", "ORD1", "itc1", "10.00", "INR", "CUST9", "https://shop.example/back", "", "NA",
                "FIRST_10.00_0.0", Today, "a@b.example", "9876543210", "", "Asha", KeyFile, "4242");
            var request = ForwardRequest(url);
            Assert.Equal("4242", request["card_id"]);
            Assert.Equal("CUST9", request["cust_id"]);
        }

        [Fact]
        public void Request_with_key_and_iv_adds_account_number_to_T()
        {
            // With T20's default type T, the account number 12345 goes in as accountNo.
            var request = ForwardRequest(T20(new RequestURL()));
            Assert.Equal("T", request["rqst_type"]);
            Assert.Equal("12345", request["accountNo"]);
        }

        [Fact]
        public void Card_payment_encrypts_card_details_twice()
        {
            var request = ForwardRequest(Card25(new RequestURL()));
            Assert.Equal("TWC", request["rqst_type"]);
            // The card fields are joined with '|' in the order holder name, number, month, year,
            // CVV. Both layers use the same Key and Iv.
            Assert.Equal("card_Hname=Asha Rao|card_no=4111111111111111|exp_mm=12|exp_yy=2030|card_Cvv=123",
                DecryptHex(DecryptHex(request["card_details"])));
            // A customer id of NA still produces a TWC request.
            Assert.Equal("TWC", ForwardRequest(Card25(new RequestURL(), customerId: "NA"))["rqst_type"]);
        }

        [Fact]
        public void Imps_payment_encrypts_imps_details_twice_and_otp_request_sends_otp()
        {
            RequestURL kit = new RequestURL();
            // After the customer name come mmid, mobile number and OTP, then the key and IV. The
            // type alone chooses between TWI and TIO.
            string Imps(string type) => kit.SendRequest(type, "L1234", "ORD1", "itc1", "10.00", "INR", "CUST9", "https://shop.example/back", "", "TX77",
                "FIRST_10.00_0.0", Today, "a@b.example", "9876543210", "470", "Asha", "9001234", "9876543210", "123456", Key, Iv);
            // TWI hides mmid, mobile and OTP in imps_details, encrypted twice; TIO sends
            // tpsl_txn_id and otp as plain fields.
            Assert.Equal("mmid=9001234|mob_no=9876543210|otp=123456", DecryptHex(DecryptHex(ForwardRequest(Imps("TWI"))["imps_details"])));
            var otp = ForwardRequest(Imps("TIO"));
            Assert.Equal("TX77", otp["tpsl_txn_id"]);
            Assert.Equal("123456", otp["otp"]);
        }

        [Fact]
        public void Transaction_type_goes_into_request_and_consume_skips_card()
        {
            RequestURL kit = new RequestURL();
            // Expiry and CVV are empty, so only the card number and the sub type decide whether
            // card details are required.
            string Twd(string subType, string cardNumber) => kit.SendRequest("TWD", "L1234", "ORD1", "itc1", "10.00", "INR", "CUST9", "https://shop.example/back", "", "TX77",
                "FIRST_10.00_0.0", Today, "a@b.example", "9876543210", "", "Asha", "Asha Rao", cardNumber, "", "", "", "NA", "NA", Key, Iv, "PREAUTH", subType);
            var consume = ForwardRequest(Twd("CONSUME", ""));
            Assert.Equal("PREAUTH", consume["TxnType"]);
            Assert.Equal("CONSUME", consume["TxnSubType"]);
            Assert.Equal("TX77", consume["tpsl_txn_id"]);
            // CONSUME with no card number sends no card_details. AUTH with no card number gets
            // ERROR082, the same code a five-digit card number gets.
            Assert.False(consume.ContainsKey("card_details"));
            Assert.StartsWith("ERROR082 - ", Twd("AUTH", ""));
            Assert.True(ForwardRequest(Twd("AUTH", "4111111111111111")).ContainsKey("card_details"));
        }

        [Fact]
        public void Wrong_field_returns_code_and_message_from_error_file()
        {
            // The full text is "code - message", with the message taken from the code's line in
            // ErrorMessage.property.
            Assert.Equal("ERROR003 - " + Message("ERROR003"), T17(new RequestURL(), amount: ""));
        }

        [Fact]
        public void Validation_rules_return_their_codes()
        {
            RequestURL kit = new RequestURL();
            // Each call breaks one rule: a yyyy-MM-dd date, a missing key file, S with no client
            // reference and NA as tpsl_txn_id, R with an empty tpsl_txn_id.
            Assert.StartsWith("ERROR035 - ", T17(kit, date: DateTime.Now.ToString("yyyy-MM-dd")));
            Assert.StartsWith("ERROR077 - ", T17(kit, keyFile: "Missing.property"));
            Assert.StartsWith("ERROR066 - ", T17(kit, "S", txnRef: "", tpslTxnId: "NA"));
            Assert.StartsWith("ERROR033 - ", T17(kit, "R", tpslTxnId: ""));
            // An empty key or an IV of NA each get their own code, and so does a non-digit account
            // number; a non-numeric card id gets ERROR074 in both overloads.
            Assert.StartsWith("ERROR067 - ", T20(kit, key: ""));
            Assert.StartsWith("ERROR068 - ", T20(kit, iv: "NA"));
            Assert.StartsWith("ERROR0114 - ", T20(kit, accountNo: "AB12"));
            Assert.StartsWith("ERROR082 - ", Card25(kit, "41111"));
            Assert.StartsWith("ERROR074 - ", T20(kit, "TCI", cardId: "X42"));
            Assert.StartsWith("ERROR074 - ", kit.SendRequest("TCI", "L1234", "ORD1", "itc1", "10.00", "INR", "CUST9", "https://shop.example/back", "", "NA",
                "FIRST_10.00_0.0", Today, "a@b.example", "9876543210", "", "Asha", KeyFile, "X42"));
        }

        /// <summary>
        /// Uses the gateway's answer layout, and no value contains '|' or '='.
        /// </summary>
        const string Answer = "txn_status=NOT_FOUND|txn_msg=none|txn_err_msg=none|clnt_txn_ref=ORD1|tpsl_bank_cd=NA|tpsl_txn_id=TX77|txn_amt=10.00";

        [Fact]
        public void Verify_returns_plain_answer_only_when_its_hash_matches()
        {
            RequestURL kit = new RequestURL();
            // A matching hash returns the plain text with its "|hash=" part removed, whether the
            // key comes from the file or is passed directly.
            Assert.Equal(Answer, kit.VerifyPGResponse(Encrypt(Answer + "|hash=" + Sha1(Answer)), KeyFile));
            Assert.Equal(Answer, kit.VerifyPGResponse(Encrypt(Answer + "|hash=" + Sha1(Answer)), Key, Iv));
            // Failures come back as bare codes: a wrong hash gives ERROR078, an empty hash
            // ERROR079, and text that won't decrypt ERROR080.
            Assert.Equal("ERROR078", kit.VerifyPGResponse(Encrypt(Answer + "|hash=" + Sha1("other")), KeyFile));
            Assert.Equal("ERROR079", kit.VerifyPGResponse(Encrypt(Answer + "|hash="), KeyFile));
            Assert.Equal("ERROR080", kit.VerifyPGResponse("not an answer", Key, Iv));
        }

        [Fact]
        public void Decrypt_returns_plain_answer()
        {
            // Answer carries no "|hash=" part and still comes back whole from DecryptPGResponse.
            Assert.Equal(Answer, new RequestURL().DecryptPGResponse(Encrypt(Answer), KeyFile));
        }

        [Fact]
        public void Logs_land_in_daily_files_and_roll_past_2_MB()
        {
            string dir = Directory.CreateTempSubdirectory().FullName + "/";
            // The kit's event log goes to LogFilePath in files named by day as dd-MMM-yyyy plus a
            // four-digit sequence.
            string day = dir + DateTime.Now.ToString("dd-MMM-yyyy");
            RequestURL kit = new RequestURL { LogFilePath = dir };
            T17(kit);
            Assert.Contains("3 :: Plain Request befor HASH", File.ReadAllText(day + "_0001.txt"));

            // A first file of exactly 2048 × 1024 bytes counts as full, so the next entry opens
            // _0002 and leaves _0001 at that size.
            File.WriteAllText(day + "_0001.txt", new string('x', 2048 * 1024));
            kit.WriteLogToFile(dir, "rolled", "T", "L1234", Today, "ORD1", "NA", "data");
            Assert.Equal(2048 * 1024, new FileInfo(day + "_0001.txt").Length);
            Assert.Contains("Event :- rolled", File.ReadAllText(day + "_0002.txt"));

            string[] urls = new string[160];
            using Barrier together = new Barrier(8);
            // Eight threads each take every eighth index: thread 3 takes 3, 11, … 155, and 160 / 8
            // gives 20 calls each. The barrier starts each round's eight calls together.
            Thread[] threads = Enumerable.Range(0, 8).Select(t => new Thread(() =>
            {
                for (int i = t; i < urls.Length; i += 8)
                {
                    together.SignalAndWait();
                    urls[i] = kit.SendRequest("TWD", "L1234", "ORD" + i, "itc1", "10.00", "INR", "CUST9", "https://shop.example/back", "", "TX77",
                        "FIRST_10.00_0.0", Today, "a@b.example", "9876543210", "", "Asha", "", "", "", "", "", "NA", "NA", Key, Iv, "PREAUTH", "CONSUME");
                }
            })).ToArray();
            Array.ForEach(threads, thread => thread.Start());
            Array.ForEach(threads, thread => thread.Join());
            Assert.All(urls, url => Assert.StartsWith("https://uat.", url));
            // The per-call entries go to a second file named by Today (dd-MM-yyyy). Each TWD call
            // writes SendRequest6 there once, so splitting on that text gives 161 parts for 160
            // calls.
            Assert.Equal(urls.Length, File.ReadAllText(dir + Today + ".txt").Split("SendRequest6").Length - 1);
        }
    }
}
