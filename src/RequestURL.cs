using System;
using System.Text;
using System.Security.Cryptography;  
using System.Security.Cryptography.X509Certificates;
using System.Collections.Specialized; 
using System.Data;
using System.Xml;
using TPSLAESSecurityCipher_Core;
using System.IO;
using System.Text.RegularExpressions;
using System.Net;

namespace DotNetIntegrationKit_Core
{
    /// <summary>
    /// Instance state is the configuration copied at construction, the proxy properties and the
    /// shared objReg; apart from these, each SendRequest call works only on its arguments and a
    /// fresh TransactionRequestBean.
    /// </summary>
    public class RequestURL
    {
        /// <summary>
        /// Path of a text file whose lines pair an error code with a message, such as
        /// "ERROR003=message"; every failure branch of every SendRequest overload reads it from the
        /// top to turn a validation code into text.
        /// </summary>
        public string ErrorFile;
        /// <summary>
        /// Directory prefix for all log output. Log methods return without writing when it is "" or
        /// not an existing directory. NewWriteLog appends the file name directly to it, so it needs
        /// a trailing separator: with "C:\logs" the file becomes "C:\logs&lt;date&gt;_0001.txt"
        /// inside C:\ rather than inside the logs folder.
        /// </summary>
        public string LogFilePath;
        /// <summary>
        /// Endpoint used by GenerateToken for the HTTP or SOAP POST; PG_getTransactionToken also
        /// lower-cases it and looks for "uat" or "live" to decide whether to build a redirect
        /// string locally instead of calling out.
        /// </summary>
        public string TPSLService;
        /// <summary>
        /// Read only by the constructor: "Y" in any case keeps the configured paths silently,
        /// anything else adds a "path Missing" log entry.
        /// </summary>
        public string IsFixedPath;
        /// <summary>
        /// When "Y" in any case, the key and IV taking SendRequest overloads log blank key and IV
        /// slots; the real values still go to validation and encryption.
        /// </summary>
        public string IsCustomLog;
        /// <summary>
        /// Reused by every validator; each check assigns a new pattern just before matching, so its
        /// previous content never matters.
        /// </summary>
        private Regex objReg;        
        public DataTable dt = new DataTable();
        /// <summary>
        /// Static, so log writes from every instance in the process are serialized through the same
        /// lock.
        /// </summary>
        private static readonly object objLock = new object();

        /// <summary>
        /// Copies five configuration values out of AppConfiguration and logs them. Any exception in
        /// the body is caught and discarded, so construction completes with whatever fields were
        /// assigned before the failure.
        /// </summary>
        public RequestURL()
        {
            try
            {
                // _DALVORIOService becomes TPSLService, the endpoint every outbound call uses.
                AppConfiguration objAppConfiguratio = new AppConfiguration();
                ErrorFile = objAppConfiguratio._ErrorFile;
                LogFilePath = objAppConfiguratio._LogFilePath;
                TPSLService = objAppConfiguratio._DALVORIOService;
                IsFixedPath = objAppConfiguratio._IsFixedPath;
                IsCustomLog = objAppConfiguratio._IsCustomLog;

                // True only when all five values are null or empty; a single configured value
                // sends control to the else branch.
                if ((string.IsNullOrEmpty(ErrorFile)) && (string.IsNullOrEmpty(LogFilePath)) && (string.IsNullOrEmpty(TPSLService)) && (string.IsNullOrEmpty(IsFixedPath)) && (string.IsNullOrEmpty(IsCustomLog)))
                {
                    // The configuration values travel in the event text and the first field slots
                    // of the log entry; the remaining slots are passed blank.
                    Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "ErrorFile_LogFile path Missing Web ConfigFile:: ErrorFile " + ErrorFile, " LogFilePath " + LogFilePath, " TPSLService " + TPSLService, " IsFixedPath " + IsFixedPath, " IsCustomLog " + IsCustomLog, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                }
                else
                {
                    // A null IsFixedPath reaching here throws, and the outer catch swallows it
                    // after the fields are already assigned.
                    if (IsFixedPath.ToUpper() == "Y")
                    {
                        ErrorFile = objAppConfiguratio._ErrorFile;
                        LogFilePath = objAppConfiguratio._LogFilePath;
                    }
                    else
                    {
                        // Only logs a notice; construction goes on with the same values either
                        // way.
                        Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "ErrorFile_LogFile path Missing Web ConfigFile:: ErrorFile " + ErrorFile, " LogFilePath " + LogFilePath, " TPSLService " + TPSLService, " IsFixedPath " + IsFixedPath, " IsCustomLog " + IsCustomLog, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                    }
                    // Logged on every construction that reaches the else branch, whatever
                    // IsFixedPath holds, so each new instance leaves one configuration entry.
                    Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "RequestURL_Constructor Web ConfigFile:: ErrorFile " + ErrorFile, " LogFilePath " + LogFilePath, " TPSLService " + TPSLService, " IsFixedPath " + IsFixedPath, " IsCustomLog " + IsCustomLog, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                }
            }
            catch (Exception ERR)
            {

            }
        }
        /// <summary>
        /// Loads the file at strSaveLocation into a two-column table, one row per line, with the
        /// cells taken from the pieces between strsep characters.
        /// </summary>
        private DataTable ReadTextDataDSWithoutHeader(string strFileName, string strFileType, string strSaveLocation, char strsep)
        {
            DataTable dtable = new DataTable();
            try
            {
                // A missing file yields a table with no columns and no rows, not the two-column
                // schema.
                if (!File.Exists(strSaveLocation))
                {
                    return dtable;
                }
                using (StreamReader sr = System.IO.File.OpenText(strSaveLocation))
                {
                    int counter = 0;
                    string line;
                    char c = '\0';

                    c = strsep;
                    // From here on the table has the "Key" and "value" columns, so even an empty
                    // file returns that schema.
                    dtable = CreateDataTable();
                    while ((line = sr.ReadLine()) != null)
                    {
                        // With ',' as separator the line "A,1" gives the pieces "A" and "1", which
                        // become Key and value.
                        string[] lineArray = line.Split(strsep);
                        line = "";
                        for (int i = 0; i < lineArray.Length; i++)
                        {
                            if (i == lineArray.Length - 1)
                            {
                                line = line + lineArray[i].ToString();
                            }
                            else
                            {
                                line = line + lineArray[i].ToString() + System.Convert.ToString(c);
                            }
                        }
                        string[] creditArray = line.Split(c);
                        // Two pieces fill both columns and one piece leaves value empty; three or
                        // more make Rows.Add throw, and the catch then returns the rows added
                        // before that line.
                        dtable.Rows.Add(creditArray);
                        counter++;
                    }
                    // Marks every loaded row as unchanged, so the table reports no pending edits
                    // to a caller.
                    dtable.AcceptChanges();
                    return dtable;
                }
            }
            catch (Exception ERR)
            {
                // Returns the partly filled table, so a caller cannot tell a read failure from a
                // short file.
                return dtable;
            }
        }
        /// <summary>
        /// Builds the fixed two-column schema, Key then value, that each row array is matched
        /// against by position.
        /// </summary>
        private DataTable CreateDataTable()
        {
            DataTable dtable = new DataTable();
            dtable.Columns.Add("Key");
            dtable.Columns.Add("value");
            return dtable;
        }
        //Proxy authentication required
        public string strProxyAuthReq { get; set; }
        /// <summary>
        /// Must be an absolute URI when strProxyAuthReq is "Y"; otherwise the Uri constructor in
        /// GenerateToken throws, the exception is logged and rethrown, and the caller's retry loop
        /// tries three times before giving up.
        /// </summary>
        public string strProxyAddress { get; set; }
        /// <summary>
        /// Paired with strPassword into the NetworkCredential attached to the proxy in
        /// GenerateToken.
        /// </summary>
        public string strUserName { get; set; }
        /// <summary>
        /// Only whether it is non-blank is logged; the value itself goes only into the proxy
        /// credential.
        /// </summary>
        public string strPassword { get; set; }

      //--SSL       
        public string strIgnoreSSL { get; set; }

        /// <summary>
        /// Property-file flow for request types T, S, O, R, TNR and TCI: validates, then lets
        /// getRequestUrl read the key and IV from the file at PropertyPath, hash, encrypt and send.
        /// Returns the token or response text, a "code - message" string, a fallback message, or
        /// null.
        /// </summary>
        public string SendRequest(String RequestType, String MerchantCode, String MerchantTxnRefNumber, String ITC, String Amount, String CurrencyCode, String UniqueCustomerId,
                                  String ReturnURL, String S2SReturnURL, String TPSLTxnID, String ShoppingCartDetails, String txnDate, String Email, String MobileNumber,
                                  String BankCode, String CustomerName, String PropertyPath)
        {
            // Stays null unless a branch below assigns it, so a thrown exception or an error code
            // with no entry in ErrorFile makes the method return null.
            string Request = null;
            string returnURL = null;
            string validate = null;

            try
            {
                // The entry records the caller's raw values, with PropertyPath in the last slot.
                Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "1 :: SendRequest1", RequestType, MerchantCode, MerchantTxnRefNumber, ITC, Amount, CurrencyCode, UniqueCustomerId, ReturnURL, S2SReturnURL, TPSLTxnID, ShoppingCartDetails, txnDate, Email, MobileNumber, BankCode, CustomerName, PropertyPath);

                // Each argument is upper-cased first, so "na" counts as "NA" in every check; a
                // null argument throws here and the outer catch returns null. Validation sees
                // upper-cased copies while the bean below gets the values as passed.
                validate = ValidateData(RequestType.ToUpper(), MerchantCode.ToUpper(), MerchantTxnRefNumber.ToUpper(), ITC.ToUpper(), Amount.ToUpper(), CurrencyCode.ToUpper(), UniqueCustomerId.ToUpper(), ReturnURL.ToUpper(), S2SReturnURL.ToUpper(), TPSLTxnID.ToUpper(), ShoppingCartDetails.ToUpper(), txnDate.ToUpper(), Email.ToUpper(), MobileNumber.ToUpper(), BankCode.ToUpper(), CustomerName.ToUpper(), PropertyPath);

                // Only the exact text "NOERROR" proceeds; every other value is an error code to be
                // looked up.
                if (validate == "NOERROR")
                {
                    //2_------------------------
                    TransactionRequestBean objTransactionRequestBean = new TransactionRequestBean();
                    objTransactionRequestBean.StrRequestType = RequestType;
                    objTransactionRequestBean.StrMerchantCode = MerchantCode;
                    objTransactionRequestBean.StrMerchantTxnRefNumber = MerchantTxnRefNumber;
                    objTransactionRequestBean.StrITC = ITC;
                    objTransactionRequestBean.StrAmount = Amount;
                    objTransactionRequestBean.StrCurrencyCode = CurrencyCode;
                    objTransactionRequestBean.StrUniqueCustomerId = UniqueCustomerId;
                    objTransactionRequestBean.StrReturnURL = ReturnURL;
                    objTransactionRequestBean.StrS2SReturnURL = S2SReturnURL;
                    objTransactionRequestBean.StrTPSLTxnID = TPSLTxnID;
                    objTransactionRequestBean.StrShoppingCartDetails = ShoppingCartDetails;
                    objTransactionRequestBean.txnDate = txnDate;
                    objTransactionRequestBean.StrEmail = Email;
                    objTransactionRequestBean.StrMobileNumber = MobileNumber;
                    objTransactionRequestBean.StrBankCode = BankCode;
                    objTransactionRequestBean.StrCustomerName = CustomerName;
                    objTransactionRequestBean.PropertyPath = PropertyPath;
                    // getRequestUrl reads lskey and lsIv from PropertyPath, so the file must
                    // contain both lines for the request to be encrypted and sent.
                    Request = getRequestUrl(objTransactionRequestBean);
                }
                else
                {
                    string strResult = "";
                    string strFilePath = "";

                    // A null ErrorFile makes the StreamReader constructor throw, which lands in
                    // the inner catch and yields the "Kindly provide valid" message.
                    strFilePath = ErrorFile;
                    try
                    {

                        using StreamReader objReader = new StreamReader(strFilePath);

                        // Scans ErrorFile from its first line on every failure; nothing is cached
                        // between calls.
                        while ((strResult = objReader.ReadLine()) != null)
                        {
                            StringCollection objstringCollc = new StringCollection();
                            string[] strArr = strResult.Split('=');
                            objstringCollc.AddRange(strArr);
                            // Matches when any piece of the line equals the code exactly, so
                            // "ERROR003=text" matches ERROR003, while "ERROR003 =text" does not
                            // because of the space.
                            if (objstringCollc.Contains(validate) == true)
                            {
                                // A matching line with no '=' has no second piece and throws; the
                                // inner catch then turns that into the fallback message.
                                returnURL = strArr[1].ToString().Trim();
                                if (returnURL == "" || returnURL == null)
                                {
                                    // An empty message does not stop the scan; a later matching
                                    // line can still return, otherwise this fallback text becomes
                                    // the result after the loop.
                                    returnURL = "ERROR Msg: Provide Error Messages in ErrorMessage.property file.";
                                }
                                else
                                {
                                    // With validate "ERROR003" and the line "ERROR003=Amount is
                                    // required", the caller gets "ERROR003 - Amount is required".
                                    Request = validate + " - " + returnURL;
                                    return Request;
                                }
                            }

                        }//while end

                    }

                    catch (Exception e)
                    {
                        // Get_ExceptionString keeps only the exception message, so the log entry
                        // has no stack trace.
                        string str_exception = Get_ExceptionString(e);
                        //Write Text File
                        WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                        // Replaces any earlier fallback text; this becomes the return value
                        // through the assignment after the catch.
                        returnURL = "ERROR Msg: Kindly provide valid 'ErrorMessage.property' file.";
                        //--Write Text File
                    }
                    // Null when no line matched, the fallback text when a line matched with an
                    // empty message or the file could not be read.
                    Request = returnURL;

                }//validate checking end
            }
            catch (Exception e)
            {
                string str_exception = Get_ExceptionString(e);
                //Write Text File
                WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                returnURL = "Exception occoured";
                //--Write Text File
            }
            // Returns the gateway result, the mapped error text, or null when an exception
            // occurred before anything was assigned.
            return Request;

        }
        /// <summary>
        /// Key-and-IV flow, where the caller passes the key and IV instead of a property file path;
        /// it serves the T, S, O, R, TNR, TCI and TWI paths of getRequestUrl_UsingKeyIV, and
        /// AccountNo is used only for T.
        /// </summary>
        public string SendRequest(String RequestType, String MerchantCode, String MerchantTxnRefNumber, String ITC, String Amount, String CurrencyCode, String UniqueCustomerId,
                                  String ReturnURL, String S2SReturnURL, String TPSLTxnID, String ShoppingCartDetails, String txnDate, String Email, String MobileNumber,
                                  String BankCode, String CustomerName, String CardId, String AccountNo,
                                  String IsKey, String IsIv)
        {
            //----var
            string Request = null;
            string returnURL = null;
            string validate = null;

            string LS_KEY = string.Empty;
            string LS_IV = string.Empty;

            // This runs before the try block, so a null IsCustomLog throws straight to the caller
            // instead of being logged.
            if (IsCustomLog.ToUpper() == "Y")
            {
                // Blanking affects only the log entries written below; IsKey and IsIv themselves
                // still reach validation and the bean.
                LS_KEY = "";
                LS_IV = "";
            }
            else
            {
                LS_KEY = IsKey;
                LS_IV = IsIv;
            }
            //----var

            try
            {
                // The CardId value fills the log's card slot; AccountNo is not logged.
                Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "1 :: SendRequest2", RequestType, MerchantCode, MerchantTxnRefNumber, ITC, Amount, CurrencyCode, UniqueCustomerId, ReturnURL, S2SReturnURL, TPSLTxnID, ShoppingCartDetails, txnDate, Email, MobileNumber, BankCode, CustomerName, CardId, LS_KEY, LS_IV);

                // This overload of ValidateData also requires non-blank IsKey and IsIv (ERROR067,
                // ERROR068) and checks CardId for TCI and TCC, but does not check any property
                // file.
                validate = ValidateData(RequestType.ToUpper(), MerchantCode.ToUpper(), MerchantTxnRefNumber.ToUpper(), ITC.ToUpper(), Amount.ToUpper(), CurrencyCode.ToUpper(), UniqueCustomerId.ToUpper(), ReturnURL.ToUpper(), S2SReturnURL.ToUpper(), TPSLTxnID.ToUpper(), ShoppingCartDetails.ToUpper(), txnDate.ToUpper(), Email.ToUpper(), MobileNumber.ToUpper(), BankCode.ToUpper(), CustomerName.ToUpper(), CardId, AccountNo, IsKey, IsIv);

                // Records the validation result before branching, so the log shows the code even
                // when the ErrorFile lookup later fails.
                Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "1.3 :: SendRequest strValidation:" + validate, RequestType, MerchantCode, MerchantTxnRefNumber, ITC, Amount, CurrencyCode, UniqueCustomerId, ReturnURL, S2SReturnURL, TPSLTxnID, ShoppingCartDetails, txnDate, Email, MobileNumber, BankCode, CustomerName, CardId, LS_KEY, LS_IV);

                if (validate == "NOERROR")
                {
                    // The logged fields are upper-cased copies, while the bean below receives the
                    // original values.
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "2_1 :: After ValidateData_NOERROR", RequestType.ToUpper(), MerchantCode.ToUpper(), txnDate.ToUpper(), MerchantTxnRefNumber.ToUpper(), TPSLTxnID.ToUpper(), validate);

                    //--2------------------------
                    TransactionRequestBean objTransactionRequestBean = new TransactionRequestBean();
                    objTransactionRequestBean.StrRequestType = RequestType;
                    objTransactionRequestBean.StrMerchantCode = MerchantCode;
                    objTransactionRequestBean.StrMerchantTxnRefNumber = MerchantTxnRefNumber;
                    objTransactionRequestBean.StrITC = ITC;
                    objTransactionRequestBean.StrAmount = Amount;
                    objTransactionRequestBean.StrCurrencyCode = CurrencyCode;
                    objTransactionRequestBean.StrUniqueCustomerId = UniqueCustomerId;
                    objTransactionRequestBean.StrReturnURL = ReturnURL;
                    objTransactionRequestBean.StrS2SReturnURL = S2SReturnURL;
                    objTransactionRequestBean.StrTPSLTxnID = TPSLTxnID;
                    objTransactionRequestBean.StrShoppingCartDetails = ShoppingCartDetails;
                    objTransactionRequestBean.txnDate = txnDate;
                    objTransactionRequestBean.StrEmail = Email;
                    objTransactionRequestBean.StrMobileNumber = MobileNumber;
                    objTransactionRequestBean.StrBankCode = BankCode;
                    objTransactionRequestBean.StrCustomerName = CustomerName;
                    objTransactionRequestBean.IsIv = IsIv;
                    objTransactionRequestBean.IsKey = IsKey;
                    objTransactionRequestBean.StrCardID = CardId;
                    // getRequestUrl_UsingKeyIV appends accountNo only for request type T, with
                    // "NA" sent as an empty value.
                    objTransactionRequestBean.strAccountNo = AccountNo;
                    //--------------------------

                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "2_2 :: After Values assign to TransactionRequestBean", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "Completed");


                    //03/--------UsingKeyAndIV----------------
                    Request = getRequestUrl_UsingKeyIV(objTransactionRequestBean);
                    //--------------------------    
                }
                else
                {
                    //wrong validation
                    string strResult = "";
                    string strFilePath = "";

                    strFilePath = ErrorFile;
                    try
                    {
                        using StreamReader objReader = new StreamReader(strFilePath);

                        // The same code-to-message lookup as the first overload: the first
                        // matching line with a non-empty message returns at once.
                        while ((strResult = objReader.ReadLine()) != null)
                        {
                            StringCollection objstringCollc = new StringCollection();
                            string[] strArr = strResult.Split('=');
                            objstringCollc.AddRange(strArr);
                            // Exact, case-sensitive match of the code against any piece of the
                            // '='-split line.
                            if (objstringCollc.Contains(validate) == true)
                            {
                                returnURL = strArr[1].ToString().Trim();
                                if (returnURL == "" || returnURL == null)
                                {
                                    returnURL = "ERROR Msg: Provide Error Messages in ErrorMessage.property file.";
                                }
                                else
                                {
                                    if (validate == "NOERROR")
                                    {
                                        Request = returnURL;
                                    }
                                    else
                                    {
                                        // For example "ERROR067 - message" when the key was blank.
                                        Request = validate + " - " + returnURL;
                                    }

                                    return Request;
                                }
                            }

                        }//while end

                    }

                    catch (Exception e)
                    {
                        // Unlike the other handlers, this one logs message, stack trace and inner
                        // exception together.
                        string str_exception = "Exception occoured :: Message : " + Convert.ToString(e.Message) + " :: StackTrace :" + Convert.ToString(e.StackTrace) + " :: Inner Exception :" + Convert.ToString(e.InnerException);

                        //Write Text File
                        WriteLogToFile(LogFilePath + "Exception" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                        returnURL = "ERROR Msg: Kindly provide valid 'ErrorMessage.property' file.";
                        //--Write Text File
                    }
                    // Null when no ErrorFile line matched the code.
                    Request = returnURL;

                }//validate checking end
            }
            catch (Exception e)
            {
                // Errors from validation, building, encryption or all three send attempts are
                // caught here and logged to the Exception_ file.
                string str_exception = Get_ExceptionString(e);
                //Write Text File
                WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                returnURL = "Exception occoured";
                //--Write Text File
            }
            // Null after an exception, because Request is never assigned in the catch.
            return Request;

        }

    
        /// <summary>
        /// Property-file flow with a card id: after the general checks, ValidateData_TCI checks the
        /// card id, and getRequestUrl then adds card_id and cust_id to the request.
        /// </summary>
        public string SendRequest(String RequestType, String MerchantCode, String MerchantTxnRefNumber, String ITC, String Amount, String CurrencyCode, String UniqueCustomerId,
                                 String ReturnURL, String S2SReturnURL, String TPSLTxnID, String ShoppingCartDetails, String txnDate, String Email, String MobileNumber,
                                 String BankCode, String CustomerName, String PropertyPath, String CardId)
        {
            string Request = null;
            string returnURL = null;
            string validate = null;

            try
            {
                Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "1 :: SendRequest3", RequestType, MerchantCode, MerchantTxnRefNumber, ITC, Amount, CurrencyCode, UniqueCustomerId, ReturnURL, S2SReturnURL, TPSLTxnID, ShoppingCartDetails, txnDate, Email, MobileNumber, BankCode, CustomerName, PropertyPath);

                // The first pass checks the general fields and that PropertyPath names an existing
                // file; CardId is not part of it.
                validate = ValidateData(RequestType.ToUpper(), MerchantCode.ToUpper(), MerchantTxnRefNumber.ToUpper(), ITC.ToUpper(), Amount.ToUpper(), CurrencyCode.ToUpper(), UniqueCustomerId.ToUpper(), ReturnURL.ToUpper(), S2SReturnURL.ToUpper(), TPSLTxnID.ToUpper(), ShoppingCartDetails.ToUpper(), txnDate.ToUpper(), Email.ToUpper(), MobileNumber.ToUpper(), BankCode.ToUpper(), CustomerName.ToUpper(), PropertyPath);

                if (validate == "NOERROR")
                {
                    // Unlike the first pass, this one gets RequestType as passed. It accepts only
                    // TCI and TCC, and the first pass has already rejected TCC, so any other type
                    // that reached here, such as T, now fails with ERROR002.
                    validate = ValidateData_TCI(RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, CardId.ToUpper());
                    // The second pass returns NOERROR in upper case, so the ToUpper here makes no
                    // difference to a passing result.
                    if (validate.ToUpper() == "NOERROR")
                    {
                        //2_------------------------
                        TransactionRequestBean objTransactionRequestBean = new TransactionRequestBean();
                        objTransactionRequestBean.StrRequestType = RequestType;
                        objTransactionRequestBean.StrMerchantCode = MerchantCode;
                        objTransactionRequestBean.StrMerchantTxnRefNumber = MerchantTxnRefNumber;
                        objTransactionRequestBean.StrITC = ITC;
                        objTransactionRequestBean.StrAmount = Amount;
                        objTransactionRequestBean.StrCurrencyCode = CurrencyCode;
                        objTransactionRequestBean.StrUniqueCustomerId = UniqueCustomerId;
                        objTransactionRequestBean.StrReturnURL = ReturnURL;
                        objTransactionRequestBean.StrS2SReturnURL = S2SReturnURL;
                        objTransactionRequestBean.StrTPSLTxnID = TPSLTxnID;
                        objTransactionRequestBean.StrShoppingCartDetails = ShoppingCartDetails;
                        objTransactionRequestBean.txnDate = txnDate;
                        objTransactionRequestBean.StrEmail = Email;
                        objTransactionRequestBean.StrMobileNumber = MobileNumber;
                        objTransactionRequestBean.StrBankCode = BankCode;
                        objTransactionRequestBean.StrCustomerName = CustomerName;
                        // getRequestUrl reads key and IV from this path, as in the first overload.
                        objTransactionRequestBean.PropertyPath = PropertyPath;
                        objTransactionRequestBean.StrCardID = CardId;
                        //--------------------------
                        Request = getRequestUrl(objTransactionRequestBean);
                    }
                    else
                    {
                        string strResult = "";
                        string strFilePath = "";

                        strFilePath = ErrorFile;
                        try
                        {

                            using StreamReader objReader = new StreamReader(strFilePath);

                            while ((strResult = objReader.ReadLine()) != null)
                            {
                                StringCollection objstringCollc = new StringCollection();
                                string[] strArr = strResult.Split('=');
                                objstringCollc.AddRange(strArr);
                                // Looks up the card-id code, typically ERROR074, or ERROR002 for a
                                // type this overload does not support.
                                if (objstringCollc.Contains(validate) == true)
                                {
                                    returnURL = strArr[1].ToString().Trim();
                                    if (returnURL == "" || returnURL == null)
                                    {
                                        returnURL = "ERROR Msg: Provide Error Messages in ErrorMessage.property file.";
                                    }
                                    else
                                    {
                                        // Returns at the first matching line whose message is
                                        // non-empty, such as "ERROR074 - message".
                                        Request = validate + " - " + returnURL;
                                        return Request;
                                    }
                                }

                            }//while end

                        }

                        catch (Exception e)
                        {
                            string str_exception = Get_ExceptionString(e);
                            //Write Text File
                            WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                            // Any read failure, including a missing or null ErrorFile, ends up as
                            // this fixed message.
                            returnURL = "ERROR Msg: Kindly provide valid 'ErrorMessage.property' file.";
                            //--Write Text File
                        }
                        // Null when the code appears in no line of the file.
                        Request = returnURL;

                    }//validate checking end

                }
                else
                {
                    string strResult = "";
                    string strFilePath = "";

                    strFilePath = ErrorFile;
                    try
                    {

                        using StreamReader objReader = new StreamReader(strFilePath);

                        while ((strResult = objReader.ReadLine()) != null)
                        {
                            StringCollection objstringCollc = new StringCollection();
                            string[] strArr = strResult.Split('=');
                            objstringCollc.AddRange(strArr);
                            // Same lookup for codes from the first validation pass.
                            if (objstringCollc.Contains(validate) == true)
                            {
                                returnURL = strArr[1].ToString().Trim();
                                if (returnURL == "" || returnURL == null)
                                {
                                    returnURL = "ERROR Msg: Provide Error Messages in ErrorMessage.property file.";
                                }
                                else
                                {
                                    // validate cannot be NOERROR inside this else branch, so the
                                    // result is always "code - message".
                                    if (validate == "NOERROR")
                                    {
                                        Request = returnURL;
                                    }
                                    else
                                    {
                                        Request = validate + " - " + returnURL;
                                    }
                                    return Request;
                                }
                            }

                        }//while end

                    }

                    catch (Exception e)
                    {
                        string str_exception = Get_ExceptionString(e);
                        //Write Text File
                        WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                        returnURL = "ERROR Msg: Kindly provide valid 'ErrorMessage.property' file.";
                        //--Write Text File
                    }
                    // Either the fallback text or null, depending on whether any line matched.
                    Request = returnURL;

                }//validate checking end
            }
            catch (Exception e)
            {
                // Exceptions from either validation pass or from getRequestUrl end here.
                string str_exception = Get_ExceptionString(e);
                //Write Text File
                WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                returnURL = "Exception occoured";
                //--Write Text File

            }
            // Null after an exception or an unmapped error code.
            return Request;

        }
    
        /// <summary>
        /// Card flow for the web-service types: general checks, then card field checks for TWC,
        /// TRC, TIC and TRS, then getRequestUrl_Card, which encrypts the card fields into
        /// card_details before the whole request is hashed and encrypted.
        /// </summary>
        public string SendRequest(String RequestType, String MerchantCode, String MerchantTxnRefNumber, String ITC, String Amount, String CurrencyCode, String UniqueCustomerId,
                                  String ReturnURL, String S2SReturnURL, String TPSLTxnID, String ShoppingCartDetails, String txnDate, String Email, String MobileNumber,
                                  String BankCode, String CustomerName, String CardHolderName, String CardNumber, String ExpiryMonth, String ExpiryYear, String CVV,
                                  String CardId, String AccountNo,
                                  String lsKey, String lsIv
                                  )
        {
            //----var
            string Request = null;
            string returnURL = null;
            string validate = null;

            string LS_KEY = string.Empty;
            string LS_IV = string.Empty;

            // Same log masking as the key-and-IV overload; it runs outside the try, so a null
            // IsCustomLog throws to the caller.
            if (IsCustomLog.ToUpper() == "Y")
            {
                LS_KEY = "";
                LS_IV = "";
            }
            else
            {
                LS_KEY = lsKey;
                LS_IV = lsIv;
            }
            //----var

            try
            {
                // An empty string fills the card slot, so no card data reaches this entry.
                Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "1 :: SendRequest4 TRS", RequestType, MerchantCode, MerchantTxnRefNumber, ITC, Amount, CurrencyCode, UniqueCustomerId, ReturnURL, S2SReturnURL, TPSLTxnID, ShoppingCartDetails, txnDate, Email, MobileNumber, BankCode, CustomerName, "", LS_KEY, LS_IV);

                // CardId is upper-cased here, so a null CardId throws into the outer catch. lsKey
                // and lsIv are checked for blanks (ERROR067, ERROR068).
                validate = ValidateData(RequestType.ToUpper(), MerchantCode.ToUpper(), MerchantTxnRefNumber.ToUpper(), ITC.ToUpper(), Amount.ToUpper(), CurrencyCode.ToUpper(), UniqueCustomerId.ToUpper(), ReturnURL.ToUpper(), S2SReturnURL.ToUpper(), TPSLTxnID.ToUpper(), ShoppingCartDetails.ToUpper(), txnDate.ToUpper(), Email.ToUpper(), MobileNumber.ToUpper(), BankCode.ToUpper(), CustomerName.ToUpper(), CardId.ToUpper(), AccountNo, lsKey, lsIv);

                if (validate == "NOERROR")
                {
                    // The comparison uses RequestType as passed, so a lower-case "trs" skips the
                    // card checks even though the upper-cased validation accepted it.
                    if (RequestType == "TWC" || RequestType == "TRC" || RequestType == "TIC" || RequestType == "TRS")
                    {
                        // Card holder, number, expiry and CVV are upper-cased before checking; a
                        // null among them throws into the outer catch and the method returns null.
                        validate = ValidateData_Card(RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, CardHolderName.ToUpper(), CardNumber.ToUpper(), ExpiryMonth.ToUpper(), ExpiryYear.ToUpper(), CVV.ToUpper());
                    }
                    else
                    {
                        // Types outside the card list, such as TCC, skip the card checks and go
                        // straight to the builder.
                        validate = "NOERROR";
                    }

                    //if Card Blank
                    if (validate.ToUpper() == "NOERROR")
                    {
                        //2_------------------------
                        TransactionRequestBean objTransactionRequestBean = new TransactionRequestBean();
                        objTransactionRequestBean.StrRequestType = RequestType;
                        objTransactionRequestBean.StrMerchantCode = MerchantCode;
                        objTransactionRequestBean.StrMerchantTxnRefNumber = MerchantTxnRefNumber;
                        objTransactionRequestBean.StrITC = ITC;
                        objTransactionRequestBean.StrAmount = Amount;
                        objTransactionRequestBean.StrCurrencyCode = CurrencyCode;
                        objTransactionRequestBean.StrUniqueCustomerId = UniqueCustomerId;
                        objTransactionRequestBean.StrReturnURL = ReturnURL;
                        objTransactionRequestBean.StrS2SReturnURL = S2SReturnURL;
                        objTransactionRequestBean.StrTPSLTxnID = TPSLTxnID;
                        objTransactionRequestBean.StrShoppingCartDetails = ShoppingCartDetails;
                        objTransactionRequestBean.txnDate = txnDate;
                        objTransactionRequestBean.StrEmail = Email;
                        objTransactionRequestBean.StrMobileNumber = MobileNumber;
                        objTransactionRequestBean.StrBankCode = BankCode;
                        objTransactionRequestBean.StrCustomerName = CustomerName;
                        // The card fields are not stored in the bean; they travel to
                        // getRequestUrl_Card as separate arguments.
                        objTransactionRequestBean.StrCardID = CardId;

                        //3/--------UsingKeyAndIV----------------
                        objTransactionRequestBean.IsKey = lsKey;
                        // getRequestUrl_Card uses these two values both for the card_details block
                        // and for encrypting the whole request.
                        objTransactionRequestBean.IsIv = lsIv;

                        //--------------------------

                        Request = getRequestUrl_Card(objTransactionRequestBean, CardHolderName, CardNumber, ExpiryMonth, ExpiryYear, CVV);
                    }
                    else
                    {
                        string strResult = "";
                        string strFilePath = "";

                        strFilePath = ErrorFile;
                        try
                        {

                            using StreamReader objReader = new StreamReader(strFilePath);

                            while ((strResult = objReader.ReadLine()) != null)
                            {
                                StringCollection objstringCollc = new StringCollection();
                                string[] strArr = strResult.Split('=');
                                objstringCollc.AddRange(strArr);
                                if (objstringCollc.Contains(validate) == true)
                                {
                                    // The message for a card code such as ERROR082 is taken from
                                    // the second piece and trimmed.
                                    returnURL = strArr[1].ToString().Trim();
                                    if (returnURL == "" || returnURL == null)
                                    {
                                        returnURL = "ERROR Msg: Provide Error Messages in ErrorMessage.property file.";
                                    }
                                    else
                                    {
                                        // For example "ERROR082 - message" for a card number
                                        // outside 15 to 19 characters.
                                        Request = validate + " - " + returnURL;
                                        return Request;
                                    }
                                }

                            }//while end

                        }

                        catch (Exception e)
                        {
                            // Failures reading ErrorFile are logged under " Exception " and
                            // replaced by the fixed message.
                            string str_exception = Get_ExceptionString(e);
                            //Write Text File
                            WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                            returnURL = "ERROR Msg: Kindly provide valid 'ErrorMessage.property' file.";
                            //--Write Text File
                        }
                        // Null when ErrorFile has no line for the card code.
                        Request = returnURL;

                    }//validate checking end

                }
                else
                {
                    //wrong validation
                    string strResult = "";
                    string strFilePath = "";

                    strFilePath = ErrorFile;
                    try
                    {

                        using StreamReader objReader = new StreamReader(strFilePath);

                        while ((strResult = objReader.ReadLine()) != null)
                        {
                            StringCollection objstringCollc = new StringCollection();
                            string[] strArr = strResult.Split('=');
                            objstringCollc.AddRange(strArr);
                            // Lookup for codes from the general validation pass.
                            if (objstringCollc.Contains(validate) == true)
                            {
                                returnURL = strArr[1].ToString().Trim();
                                if (returnURL == "" || returnURL == null)
                                {
                                    returnURL = "ERROR Msg: Provide Error Messages in ErrorMessage.property file.";
                                }
                                else
                                {
                                    // Returns at the first matching line with a non-empty message.
                                    Request = validate + " - " + returnURL;
                                    return Request;
                                }
                            }

                        }//while end

                    }

                    catch (Exception e)
                    {
                        // This handler logs the event as " 2 :: ValidateData " with stack trace
                        // and inner exception, rather than just the message.
                        string str_exception = "Exception occoured :: Message : " + Convert.ToString(e.Message) + " :: StackTrace :" + Convert.ToString(e.StackTrace) + " :: Inner Exception :" + Convert.ToString(e.InnerException);

                        //Write Text File
                        WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " 2 :: ValidateData ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                        returnURL = "ERROR Msg: Kindly provide valid 'ErrorMessage.property' file.";
                        //--Write Text File
                    }
                    // Fallback text or null, as in the card-code branch above.
                    Request = returnURL;

                }//validate checking end
            }
            catch (Exception e)
            {
                // Catches exceptions from validation, card checks, building and all three send
                // attempts.
                string str_exception = Get_ExceptionString(e);
                //Write Text File
                WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                returnURL = "Exception occoured";
                //--Write Text File
            }
            // Null whenever an exception stopped the flow before Request was assigned.
            return Request;

        }
        
        /// <summary>
        /// IMPS-style flow: ValidateData_TWI accepts TWI and TIO among others, TWI additionally
        /// needs bank code, MMID, registered mobile and OTP, and getRequestUrl_UsingKeyIV encrypts
        /// those three into imps_details.
        /// </summary>
        public string SendRequest(String RequestType, String MerchantCode, String MerchantTxnRefNumber, String ITC, String Amount, String CurrencyCode, String UniqueCustomerId,
                                  String ReturnURL, String S2SReturnURL, String TPSLTxnID, String ShoppingCartDetails, String txnDate, String Email, String MobileNumber,
                                  String BankCode, String CustomerName, String MMID, String RegisteredMobileNumber, String OTP,
                                  String IsKey, String IsIv)
        {
            //----var
            string Request = null;
            string returnURL = null;
            string validate = null;

            string LS_KEY = string.Empty;
            string LS_IV = string.Empty;

            // Key and IV masking only for logging; evaluated outside the try.
            if (IsCustomLog.ToUpper() == "Y")
            {
                LS_KEY = "";
                LS_IV = "";
            }
            else
            {
                LS_KEY = IsKey;
                LS_IV = IsIv;
            }
            //----var

            try
            {
                // MMID, registered mobile and OTP are not logged; the card slot is blank.
                Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "1 :: SendRequest5", RequestType, MerchantCode, MerchantTxnRefNumber, ITC, Amount, CurrencyCode, UniqueCustomerId, ReturnURL, S2SReturnURL, TPSLTxnID, ShoppingCartDetails, txnDate, Email, MobileNumber, BankCode, CustomerName, "", LS_KEY, LS_IV);

                // MMID, RegisteredMobileNumber and OTP are passed without upper-casing, unlike the
                // other fields.
                validate = ValidateData_TWI(RequestType.ToUpper(), MerchantCode.ToUpper(), MerchantTxnRefNumber.ToUpper(), ITC.ToUpper(), Amount.ToUpper(), CurrencyCode.ToUpper(), UniqueCustomerId.ToUpper(), ReturnURL.ToUpper(), S2SReturnURL.ToUpper(), TPSLTxnID.ToUpper(), ShoppingCartDetails.ToUpper(), txnDate.ToUpper(), Email.ToUpper(), MobileNumber.ToUpper(), BankCode.ToUpper(), CustomerName.ToUpper(), MMID, RegisteredMobileNumber, OTP, IsKey, IsIv);

                // On NOERROR the raw values, not the upper-cased copies, go into the bean.
                if (validate == "NOERROR")
                {
                    //2_------------------------
                    TransactionRequestBean objTransactionRequestBean = new TransactionRequestBean();
                    objTransactionRequestBean.StrRequestType = RequestType;
                    objTransactionRequestBean.StrMerchantCode = MerchantCode;
                    objTransactionRequestBean.StrMerchantTxnRefNumber = MerchantTxnRefNumber;
                    objTransactionRequestBean.StrITC = ITC;
                    objTransactionRequestBean.StrAmount = Amount;
                    objTransactionRequestBean.StrCurrencyCode = CurrencyCode;
                    objTransactionRequestBean.StrUniqueCustomerId = UniqueCustomerId;
                    objTransactionRequestBean.StrReturnURL = ReturnURL;
                    objTransactionRequestBean.StrS2SReturnURL = S2SReturnURL;
                    objTransactionRequestBean.StrTPSLTxnID = TPSLTxnID;
                    objTransactionRequestBean.StrShoppingCartDetails = ShoppingCartDetails;
                    objTransactionRequestBean.txnDate = txnDate;
                    objTransactionRequestBean.StrEmail = Email;
                    objTransactionRequestBean.StrMobileNumber = MobileNumber;
                    objTransactionRequestBean.StrBankCode = BankCode;
                    objTransactionRequestBean.StrCustomerName = CustomerName;
                    objTransactionRequestBean.IsIv = IsIv;
                    objTransactionRequestBean.IsKey = IsKey;
                    objTransactionRequestBean.MMID = MMID;
                    objTransactionRequestBean.RegisteredMobileNumber = RegisteredMobileNumber;
                    // getRequestUrl_UsingKeyIV turns "NA" in these three into empty strings before
                    // encrypting them into imps_details.
                    objTransactionRequestBean.OTP = OTP;
                    //--------------------------

                    //03/--------UsingKeyAndIV----------------
                    Request = getRequestUrl_UsingKeyIV(objTransactionRequestBean);
                    //--------------------------    

                }
                else
                {
                    string strResult = "";
                    string strFilePath = "";

                    strFilePath = ErrorFile;
                    try
                    {

                        using StreamReader objReader = new StreamReader(strFilePath);

                        while ((strResult = objReader.ReadLine()) != null)
                        {
                            StringCollection objstringCollc = new StringCollection();
                            string[] strArr = strResult.Split('=');
                            objstringCollc.AddRange(strArr);
                            // Same exact-piece match against ErrorFile lines.
                            if (objstringCollc.Contains(validate) == true)
                            {
                                returnURL = strArr[1].ToString().Trim();
                                if (returnURL == "" || returnURL == null)
                                {
                                    returnURL = "ERROR Msg: Provide Error Messages in ErrorMessage.property file.";
                                }
                                else
                                {
                                    // validate is never NOERROR inside this else branch, so this
                                    // reduces to "code - message".
                                    if (validate == "NOERROR")
                                    {
                                        Request = returnURL;
                                    }
                                    else
                                    {
                                        Request = validate + " - " + returnURL;
                                    }
                                    return Request;
                                }
                            }

                        }//while end

                    }

                    catch (Exception e)
                    {
                        string str_exception = Get_ExceptionString(e);
                        //Write Text File
                        WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                        // Read errors on ErrorFile produce this fixed text, which is returned
                        // through the assignment below.
                        returnURL = "ERROR Msg: Kindly provide valid 'ErrorMessage.property' file.";
                        //--Write Text File
                    }
                    // Null if no ErrorFile line contains the code.
                    Request = returnURL;

                }//validate checking end
            }
            catch (Exception e)
            {
                string str_exception = Get_ExceptionString(e);
                //Write Text File
                WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                returnURL = "Exception occoured";
                //--Write Text File
            }
            // Null after an exception anywhere in the try.
            return Request;

        }

 
        /// <summary>
        /// Card flow with a transaction type and sub-type: TWD takes TRS's place in the card-check
        /// list, a CONSUME sub-type skips the card checks, and both values travel in the bean to
        /// getRequestUrl_Card.
        /// </summary>
        public string SendRequest(String RequestType, String MerchantCode, String MerchantTxnRefNumber, String ITC, String Amount, String CurrencyCode, String UniqueCustomerId,
                                  String ReturnURL, String S2SReturnURL, String TPSLTxnID, String ShoppingCartDetails, String txnDate, String Email, String MobileNumber,
                                  String BankCode, String CustomerName, String CardHolderName, String CardNumber, String ExpiryMonth, String ExpiryYear, String CVV,
                                  String CardId, String AccountNo,
                                  String lsKey, String lsIv, String TxnType, String TxnSubType
                                  )
        {
            //----var
            string Request = null;
            string returnURL = null;
            string validate = null;
            
            string LS_KEY = string.Empty;
            string LS_IV = string.Empty;

            // Log masking as in the other key-and-IV overloads; evaluated before the try.
            if(IsCustomLog.ToUpper()=="Y")
            {
                LS_KEY = "";
                LS_IV = "";
            }
            else
            {
                LS_KEY = lsKey;
                LS_IV = lsIv;
            }
            //----var

            try
            {
                // This call takes the 23-argument log overload, which writes to the dated path
                // given here as well as to the rotating log.
                Write_SendRequestLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "1 :: SendRequest6", RequestType, MerchantCode, MerchantTxnRefNumber, ITC, Amount, CurrencyCode, UniqueCustomerId, ReturnURL, S2SReturnURL, TPSLTxnID, ShoppingCartDetails, txnDate, Email, MobileNumber, BankCode, CustomerName, "", LS_KEY, LS_IV, TxnType, TxnSubType);

                // The same general validation as the card overload, with key and IV required.
                validate = ValidateData(RequestType.ToUpper(), MerchantCode.ToUpper(), MerchantTxnRefNumber.ToUpper(), ITC.ToUpper(), Amount.ToUpper(), CurrencyCode.ToUpper(), UniqueCustomerId.ToUpper(), ReturnURL.ToUpper(), S2SReturnURL.ToUpper(), TPSLTxnID.ToUpper(), ShoppingCartDetails.ToUpper(), txnDate.ToUpper(), Email.ToUpper(), MobileNumber.ToUpper(), BankCode.ToUpper(), CustomerName.ToUpper(), CardId.ToUpper(), AccountNo, lsKey, lsIv);

                if (validate == "NOERROR")
                {
                    // TRS is not in this list, so a TRS request here skips the card checks; TWD is
                    // validated instead.
                    if (RequestType == "TWC" || RequestType == "TRC" || RequestType == "TIC" || RequestType == "TWD")
                    {
                        // For these four types a TxnSubType of "CONSUME" in any case leaves
                        // validate at NOERROR from the general pass; a null TxnSubType throws into
                        // the outer catch.
                        if (TxnSubType.ToUpper() != "CONSUME")
                            validate = ValidateData_Card(RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, CardHolderName.ToUpper(), CardNumber.ToUpper(), ExpiryMonth.ToUpper(), ExpiryYear.ToUpper(), CVV.ToUpper());
                    }
                    else
                    {
                        // Types outside the list, TRS and TCC among them, skip card checks.
                        validate = "NOERROR";
                    }

                    //if Card Blank
                    if (validate.ToUpper() == "NOERROR")
                    {
                        //2_------------------------
                        TransactionRequestBean objTransactionRequestBean = new TransactionRequestBean();
                        objTransactionRequestBean.StrRequestType = RequestType;
                        objTransactionRequestBean.StrMerchantCode = MerchantCode;
                        objTransactionRequestBean.StrMerchantTxnRefNumber = MerchantTxnRefNumber;
                        objTransactionRequestBean.StrITC = ITC;
                        objTransactionRequestBean.StrAmount = Amount;
                        objTransactionRequestBean.StrCurrencyCode = CurrencyCode;
                        objTransactionRequestBean.StrUniqueCustomerId = UniqueCustomerId;
                        objTransactionRequestBean.StrReturnURL = ReturnURL;
                        objTransactionRequestBean.StrS2SReturnURL = S2SReturnURL;
                        objTransactionRequestBean.StrTPSLTxnID = TPSLTxnID;
                        objTransactionRequestBean.StrShoppingCartDetails = ShoppingCartDetails;
                        objTransactionRequestBean.txnDate = txnDate;
                        objTransactionRequestBean.StrEmail = Email;
                        objTransactionRequestBean.StrMobileNumber = MobileNumber;
                        objTransactionRequestBean.StrBankCode = BankCode;
                        objTransactionRequestBean.StrCustomerName = CustomerName;
                        // TCC requests append this as card_id in getRequestUrl_Card.
                        objTransactionRequestBean.StrCardID = CardId;

                        //03/--------UsingKeyAndIV----------------
                        objTransactionRequestBean.IsKey = lsKey;
                        objTransactionRequestBean.IsIv = lsIv;
                        // getRequestUrl_Card replaces a null or empty type with "SALE" and appends
                        // TxnType only for TWD.
                        objTransactionRequestBean.strTxnType=TxnType;
                        // The sub-type is sent only when the type is "PREAUTH" in any case, and
                        // "CONSUME" suppresses the card_details block.
                        objTransactionRequestBean.strTxnsubType = TxnSubType;

                        //--------------------------

                        Request = getRequestUrl_Card(objTransactionRequestBean, CardHolderName, CardNumber, ExpiryMonth, ExpiryYear, CVV);
                    }
                    else
                    {
                        string strResult = "";
                        string strFilePath = "";

                        strFilePath = ErrorFile;
                        try
                        {

                            using StreamReader objReader = new StreamReader(strFilePath);

                            while ((strResult = objReader.ReadLine()) != null)
                            {
                                StringCollection objstringCollc = new StringCollection();
                                string[] strArr = strResult.Split('=');
                                objstringCollc.AddRange(strArr);
                                // Matches card codes such as ERROR081 to ERROR090.
                                if (objstringCollc.Contains(validate) == true)
                                {
                                    returnURL = strArr[1].ToString().Trim();
                                    if (returnURL == "" || returnURL == null)
                                    {
                                        returnURL = "ERROR Msg: Provide Error Messages in ErrorMessage.property file.";
                                    }
                                    else
                                    {
                                        // Returns "code - message" for the first matching line
                                        // with text.
                                        Request = validate + " - " + returnURL;
                                        return Request;
                                    }
                                }

                            }//while end

                        }

                        catch (Exception e)
                        {
                            string str_exception = Get_ExceptionString(e);
                            //Write Text File
                            WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                            returnURL = "ERROR Msg: Kindly provide valid 'ErrorMessage.property' file.";
                            //--Write Text File
                        }
                        // Null when the card code is not in ErrorFile.
                        Request = returnURL;

                    }//validate checking end

                }
                else
                {
                    //wrong validation
                    string strResult = "";
                    string strFilePath = "";

                    strFilePath = ErrorFile;
                    try
                    {

                        using StreamReader objReader = new StreamReader(strFilePath);

                        while ((strResult = objReader.ReadLine()) != null)
                        {
                            StringCollection objstringCollc = new StringCollection();
                            string[] strArr = strResult.Split('=');
                            objstringCollc.AddRange(strArr);
                            // Matches codes from the general pass, such as ERROR067 for a blank
                            // key.
                            if (objstringCollc.Contains(validate) == true)
                            {
                                returnURL = strArr[1].ToString().Trim();
                                if (returnURL == "" || returnURL == null)
                                {
                                    returnURL = "ERROR Msg: Provide Error Messages in ErrorMessage.property file.";
                                }
                                else
                                {
                                    // Returns at once, without reading the rest of the file.
                                    Request = validate + " - " + returnURL;
                                    return Request;
                                }
                            }

                        }//while end

                    }

                    catch (Exception e)
                    {
                        // Full diagnostic text for the log, including stack trace and inner
                        // exception.
                        string str_exception = "Exception occoured :: Message : " + Convert.ToString(e.Message) + " :: StackTrace :" + Convert.ToString(e.StackTrace) + " :: Inner Exception :" + Convert.ToString(e.InnerException);
                        //Write Text File
                        WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " 2 :: ValidateData ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                        returnURL = "ERROR Msg: Kindly provide valid 'ErrorMessage.property' file.";
                        //--Write Text File
                    }
                    // Fallback text or null.
                    Request = returnURL;

                }//validate checking end
            }
            catch (Exception e)
            {
                string str_exception = Get_ExceptionString(e);
                //Write Text File
                WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, str_exception);
                returnURL = "Exception occoured";
                //--Write Text File
            }
            // Null after an exception before assignment, otherwise the gateway result or mapped
            // error.
            return Request;

        }

        //----------Result
        private string ValidateData(String RequestType, String MerchantCode, String MerchantTxnRefNumber, String ITC, String Amount, String CurrencyCode, String UniqueCustomerId,
                                  String ReturnURL, String S2SReturnURL, String TPSLTxnID, String ShoppingCartDetails, String txnDate, String Email, String MobileNumber,
                                  String BankCode, String CustomerName, String PropertyPath)
        {
            // Checks the property-file flow's fields in a fixed order and returns the first
            // failing code, so with both MerchantCode and ITC blank the caller sees ERROR027 only.
            // Callers pass upper-cased values except PropertyPath.
            string StrReturnValid = "NOERROR";

            // A missing type is reported before anything else.
            if (RequestType == "" || RequestType == null)
            {
                return StrReturnValid = "ERROR008";
            }
            else if ((RequestType != "T") && (RequestType != "S") && (RequestType != "O") && (RequestType != "R") && (RequestType != "TNR") && (RequestType != "TCI"))
            {
                // This overload accepts only T, S, O, R, TNR and TCI; card, IMPS and TCC types get
                // ERROR002.
                return StrReturnValid = "ERROR002";
            }
            else if ((MerchantCode == "") || (MerchantCode == null) || MerchantCode == "NA")
            {
                // Compared to "NA" exactly, which catches any casing because the callers
                // upper-case the value first.
                return StrReturnValid = "ERROR027";
            }
            else if ((ITC == "") || (ITC == null) || (ITC.ToUpper() == "NA"))
            {
                // ITC is required for every request type here, status and refund included.
                return StrReturnValid = "ERROR006";
            }
            else if ((txnDate == "") || (txnDate == null) || (txnDate == "NA"))
            {
                // Blank or "NA" dates fail before the pattern check.
                return StrReturnValid = "ERROR035";
            }
            else
            {
                // Requires two-digit day 01-31, dash, two-digit month 01-12, dash, and a year from
                // 1900 to 2099; a single-digit day fails, and day 31 with month 02 passes because
                // no calendar check is made.
                objReg = new Regex("^(0[1-9]|[12][0-9]|3[01])[-](0[1-9]|1[012])[-](19|20)\\d\\d$");
                if (!objReg.IsMatch(txnDate))
                {
                    // The same code serves a blank date and a wrongly formatted one.
                    return StrReturnValid = "ERROR035";
                }
                else if (txnDate.Length > 20)
                {
                    return StrReturnValid = "ERROR035";
                }
                else
                {
                        // PropertyPath reaches here without upper-casing, so ToUpper is applied
                        // for the "NA" test.
                        if (((PropertyPath == "") || (PropertyPath == null)) || (PropertyPath.ToUpper() == "NA"))
                        {
                            return StrReturnValid = "ERROR077";
                        }
                        else
                        {
                            // File.Exists returns false for a missing file, an inaccessible one or
                            // an invalid path, and every such case becomes ERROR077.
                            bool propertyfileexist = File.Exists(PropertyPath);
                            if (propertyfileexist == false)
                            {
                                return StrReturnValid = "ERROR077";
                            }
                        }
                    // Payment requests need reference, amount, currency, return URL and cart
                    // details, checked in that order.
                    if (RequestType == "T")//T
                    {
                        if (((MerchantTxnRefNumber == "") || (MerchantTxnRefNumber == null)) || (MerchantTxnRefNumber == "NA"))
                        {
                            return StrReturnValid = "ERROR072";
                        }
                        if (((Amount == "") || (Amount == null)) || (Amount == "NA"))
                        {
                            return StrReturnValid = "ERROR003";
                        }
                        if (((CurrencyCode == "") || (CurrencyCode == null)) || (CurrencyCode == "NA"))
                        {
                            return StrReturnValid = "ERROR005";
                        }
                        if (((ReturnURL == "") || (ReturnURL == null)) || (ReturnURL == "NA"))
                        {
                            return StrReturnValid = "ERROR009";
                        }
                        // The cart check is last, so ERROR023 appears only when the other T fields
                        // are present.
                        if (((ShoppingCartDetails == "") || (ShoppingCartDetails == null)) || (ShoppingCartDetails == "NA"))
                        {
                            return StrReturnValid = "ERROR023";
                        }
                    }
                    else if ((RequestType == "S") || (RequestType == "O")) // Status Enquiry
                    {
                        // Status and offline enquiries need at least one identifier: a blank
                        // reference passes if TPSLTxnID is set, and ERROR066 comes only when both
                        // are blank or "NA".
                        if (((MerchantTxnRefNumber == "") || (MerchantTxnRefNumber == null)) || (MerchantTxnRefNumber == "NA"))
                        {
                            if (((TPSLTxnID == "") || (TPSLTxnID == null)) || (TPSLTxnID == "NA"))
                            {
                                return StrReturnValid = "ERROR066";
                            }
                        }
                    }
                    else if (RequestType == "R") //refund
                    {
                        // Refunds need an amount and the gateway transaction id; the merchant
                        // reference is not required.
                        if (((Amount == "") || (Amount == null)) || (Amount.ToUpper() == "NA"))
                        {
                            return StrReturnValid = "ERROR003";
                        }
                        if (((TPSLTxnID == "") || (TPSLTxnID == null)) || (TPSLTxnID == "NA"))
                        {
                            return StrReturnValid = "ERROR033";
                        }
                    }
                    else if ((RequestType == "TNR") || (RequestType == "TCI"))
                    {
                        // Both customer-bound types need a customer id; the card id for TCI is
                        // checked later by ValidateData_TCI.
                        if (((UniqueCustomerId == "") || (UniqueCustomerId == null)) || (UniqueCustomerId.ToUpper() == "NA"))
                        {
                            return StrReturnValid = "ERROR075";
                        }
                    }



                    //-----------------------------

                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " 2 :: ValidateData ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, StrReturnValid);
                    // Only a passing result is logged, because every failing rule returns before
                    // the log call.
                    return StrReturnValid;
                }

            }
        }
        //--Ext_Int
        private string ValidateData(String RequestType, String MerchantCode, String MerchantTxnRefNumber, String ITC, String Amount, String CurrencyCode, String UniqueCustomerId,
                                  String ReturnURL, String S2SReturnURL, String TPSLTxnID, String ShoppingCartDetails, String txnDate, String Email, String MobileNumber,
                                  String BankCode, String CustomerName, String CardId, String AccountNo,
                                  String IsKey, String IsIv)
        {
           // Logs entry before any check, so a validation that fails early still leaves this
           // trace.
           WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " 1_2 :: ValidateData TRS", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, "");

            // Same first-failure-wins contract as the property-file overload, extended with the
            // card, key and IV rules.
            string StrReturnValid = "NOERROR";

            if (RequestType == "" || RequestType == null)
            {
                return StrReturnValid = "ERROR008";
            }
            else if ((RequestType != "T")
                && (RequestType != "S")
                && (RequestType != "O")
                && (RequestType != "R")
                && (RequestType != "TNR")
                && (RequestType != "TCI")
                && (RequestType != "TWC")
                && (RequestType != "TRC")
                && (RequestType != "TCC")
                && (RequestType != "TIC")
                && (RequestType != "TWD")
                && (RequestType != "TRS")
                 )
            {
                // Adds TWC, TRC, TCC, TIC, TWD and TRS to the base types; TWI and TIO are handled
                // only by ValidateData_TWI.
                return StrReturnValid = "ERROR002";
            }
            else if ((MerchantCode == "") || (MerchantCode == null) || MerchantCode == "NA")
            {
                return StrReturnValid = "ERROR027";
            }
            else if ((ITC == "") || (ITC == null) || (ITC.ToUpper() == "NA"))
            {
                return StrReturnValid = "ERROR006";
            }
            else
            {
                // TIC's own fields are checked before the date, so a TIC request with both a blank
                // server-to-server URL and a bad date reports ERROR022.
                if (RequestType == "TIC")
                {
                    //return URL
                    if ((S2SReturnURL == "") || (S2SReturnURL == null) || (S2SReturnURL.ToUpper() == "NA"))
                    {
                        // Only TIC requires the server-to-server return URL.
                        return StrReturnValid = "ERROR022";
                    }
                    //ShoppingCartDetails checking
                    if ((ShoppingCartDetails == "") || (ShoppingCartDetails == null) || (ShoppingCartDetails == "NA"))
                    {
                        return StrReturnValid = "ERROR023";
                    }

                    //mob checking
                    if ((MobileNumber == "") || (MobileNumber == null) || (MobileNumber == "NA"))
                    {
                        // TIC needs a mobile number; this code differs in form from the
                        // three-digit codes used elsewhere.
                        return StrReturnValid = "ERROR0104";
                    }
                }

                // Date rules apply to every type in this overload.
                if ((txnDate == "") || (txnDate == null) || (txnDate == "NA"))
                {
                    return StrReturnValid = "ERROR035";
                }
                else
                {
                    // Same dd-MM-yyyy pattern with a 1900-2099 year as the property-file overload.
                    objReg = new Regex("^(0[1-9]|[12][0-9]|3[01])[-](0[1-9]|1[012])[-](19|20)\\d\\d$");
                    if (!objReg.IsMatch(txnDate))
                    {
                        return StrReturnValid = "ERROR035";
                    }
                    else if (txnDate.Length > 20)
                    {
                        return StrReturnValid = "ERROR035";
                    }
                    else
                    {
                        // Key and IV are passed without upper-casing, so ToUpper is used only for
                        // the "NA" test; the key is checked before the IV.
                        if ((IsKey == "") || (IsKey == null) || (IsKey.ToUpper() == "NA"))
                        {
                            return StrReturnValid = "ERROR067";
                        }
                        else if ((IsIv == "") || (IsIv == null) || (IsIv.ToUpper() == "NA"))
                        {
                            // The IV check is reached only when the key is present.
                            return StrReturnValid = "ERROR068";
                        }
                        
                        //------------------------------------------

                        if (RequestType == "T" || RequestType == "TRS")//T//WS
                        {
                            // T and TRS share reference, amount, currency and return-URL checks.
                            if (((MerchantTxnRefNumber == "") || (MerchantTxnRefNumber == null)) || (MerchantTxnRefNumber == "NA"))
                            {
                                return StrReturnValid = "ERROR072";
                            }
                            if (((Amount == "") || (Amount == null)) || (Amount == "NA"))
                            {
                                return StrReturnValid = "ERROR003";
                            }
                            if (((CurrencyCode == "") || (CurrencyCode == null)) || (CurrencyCode == "NA"))
                            {
                                return StrReturnValid = "ERROR005";
                            }
                            if (((ReturnURL == "") || (ReturnURL == null)) || (ReturnURL == "NA"))
                            {
                                return StrReturnValid = "ERROR009";
                            }
                            // Only T requires cart details and, when given, checks the account
                            // number.
                            if (RequestType == "T")
                            {
                                if (((ShoppingCartDetails == "") || (ShoppingCartDetails == null)) || (ShoppingCartDetails == "NA"))
                                {
                                    return StrReturnValid = "ERROR023";
                                }
                                // An absent account number is allowed; only a supplied one is
                                // checked.
                                if ((AccountNo != "") && (AccountNo != null) && (AccountNo != "NA"))
                                {
                                    // The pattern checks only the first character, so "4X" passes
                                    // while "X4" fails with ERROR0114.
                                    objReg = new Regex("^([0-9])");
                                    if (!objReg.IsMatch(AccountNo))
                                    {
                                        return StrReturnValid = "ERROR0114";
                                    }
                                }
                            }
                            // TRS additionally requires a bank code.
                            if (RequestType == "TRS")
                            {
                                if (((BankCode == "") || (BankCode == null)) || (BankCode == "NA"))
                                {
                                    return StrReturnValid = "ERROR039";
                                }
                            }
                        }
                        else if ((RequestType == "S") || (RequestType == "O")) // Status Enquiry
                        {
                            // As in the property-file overload, a blank reference passes if
                            // TPSLTxnID is set.
                            if ((((MerchantTxnRefNumber == "") || (MerchantTxnRefNumber == null)) || (MerchantTxnRefNumber == "NA")))
                            {
                                if (((TPSLTxnID == "") || (TPSLTxnID == null)) || (TPSLTxnID == "NA"))
                                {
                                    return StrReturnValid = "ERROR066";
                                }
                            }
                        }
                        
                        else if ((RequestType == "R")) //refund
                        {
                            // Refund needs both amount and gateway transaction id.
                            if (((Amount == "") || (Amount == null)) || (Amount.ToUpper() == "NA"))
                            {
                                return StrReturnValid = "ERROR003";
                            }
                            if (((TPSLTxnID == "") || (TPSLTxnID == null)) || (TPSLTxnID == "NA"))
                            {
                                return StrReturnValid = "ERROR033";
                            }
                        }
                        else if ((RequestType == "TNR") || (RequestType == "TCI") || (RequestType == "TRC") || (RequestType == "TCC") || (RequestType == "TIC") || (RequestType == "TRS"))
                        {
                            // Reached only by types not taken by the earlier T/TRS, S/O and R
                            // branches.
                            if (((UniqueCustomerId == "") || (UniqueCustomerId == null)) || (UniqueCustomerId.ToUpper() == "NA"))
                            {
                                return StrReturnValid = "ERROR075";
                            }
                        }
                        // A separate if, so TCI and TCC run this card-id check after the
                        // customer-id branch above.
                        if ((RequestType == "TCI") || (RequestType == "TCC"))
                        {
                            //cardid validation
                            if (((CardId == "") || (CardId == null)) || (CardId == "NA"))
                            {
                                return StrReturnValid = "ERROR074";
                            }
                            // Only the first character must be a digit.
                            objReg = new Regex("^([0-9])");
                            if (!objReg.IsMatch(CardId))
                            {
                                return StrReturnValid = "ERROR074";
                            }
                            // Card ids longer than 50 characters are rejected with the same code
                            // as blank ones.
                            if (CardId.Length > 50)
                            {
                                return StrReturnValid = "ERROR074";
                            }
                        }

                        // Only passing validations are logged from this overload.
                        WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " 2 :: ValidateData TRS", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, StrReturnValid);
                        return StrReturnValid;
                    }
                }

            }

        }//Function
        /// <summary>
        /// Second-pass check for the property-file card-id overload: the type must be TCI or TCC as
        /// passed, and the card id must be present, start with a digit and be at most 50
        /// characters; the first failure returns its code.
        /// </summary>
        private string ValidateData_TCI(String RequestType, String MerchantCode, String txnDate, String MerchantTxnRefNumber, String TPSLTxnID, String CardId)
        {
            string StrReturnValid = "NOERROR";

            // The comparison is case-sensitive, so "tci" fails with ERROR002.
            if (RequestType != "TCI" && RequestType != "TCC")
            {
                return StrReturnValid = "ERROR002";
            }
            else
            {
                // Blank, null or "NA" card ids give ERROR074.
                if (((CardId == "") || (CardId == null)) || (CardId == "NA"))
                {
                    return StrReturnValid = "ERROR074";
                }
                // Only the first character is checked, so "9abc" passes.
                objReg = new Regex("^([0-9])");
                if (!objReg.IsMatch(CardId))
                {
                    return StrReturnValid = "ERROR074";
                }
                // A 51-character id fails; 50 passes.
                if (CardId.Length > 50)
                {
                    return StrReturnValid = "ERROR074";
                }

                // Logged with event " 2 A:: ValidateData TCI " on success only.
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " 2 A:: ValidateData TCI ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, StrReturnValid);
                return StrReturnValid;
            }

        }
        /// <summary>
        /// Validation for the IMPS-style overload. Unlike the other variants it checks key and IV
        /// before ITC and requires extra numeric fields only for TWI; the first failing rule
        /// returns its code.
        /// </summary>
        private string ValidateData_TWI(String RequestType, String MerchantCode, String MerchantTxnRefNumber, String ITC, String Amount, String CurrencyCode, String UniqueCustomerId,
                                String ReturnURL, String S2SReturnURL, String TPSLTxnID, String ShoppingCartDetails, String txnDate, String Email, String MobileNumber,
                                String BankCode, String CustomerName, String MMID, String RegisteredMobileNumber, String OTP,
                                String IsKey, String IsIv)
        {
            // All failures return at once; only success reaches the log at the end.
            string StrReturnValid = "NOERROR";
            if (RequestType == "" || RequestType == null)
            {
                return StrReturnValid = "ERROR008";
            }
            else if ((RequestType != "T")
                   && (RequestType != "S")
                   && (RequestType != "O")
                   && (RequestType != "R")
                   && (RequestType != "TNR")
                   && (RequestType != "TCI")
                   && (RequestType != "TWC")
                   && (RequestType != "TRC")
                   && (RequestType != "TCC")
                   && (RequestType != "TWI")
                   && (RequestType != "TIC")
                    && (RequestType != "TIO")
                )
            {
                // Accepts TWI and TIO but not TWD or TRS, unlike the general overload.
                return StrReturnValid = "ERROR002";
            }
            else if ((MerchantCode == "") || (MerchantCode == null) || MerchantCode == "NA")
            {
                // MerchantCode is compared to "NA" exactly, relying on the caller's upper-casing.
                return StrReturnValid = "ERROR027";
            }
            else if ((txnDate == "") || (txnDate == null) || (txnDate == "NA"))
            {
                // The date is checked before key, IV and ITC here.
                return StrReturnValid = "ERROR035";
            }
            else
            {

                //---start datevalidation               
                if ((txnDate != "") || (txnDate != null) || (txnDate != "NA"))
                {
                    // Same dd-MM-yyyy pattern with a 1900-2099 year.
                    objReg = new Regex("^(0[1-9]|[12][0-9]|3[01])[-](0[1-9]|1[012])[-](19|20)\\d\\d$");

                    if (!objReg.IsMatch(txnDate))
                    {
                        return StrReturnValid = "ERROR035";
                    }

                    if (txnDate.Length > 20)
                    {
                        return StrReturnValid = "ERROR035";
                    }
                }
                //---end datevalidation

                if ((IsKey == "") || (IsKey == null) || (IsKey.ToUpper() == "NA"))
                {
                    // With both ITC and key blank this reports ERROR067, because ITC is checked
                    // after key and IV in this variant.
                    return StrReturnValid = "ERROR067";
                }
                else if ((IsIv == "") || (IsIv == null) || (IsIv.ToUpper() == "NA"))
                {
                    return StrReturnValid = "ERROR068";
                }

                //---end validation

                if ((ITC == "") || (ITC == null) || (ITC.ToUpper() == "NA"))
                {
                    // ITC is still required for every accepted type, TIO included.
                    return StrReturnValid = "ERROR006";
                }

                // Only TWI gets the payment and IMPS field checks; TIO and the other accepted
                // types pass with the common checks alone.
                if (RequestType == "TWI")
                {
                    //MerchantTxnRefNumber
                    if (((MerchantTxnRefNumber == "") || (MerchantTxnRefNumber == null)) || (MerchantTxnRefNumber == "NA"))
                    {
                        return StrReturnValid = "ERROR072";
                    }
                    //Amount  
                    if (((Amount == "") || (Amount == null)) || (Amount == "NA"))
                    {
                        return StrReturnValid = "ERROR003";
                    }
                    //CurrencyCode
                    if (((CurrencyCode == "") || (CurrencyCode == null)) || (CurrencyCode == "NA"))
                    {
                        return StrReturnValid = "ERROR005";
                    }
                    //ReturnURL
                    if (((ReturnURL == "") || (ReturnURL == null)) || (ReturnURL == "NA"))
                    {
                        return StrReturnValid = "ERROR009";
                    }
                    // A blank bank code is rejected before the digit check below.
                    if (((BankCode == "") || (BankCode == null)) || (BankCode.ToUpper() == "NA"))
                    {
                        return StrReturnValid = "ERROR039";
                    }

                    if ((BankCode != "") || (BankCode != null) || (BankCode.ToUpper() != "NA"))
                    {
                        // The digit test runs for every value that got past the emptiness check
                        // above, and only its first character must be a digit.
                        objReg = new Regex("^([0-9])");
                        if (!objReg.IsMatch(BankCode))
                        {
                            return StrReturnValid = "ERROR039";
                        }
                    }
                    //mmid
                    if (((MMID == "") || (MMID == null)) || (MMID == "NA"))
                    {
                        // MMID uses its own code, ERROR0103, both when blank and when it does not
                        // start with a digit.
                        return StrReturnValid = "ERROR0103";
                    }

                    if ((MMID != "") || (MMID != null) || (MMID.ToUpper() != "NA"))
                    {
                        // First-character digit check, as for the bank code.
                        objReg = new Regex("^([0-9])");
                        if (!objReg.IsMatch(MMID))
                        {
                            return StrReturnValid = "ERROR0103";
                        }
                    }

                    //RegisteredMobileNumber
                    if (((RegisteredMobileNumber == "") || (RegisteredMobileNumber == null)) || (RegisteredMobileNumber == "NA"))
                    {
                        // A blank registered mobile and one not starting with a digit share
                        // ERROR0104.
                        return StrReturnValid = "ERROR0104";
                    }

                    if ((RegisteredMobileNumber != "") || (RegisteredMobileNumber != null) || (RegisteredMobileNumber.ToUpper() != "NA"))
                    {
                        objReg = new Regex("^([0-9])");
                        if (!objReg.IsMatch(RegisteredMobileNumber))
                        {
                            return StrReturnValid = "ERROR0104";
                        }
                    }

                    //OTP                
                    if (((OTP == "") || (OTP == null)) || (OTP == "NA"))
                    {
                        // OTP is required for TWI and must start with a digit, else ERROR0105.
                        return StrReturnValid = "ERROR0105";
                    }

                    if ((OTP != "") || (OTP != null) || (OTP.ToUpper() != "NA"))
                    {
                        objReg = new Regex("^([0-9])");
                        if (!objReg.IsMatch(OTP))
                        {
                            return StrReturnValid = "ERROR0105";
                        }
                    }


                }
                // Logged on success only, with the passed RequestType.
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " 2 :: ValidateData ", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, StrReturnValid);
                return StrReturnValid;

            }

        }//Function_TWI
        /// <summary>
        /// Card field checks used by the card flows: the type must be TWC, TRC, TCC, TIC, TWD or
        /// TRS, the holder name and number are required, and an empty expiry month, expiry year or
        /// CVV is allowed while "0" or "NA" is rejected. The first failure returns its code.
        /// </summary>
        private string ValidateData_Card(String RequestType, String MerchantCode, String txnDate, String MerchantTxnRefNumber, String TPSLTxnID, String CardHolderName,
                             String CardNumber, String ExpiryMonth, String ExpiryYear, String CVV)
        {
            string StrReturnValid = "NOERROR";

            // Callers pass RequestType as given, so the list comparison is case-sensitive.
            if (RequestType != "TWC"
                && RequestType != "TRC"
                && RequestType != "TCC"
                && RequestType != "TIC"
                && RequestType != "TWD"
                && RequestType != "TRS")
            {
                return StrReturnValid = "ERROR002";
            }
            else
            {
                //Card
                //CardHolderName

                if (((CardHolderName == "") || (CardHolderName == null)) || (CardHolderName == "NA"))
                {
                    // Holder name must be present; its content is not otherwise checked.
                    return StrReturnValid = "ERROR081";
                }

                //CardNumber
                if (((CardNumber == "") || (CardNumber == null)) || (CardNumber == "NA"))
                {
                    // A blank or "NA" number fails before the format checks.
                    return StrReturnValid = "ERROR082";
                }

                // Only the first character must be a digit.
                objReg = new Regex("^([0-9])");
                if (!objReg.IsMatch(CardNumber))
                {
                    return StrReturnValid = "ERROR082";
                }
                // Lengths from 15 to 19 pass, so a 16-digit number passes while a 14-digit one
                // gets ERROR082.
                if (CardNumber.Length < 15 || CardNumber.Length > 19)
                {
                    return StrReturnValid = "ERROR082";
                }
                ///////////////////////////////////////////////////////////

                //ExpiryMonth
                if ((ExpiryMonth == "0") || (ExpiryMonth == "NA"))
                {
                    // "0" and "NA" are rejected, but an empty month skips all month checks and
                    // passes.
                    return StrReturnValid = "ERROR083";
                }
                else
                {
                    if (ExpiryMonth != "")
                    {
                        // Needs exactly two digits from 01 to 12; "1" and "13" both fail.
                        objReg = new Regex("^((0[1-9])|(1[0-2]))$");
                        if (!objReg.IsMatch(ExpiryMonth))
                        {
                            return StrReturnValid = "ERROR083";
                        }
                        if (ExpiryMonth.Length > 2)
                        {
                            return StrReturnValid = "ERROR083";
                        }
                    }
                }
                //ExpiryYear
                if ((ExpiryYear == "0") || (ExpiryYear == "NA"))
                {
                    // As with the month, an empty year is allowed while "0" or "NA" fail.
                    return StrReturnValid = "ERROR084";
                }
                else
                {
                    if (ExpiryYear != "")
                    {
                        // Needs a value starting with "20" plus two digits; together with the
                        // length limit below, only four-character years from 2000 to 2099 pass.
                        objReg = new Regex("^(20\\d\\d)");
                        if (!objReg.IsMatch(ExpiryYear))
                        {
                            return StrReturnValid = "ERROR084";
                        }
                        // A five-character value such as "20301" matches the pattern but fails
                        // here.
                        if (ExpiryYear.Length > 4)
                        {
                            return StrReturnValid = "ERROR084";
                        }
                    }
                }

                // An empty CVV passes; "0" or "NA" give ERROR090.
                if ((CVV == "0") || (CVV == "NA"))
                {
                    return StrReturnValid = "ERROR090";
                }
                else
                {
                    //CVV                
                    if (CVV != "")
                    {
                        // First character must be a digit.
                        objReg = new Regex("^([0-9])");
                        if (!objReg.IsMatch(CVV))
                        {
                            return StrReturnValid = "ERROR090";
                        }
                        // Three or four characters pass; two or five fail.
                        if (CVV.Length < 3 || CVV.Length > 4)
                        {
                            return StrReturnValid = "ERROR090";
                        }
                    }
                }

                // The entry logs only the result, not the card fields.
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " 2 A:: ValidateData CardDetails TRS", RequestType, MerchantCode, txnDate, MerchantTxnRefNumber, TPSLTxnID, StrReturnValid);
                return StrReturnValid;
            }
        }
        //----------End Result

        //----------Req
        //-- using Property file path
        private string getRequestUrl(TransactionRequestBean objTransactionRequestBean)
        {
            //2_-------------------
            string result = null;
            // Builds the request for the property-file flow: composes the pipe string for T, TNR,
            // TCI, S, O or R, reads the key and IV from PropertyPath, appends a hex digest,
            // encrypts, sends, and checks the result. Any other type leaves the pipe string empty.
            string piperequest = "";
            //If txn is (T) then itc, buyer name and buyer email are mandatory. If any other transaction is there then these are optional
            if (objTransactionRequestBean.StrRequestType == "T" || objTransactionRequestBean.StrRequestType == "TNR" || objTransactionRequestBean.StrRequestType == "TCI")
            {
                // Header fields in fixed order; the kit version string is constant.
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|clnt_txn_ref=" + objTransactionRequestBean.StrMerchantTxnRefNumber;
                string clntrqstmeta = "|clnt_rqst_meta=";
                // ITC, email, mobile, customer id and name are each added to clnt_rqst_meta only
                // when non-blank and not "NA".
                if ((objTransactionRequestBean.StrITC == string.Empty || objTransactionRequestBean.StrITC == "") || (objTransactionRequestBean.StrITC == null) || objTransactionRequestBean.StrITC == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{itc:" + objTransactionRequestBean.StrITC + "}";
                }
                if ((objTransactionRequestBean.StrEmail == string.Empty || objTransactionRequestBean.StrEmail == "") || (objTransactionRequestBean.StrEmail == null) || objTransactionRequestBean.StrEmail == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{email:" + objTransactionRequestBean.StrEmail + "}";
                }
                if ((objTransactionRequestBean.StrMobileNumber == string.Empty || objTransactionRequestBean.StrMobileNumber == "") || (objTransactionRequestBean.StrMobileNumber == null) || objTransactionRequestBean.StrMobileNumber == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{mob:" + objTransactionRequestBean.StrMobileNumber + "}";
                }
                if ((objTransactionRequestBean.StrUniqueCustomerId == string.Empty || objTransactionRequestBean.StrUniqueCustomerId == "") || (objTransactionRequestBean.StrUniqueCustomerId == null) || objTransactionRequestBean.StrUniqueCustomerId == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{custid:" + objTransactionRequestBean.StrUniqueCustomerId + "}";
                }
                if ((objTransactionRequestBean.StrCustomerName == string.Empty || objTransactionRequestBean.StrCustomerName == "") || (objTransactionRequestBean.StrCustomerName == null) || objTransactionRequestBean.StrCustomerName == "NA")
                {
                }
                else
                {
                    // With ITC "X1" and email "a@b" only, the meta segment reads
                    // "|clnt_rqst_meta={itc:X1}{email:a@b}".
                    clntrqstmeta = clntrqstmeta + "{custname:" + objTransactionRequestBean.StrCustomerName + "}";
                }
                // Amount, currency, both return URLs, cart details and date are added as passed,
                // including any "NA" values.
                piperequest = piperequest + clntrqstmeta + "|rqst_amnt=" + objTransactionRequestBean.StrAmount + "|rqst_crncy=" + objTransactionRequestBean.StrCurrencyCode + "|rtrn_url=" + objTransactionRequestBean.StrReturnURL + "|s2s_url=" + objTransactionRequestBean.StrS2SReturnURL + "|rqst_rqst_dtls=" + objTransactionRequestBean.StrShoppingCartDetails + "|clnt_dt_tm=" + objTransactionRequestBean.txnDate;
                string tpslbnkcd = "";
                // Only an empty bank code is omitted; "NA" is sent as "|tpsl_bank_cd=NA".
                if (objTransactionRequestBean.StrBankCode == string.Empty || objTransactionRequestBean.StrBankCode == "")
                {
                    //If Bank-Code not passes in URL then Charge-Card(CC) List will be decide on the basis of End-Customer(B2C) Currency
                }
                else
                {
                    //If Bank-Code is passed in URL then Charge-Card(CC) List in response will be decide on the basis of Bank-Code
                    tpslbnkcd= "|tpsl_bank_cd=" + objTransactionRequestBean.StrBankCode;
                }
                piperequest = piperequest + tpslbnkcd;

                // TCI adds card_id, with "NA" replaced by an empty value.
                if (objTransactionRequestBean.StrRequestType == "TCI")
                {
                    if (objTransactionRequestBean.StrCardID == "NA")
                    {
                        objTransactionRequestBean.StrCardID = "";
                    }
                    // card_id comes after tpsl_bank_cd and before cust_id, and the digest covers
                    // the fields in this order.
                    piperequest = piperequest + "|card_id=" + objTransactionRequestBean.StrCardID;
                }

                // Customer id is sent both inside the meta segment and as a separate cust_id
                // field.
                if (objTransactionRequestBean.StrRequestType == "TNR" || objTransactionRequestBean.StrRequestType == "TCI")
                {
                    if (objTransactionRequestBean.StrUniqueCustomerId == "NA")
                    {
                        objTransactionRequestBean.StrUniqueCustomerId = "";
                    }
                    piperequest = piperequest + "|cust_id=" + objTransactionRequestBean.StrUniqueCustomerId;
                }
            }
            else if (objTransactionRequestBean.StrRequestType == "S")
            {
                // For status enquiries "NA" identifiers become empty, so the string still carries
                // every key.
                if (objTransactionRequestBean.StrMerchantTxnRefNumber == "NA")
                {
                    objTransactionRequestBean.StrMerchantTxnRefNumber = "";
                }
                if (objTransactionRequestBean.StrTPSLTxnID == "NA")
                {
                    objTransactionRequestBean.StrTPSLTxnID = "";
                }
                // Status requests send only header, reference, amount, gateway id and date.
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|clnt_txn_ref=" + objTransactionRequestBean.StrMerchantTxnRefNumber + "|rqst_amnt=" + objTransactionRequestBean.StrAmount + "|tpsl_txn_id=" + objTransactionRequestBean.StrTPSLTxnID + "|clnt_dt_tm=" + objTransactionRequestBean.txnDate;

            }
            else if (objTransactionRequestBean.StrRequestType == "O")
            {
                if (objTransactionRequestBean.StrMerchantTxnRefNumber == "NA")
                {
                    objTransactionRequestBean.StrMerchantTxnRefNumber = "";
                }
                if (objTransactionRequestBean.StrTPSLTxnID == "NA")
                {
                    objTransactionRequestBean.StrTPSLTxnID = "";
                }
                // The offline enquiry uses the same field layout as status.
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|clnt_txn_ref=" + objTransactionRequestBean.StrMerchantTxnRefNumber + "|rqst_amnt=" + objTransactionRequestBean.StrAmount + "|tpsl_txn_id=" + objTransactionRequestBean.StrTPSLTxnID + "|clnt_dt_tm=" + objTransactionRequestBean.txnDate;

            }
            else if (objTransactionRequestBean.StrRequestType == "R")
            {
                // Refund blanks "NA" amount and gateway id; the merchant reference is sent as
                // passed.
                if (objTransactionRequestBean.StrAmount == "NA")
                {
                    objTransactionRequestBean.StrAmount = "";
                }
                if (objTransactionRequestBean.StrTPSLTxnID == "NA")
                {
                    objTransactionRequestBean.StrTPSLTxnID = "";
                }
                // Same layout as status and offline.
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|clnt_txn_ref=" + objTransactionRequestBean.StrMerchantTxnRefNumber + "|rqst_amnt=" + objTransactionRequestBean.StrAmount + "|tpsl_txn_id=" + objTransactionRequestBean.StrTPSLTxnID + "|clnt_dt_tm=" + objTransactionRequestBean.txnDate;

            }

            //End
            //3_----------------
            result = "";
            // Stay null unless the property file supplies them.
            string LS_KEY = null;
            string LS_IV = null;
            string strResult;

            // True when PropertyPath is null or empty.
            if (((objTransactionRequestBean.PropertyPath == "") && (objTransactionRequestBean.PropertyPath != null)) || (objTransactionRequestBean.PropertyPath == null))
            {
                result = "ERROR Msg: Provide property file path. e.g. D:\\DotnetIntegrationKit\\Merchant.property";
            }
            else
            {
                // The path must contain at least one '.', so "C:\kit\Merchant.property" passes and
                // a path without a dot gets the error text.
                string[] strArrPath = objTransactionRequestBean.PropertyPath.Split('.');
                if (strArrPath.Length > 1)
                {
                    using StreamReader objReader = new StreamReader(objTransactionRequestBean.PropertyPath);

                    // Every line is tested for both names, so lskey and lsIv may appear in any
                    // order; a later matching line overwrites an earlier value.
                    while ((strResult = objReader.ReadLine()) != null)
                    {
                        //Get lsKey
                        StringCollection lsKeyCollc = new StringCollection();
                        string[] lsKeyArr = strResult.Split('=');
                        lsKeyCollc.AddRange(lsKeyArr);
                        // Matches when any '='-separated piece equals "lskey" exactly; "LSKEY=..."
                        // or "lskey =..." do not match.
                        if (lsKeyCollc.Contains("lskey") == true)
                        {
                            // Takes the second piece trimmed, so "lskey=ab=c" yields "ab"; a line
                            // that is just "lskey" throws out of this method.
                            LS_KEY = lsKeyArr[1].ToString().Trim();
                            if (LS_KEY == "" || LS_KEY == null)
                            {
                                // A non-empty result skips hashing and sending, and the error text
                                // is then returned as the result.
                                result = "ERROR Msg: Provide Encryption Key";
                            }
                        }

                        //Get lsIv
                        StringCollection lsIvCollc = new StringCollection();
                        // lsKeyArr and lsIvArr come from the same split, so the collection
                        // searched below holds the same pieces.
                        string[] lsIvArr = strResult.Split('=');
                        lsIvCollc.AddRange(lsKeyArr);
                        // The name test is case-sensitive: "lsIv" matches and "lsiv" does not.
                        if (lsIvCollc.Contains("lsIv") == true)
                        {
                            LS_IV = lsIvArr[1].ToString().Trim();
                            if (LS_IV == "" || LS_IV == null)
                            {
                                result = "ERROR Msg: Provide Iv";
                            }
                        }

                    }
                }
                else
                {
                    // A path without a '.' yields this message, which is returned after the
                    // response checks below.
                    result = "ERROR Msg: Provide property file path. e.g D:\\DotnetIntegrationKit\\Merchant.property";
                }
            }
            //End

            if (result == "" || result == null)
            {

                //4_------------------------
                //1--
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "3 :: Plain Request befor HASH", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, piperequest);
                //--

                //SHA1 HASHED
                byte[] SHA1HashedReq = GenericCheckSums.getSHA1DigestStringMS(piperequest);
                // The digest is taken over the exact pipe string, so any later change to its
                // fields requires a new digest.
                string hexHashedreq = GenericCheckSums.ToHexStr(SHA1HashedReq);
                //--1
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "4 :: HASH", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, hexHashedreq);

                // The digest goes in as the last field, and the result is then AES-encrypted with
                // IV and key, in that argument order, before sending.
                hexHashedreq = piperequest + "|hash=" + hexHashedreq;
                //--2

                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "5 :: Plain Request with HASH", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, hexHashedreq);
                //--2

                //AES ENCRYPTED
                string aesencryptedreq = TPSLAESSecurity.AESEncrypt(hexHashedreq, LS_IV, LS_KEY);
                //--3
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "6 :: AESEncrypted Request", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, aesencryptedreq);
                //-retrycount
                int txncount = 3;
                // Up to three attempts; a successful attempt breaks out, and a thrown exception is
                // logged and retried.
                for (int i = 0; i < txncount; i++)
                {
                    //---PG_Trans
                    try
                    {
                        // A returned value, even an empty one, counts as success and ends the
                        // loop.
                        result = PG_getTransactionToken(aesencryptedreq, objTransactionRequestBean);
                    }
                    catch (Exception ex)
                    {
                        //Write Text File
                        WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception_ReqURL_getRequestUrl()_Retry_" + i.ToString(), objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, ex.Message.ToString());
                        // After three failures result is still "", which the check below turns
                        // into ERROR069.
                        continue;

                    }
                    //---End
                    break;
                }//-retrycount
            }
            //5_------------------
            string PGResponse = "";
            //1--
            if (objTransactionRequestBean.StrRequestType == "T" || objTransactionRequestBean.StrRequestType == "TNR" || objTransactionRequestBean.StrRequestType == "TCI")
            {
                // Only the log label differs between token-type and other requests.
                PGResponse = "8 :: Response From PGService for Token";
            }
            else
            {
                PGResponse = "8 :: Response From PGService";
            }
            // Logs the raw gateway result before it is checked.
            WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", PGResponse, objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, result);

            //--sampleResponse
            string strRetStatus = result;

            // A null, blank or "NA" result becomes ERROR069.
            if (strRetStatus != null && strRetStatus.Trim() != "" && strRetStatus.ToUpper() != "NA")
            {
                // Only T results are inspected; other types return the gateway text as-is.
                if (objTransactionRequestBean.StrRequestType == "T")
                {
                    // A redirect like "host/path?encData=abc|M1~" splits into the part before '?'
                    // and "encData=abc|M1~".
                    string[] token = strRetStatus.Split('?');
                    if (token.Length > 1)
                    {
                        // Text ending with '?' has an empty second part and gives ERROR073.
                        if (Convert.ToString(token[1]).Trim() == "" || Convert.ToString(token[1]).Trim() == string.Empty || token[1] == null)
                        {
                            result = "ERROR073"; // Empty Token
                        }
                        else
                        {
                            // "encData=abc" yields "abc" and the result is kept; a second part
                            // without '=' throws out of this method into the SendRequest catch.
                            string[] valToken = token[1].Split('=');
                            if (Convert.ToString(valToken[1]).Trim() == "" || Convert.ToString(valToken[1]).Trim() == string.Empty || valToken[1] == null)
                            {
                                result = "ERROR073"; // Empty Token         
                            }
                        }
                    }
                    else
                    {
                        //token generation Error
                        if (token[0].StartsWith("ERROR"))
                        {
                            // A result with no '?' that starts with "ERROR", including the
                            // property-file messages, is returned unchanged.
                            return result;
                        }
                        else
                        {
                            // Any other result without '?' becomes ERROR073.
                            result = "ERROR073"; // Wrong request-id & Wrong hashing key
                        }
                    }
                }
            }
            else { result = "ERROR069"; }
            // The gateway result, an ERROR code, or a property-file message.
            return result;
        }//function

        //-- not using Property file path
        private string getRequestUrl_Card(TransactionRequestBean objTransactionRequestBean, string CardHolderName, string
            CardNumber, string ExpiryMonth, string ExpiryYear, string CVV)
        {
            // Builds, hashes, encrypts and sends a card request with the key and IV taken from the
            // bean. Types outside the card list log an ELSE entry and return ERROR069.
            WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "2_3 :: getRequestUrl_Card", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "Enter");

            //2_-------------------
            string result = null;
            // result is still null when the inner block below tests it, so for a listed type that
            // block always runs.
            string piperequest = "";
            //If txn is (T) then itc, buyer name and buyer email are mandatory. If any other transaction is there then these are optional
            if (objTransactionRequestBean.StrRequestType == "TWC" || objTransactionRequestBean.StrRequestType == "TRC" || objTransactionRequestBean.StrRequestType == "TCC" || objTransactionRequestBean.StrRequestType == "TIC" || objTransactionRequestBean.StrRequestType == "TWD" || objTransactionRequestBean.StrRequestType == "TRS")//WS
            {
                // Header fields in the same order as the other builders.
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|clnt_txn_ref=" + objTransactionRequestBean.StrMerchantTxnRefNumber;
                string clntrqstmeta = "|clnt_rqst_meta=";
                if ((objTransactionRequestBean.StrITC == string.Empty || objTransactionRequestBean.StrITC == "") || (objTransactionRequestBean.StrITC == null) || objTransactionRequestBean.StrITC == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{itc:" + objTransactionRequestBean.StrITC + "}";
                }
                if ((objTransactionRequestBean.StrEmail == string.Empty || objTransactionRequestBean.StrEmail == "") || (objTransactionRequestBean.StrEmail == null) || objTransactionRequestBean.StrEmail == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{email:" + objTransactionRequestBean.StrEmail + "}";
                }
                if ((objTransactionRequestBean.StrMobileNumber == string.Empty || objTransactionRequestBean.StrMobileNumber == "") || (objTransactionRequestBean.StrMobileNumber == null) || objTransactionRequestBean.StrMobileNumber == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{mob:" + objTransactionRequestBean.StrMobileNumber + "}";
                }
                if ((objTransactionRequestBean.StrUniqueCustomerId == string.Empty || objTransactionRequestBean.StrUniqueCustomerId == "") || (objTransactionRequestBean.StrUniqueCustomerId == null) || objTransactionRequestBean.StrUniqueCustomerId == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{custid:" + objTransactionRequestBean.StrUniqueCustomerId + "}";
                }
                if ((objTransactionRequestBean.StrCustomerName == string.Empty || objTransactionRequestBean.StrCustomerName == "") || (objTransactionRequestBean.StrCustomerName == null) || objTransactionRequestBean.StrCustomerName == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{custname:" + objTransactionRequestBean.StrCustomerName + "}";
                }
                // The same amount, currency, URL, cart and date sequence as getRequestUrl.
                piperequest = piperequest + clntrqstmeta + "|rqst_amnt=" + objTransactionRequestBean.StrAmount + "|rqst_crncy=" + objTransactionRequestBean.StrCurrencyCode + "|rtrn_url=" + objTransactionRequestBean.StrReturnURL + "|s2s_url=" + objTransactionRequestBean.StrS2SReturnURL + "|rqst_rqst_dtls=" + objTransactionRequestBean.StrShoppingCartDetails + "|clnt_dt_tm=" + objTransactionRequestBean.txnDate;
                string tpslbnkcd = "";
                // Only an empty bank code is left out.
                if (objTransactionRequestBean.StrBankCode == string.Empty || objTransactionRequestBean.StrBankCode == "")
                {
                    //If Bank-Code not passes in URL then Charge-Card(CC) List will be decide on the basis of End-Customer(B2C) Currency
                }
                else
                {
                    //If Bank-Code is passed in URL then Charge-Card(CC) List in response will be decide on the basis of Bank-Code
                    tpslbnkcd = "|tpsl_bank_cd=" + objTransactionRequestBean.StrBankCode;
                }
                piperequest = piperequest + tpslbnkcd;

                // TIC and TRS always send a mob field, a single space when the number is blank or
                // "NA".
                if (objTransactionRequestBean.StrRequestType == "TIC" || objTransactionRequestBean.StrRequestType == "TRS")
                {
                    // For a blank number the field becomes "|mob= ", with a space.
                    if ((objTransactionRequestBean.StrMobileNumber == string.Empty || objTransactionRequestBean.StrMobileNumber == "") || (objTransactionRequestBean.StrMobileNumber == null) || objTransactionRequestBean.StrMobileNumber == "NA"){piperequest = piperequest + "|mob= ";}else{piperequest = piperequest + "|mob=" + objTransactionRequestBean.StrMobileNumber;}
                }
                // TWD adds gateway id, mobile and TxnType, and the sub-type only for PREAUTH.
                if (objTransactionRequestBean.StrRequestType == "TWD")
                {
                    // The gateway id is appended when non-empty, so "NA" is sent as is.
                    if (objTransactionRequestBean.StrTPSLTxnID != null && objTransactionRequestBean.StrTPSLTxnID != "") piperequest = piperequest + "|tpsl_txn_id=" + objTransactionRequestBean.StrTPSLTxnID;
                    if ((objTransactionRequestBean.StrMobileNumber == string.Empty || objTransactionRequestBean.StrMobileNumber == "") || (objTransactionRequestBean.StrMobileNumber == null) || objTransactionRequestBean.StrMobileNumber == "NA") piperequest = piperequest + "|mob= "; else piperequest = piperequest + "|mob=" + objTransactionRequestBean.StrMobileNumber;
                    // A null TxnType is appended as an empty value here; the "SALE" default below
                    // comes after the pipe string is built.
                    piperequest = piperequest + "|TxnType=" + objTransactionRequestBean.strTxnType;
                    // The null-conditional makes a null TxnType skip the sub-type instead of
                    // throwing.
                    if (objTransactionRequestBean.strTxnType?.ToUpper() == "PREAUTH")
                    {
                        piperequest = piperequest + "|TxnSubType=" + objTransactionRequestBean.strTxnsubType;
                    }
                }
                if (objTransactionRequestBean.StrRequestType == "TCC")
                {
                    // TCC card_id with "NA" blanked.
                    if (objTransactionRequestBean.StrCardID == "NA")
                    {
                        objTransactionRequestBean.StrCardID = "";
                    }
                    piperequest = piperequest + "|card_id=" + objTransactionRequestBean.StrCardID;
                }

                // TRC, TCC and TRS send cust_id; TWC, TIC and TWD do not.
                if (objTransactionRequestBean.StrRequestType == "TRC" || objTransactionRequestBean.StrRequestType == "TCC" ||
                    objTransactionRequestBean.StrRequestType == "TRS")
                {
                    if (objTransactionRequestBean.StrUniqueCustomerId == "NA")
                    {
                        objTransactionRequestBean.StrUniqueCustomerId = "";
                    }
                    piperequest = piperequest + "|cust_id=" + objTransactionRequestBean.StrUniqueCustomerId;
                }
                //End
                //3_----------------
                //Get Key & Iv
                string LS_KEY = objTransactionRequestBean.IsKey;
                // Key and IV come from the bean; ValidateData has already rejected blank or "NA"
                // values.
                string LS_IV = objTransactionRequestBean.IsIv;


                //4_------------------------
                if (result == "" || result == null)
                {
                    //1--
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "3 :: Plain Request befor HASH", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, piperequest);
                    //--

                    if (objTransactionRequestBean.strTxnType == null || objTransactionRequestBean.strTxnType == "")
                    {
                        // Requests without a transaction type are treated as SALE with an empty
                        // sub-type, which also makes the CONSUME test below safe.
                        objTransactionRequestBean.strTxnType = "SALE";
                        objTransactionRequestBean.strTxnsubType = "";
                    }

                    // Appended after the "3 ::" log entry, so that entry never shows card data; a
                    // CONSUME sub-type sends no card_details at all.
                    if (objTransactionRequestBean.strTxnsubType.ToUpper() != "CONSUME")
                    {
                        // Card fields are packed into their own pipe string, in this fixed order.
                        string StrparamString = "card_Hname=" + CardHolderName + "|card_no=" + CardNumber + "|exp_mm=" + ExpiryMonth + "|exp_yy=" + ExpiryYear + "|card_Cvv=" + CVV;
                        // IV and key are passed as UTF-8 bytes, with IV first.
                        string cardEncdata = TPSLAESSecurity.AESEncryptHx(StrparamString, Encoding.UTF8.GetBytes(LS_IV), Encoding.UTF8.GetBytes(LS_KEY));
                        // The output of the first encryption is encrypted a second time with the
                        // same IV and key.
                        cardEncdata = TPSLAESSecurity.AESEncryptHx(cardEncdata, Encoding.UTF8.GetBytes(LS_IV), Encoding.UTF8.GetBytes(LS_KEY));
                        // card_details is the last field before the digest.
                        piperequest = piperequest + "|card_details=" + cardEncdata;
                    }


                    //SHA1 HASHED
                    byte[] SHA1HashedReq = GenericCheckSums.getSHA1DigestStringMS(piperequest);
                    // The digest covers card_details as well, so the encrypted card block is part
                    // of what the hash protects.
                    string hexHashedreq = GenericCheckSums.ToHexStr(SHA1HashedReq);
                    //--1
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "4 :: HASH", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, hexHashedreq);

                    // The digest is appended as the last field before the whole string is
                    // AES-encrypted.
                    hexHashedreq = piperequest + "|hash=" + hexHashedreq;
                    //--2
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "5 :: Plain Request with HASH TRS", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, hexHashedreq);

                    //AES ENCRYPTED
                    string aesencryptedreq = TPSLAESSecurity.AESEncrypt(hexHashedreq, LS_IV, LS_KEY);
                    //--3
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "6 :: AESEncrypted Request", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, aesencryptedreq);

                    //-retrycount
                    int txncount = 3;
                    // Three attempts, as in getRequestUrl; an exception on the last one leaves
                    // result null, which becomes ERROR069.
                    for (int i = 0; i < txncount; i++)
                    {
                        //---PG_Trans
                        try
                        {
                            result = PG_getTransactionToken(aesencryptedreq, objTransactionRequestBean);
                        }
                        catch (Exception ex)
                        {
                            //Write Text File
                            WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception_ReqURL_getRequestUrl_Card()_Retry_" + i.ToString(), objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, ex.Message.ToString());
                            // Retries immediately, with no delay between attempts.
                            continue;

                        }
                        //---End
                        break;
                    }//-retrycount
                }
                //5_------------------
                string PGResponse = "";
                //1--
                if (objTransactionRequestBean.StrRequestType == "T")
                {
                    // No type in the card list is "T", so the plain label is the one written here.
                    PGResponse = "8 :: Response From PGService for Token";
                }
                else
                {
                    PGResponse = "8 :: Response From PGService";
                }
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", PGResponse, objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, result);

                //--sampleResponse
                string strRetStatus = result;

                // Null, blank or "NA" become ERROR069; the T token check below never applies to
                // the card types.
                if (strRetStatus != null && strRetStatus.Trim() != "" && strRetStatus.ToUpper() != "NA")
                {
                    if (objTransactionRequestBean.StrRequestType == "T")
                    {
                        string[] token = strRetStatus.Split('?');
                        if (token.Length > 1)
                        {
                            if (Convert.ToString(token[1]).Trim() == "" || Convert.ToString(token[1]).Trim() == string.Empty || token[1] == null)
                            {
                                result = "ERROR073"; // Empty Token
                            }
                            else
                            {
                                string[] valToken = token[1].Split('=');
                                if (Convert.ToString(valToken[1]).Trim() == "" || Convert.ToString(valToken[1]).Trim() == string.Empty || valToken[1] == null)
                                {
                                    result = "ERROR073"; // Empty Token         
                                }
                            }
                        }
                        else
                        {
                            //token generation Error
                            if (token[0].StartsWith("ERROR"))
                            {
                                // Returned unchanged when the gateway text starts with "ERROR".
                                return result;
                            }
                            else
                            {
                                result = "ERROR073"; // Wrong request-id & Wrong hashing key
                            }
                        }
                    }
                }
                else { result = "ERROR069"; }
            }
            else
            {
                // Types outside the card list never build or send anything.
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "getRequestUrl_Card ELSE", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "ERROR");
                result = "ERROR069";
            }
            // The gateway result or an ERROR code.
            return result;
        }//function
        //-- not using Property file path
        private string getRequestUrl_UsingKeyIV(TransactionRequestBean objTransactionRequestBean)
        {

            // Builds and sends requests in the key-and-IV flow: T, TNR, TCI and TWI get the full
            // field set, S, O and R the short enquiry form, and TIO only its id and OTP. Any other
            // type leaves the pipe string empty, though it is still hashed, encrypted and sent.
            WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "2_3 :: getRequestUrl_UsingKeyIV", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "Enter");
            
            //2_-------------------
            string result = null;
            // Stays "" for types this method has no branch for.
            string piperequest = "";
            //If txn is (T) then itc, buyer name and buyer email are mandatory. If any other transaction is there then these are optional
            if (objTransactionRequestBean.StrRequestType == "T" || objTransactionRequestBean.StrRequestType == "TNR" || objTransactionRequestBean.StrRequestType == "TCI" || objTransactionRequestBean.StrRequestType == "TWI")//WS
            {
                // Header fields in the fixed order shared with the other builders.
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|clnt_txn_ref=" + objTransactionRequestBean.StrMerchantTxnRefNumber;
                string clntrqstmeta = "|clnt_rqst_meta=";
                if ((objTransactionRequestBean.StrITC == string.Empty || objTransactionRequestBean.StrITC == "") || (objTransactionRequestBean.StrITC == null) || objTransactionRequestBean.StrITC == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{itc:" + objTransactionRequestBean.StrITC + "}";
                }
                if ((objTransactionRequestBean.StrEmail == string.Empty || objTransactionRequestBean.StrEmail == "") || (objTransactionRequestBean.StrEmail == null) || objTransactionRequestBean.StrEmail == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{email:" + objTransactionRequestBean.StrEmail + "}";
                }
                if ((objTransactionRequestBean.StrMobileNumber == string.Empty || objTransactionRequestBean.StrMobileNumber == "") || (objTransactionRequestBean.StrMobileNumber == null) || objTransactionRequestBean.StrMobileNumber == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{mob:" + objTransactionRequestBean.StrMobileNumber + "}";
                }
                if ((objTransactionRequestBean.StrUniqueCustomerId == string.Empty || objTransactionRequestBean.StrUniqueCustomerId == "") || (objTransactionRequestBean.StrUniqueCustomerId == null) || objTransactionRequestBean.StrUniqueCustomerId == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{custid:" + objTransactionRequestBean.StrUniqueCustomerId + "}";
                }
                if ((objTransactionRequestBean.StrCustomerName == string.Empty || objTransactionRequestBean.StrCustomerName == "") || (objTransactionRequestBean.StrCustomerName == null) || objTransactionRequestBean.StrCustomerName == "NA")
                {
                }
                else
                {
                    clntrqstmeta = clntrqstmeta + "{custname:" + objTransactionRequestBean.StrCustomerName + "}";
                }
                // Same body layout as getRequestUrl.
                piperequest = piperequest + clntrqstmeta + "|rqst_amnt=" + objTransactionRequestBean.StrAmount + "|rqst_crncy=" + objTransactionRequestBean.StrCurrencyCode + "|rtrn_url=" + objTransactionRequestBean.StrReturnURL + "|s2s_url=" + objTransactionRequestBean.StrS2SReturnURL + "|rqst_rqst_dtls=" + objTransactionRequestBean.StrShoppingCartDetails + "|clnt_dt_tm=" + objTransactionRequestBean.txnDate;
                string tpslbnkcd = "";
                if (objTransactionRequestBean.StrBankCode == string.Empty || objTransactionRequestBean.StrBankCode == "")
                {
                    //If Bank-Code not passes in URL then Charge-Card(CC) List will be decide on the basis of End-Customer(B2C) Currency
                }
                else
                {
                    //If Bank-Code is passed in URL then Charge-Card(CC) List in response will be decide on the basis of Bank-Code
                    tpslbnkcd = "|tpsl_bank_cd=" + objTransactionRequestBean.StrBankCode;
                }
                piperequest = piperequest + tpslbnkcd;

                // TCI card_id with "NA" blanked.
                if (objTransactionRequestBean.StrRequestType == "TCI")
                {
                    if (objTransactionRequestBean.StrCardID == "NA")
                    {
                        objTransactionRequestBean.StrCardID = "";
                    }
                    piperequest = piperequest + "|card_id=" + objTransactionRequestBean.StrCardID;
                }

                // cust_id is sent for TNR and TCI after card_id.
                if (objTransactionRequestBean.StrRequestType == "TNR" || objTransactionRequestBean.StrRequestType == "TCI")
                {
                    if (objTransactionRequestBean.StrUniqueCustomerId == "NA")
                    {
                        objTransactionRequestBean.StrUniqueCustomerId = "";
                    }
                    piperequest = piperequest + "|cust_id=" + objTransactionRequestBean.StrUniqueCustomerId;
                }

                // TWI adds an encrypted imps_details block after the customer fields.
                if (objTransactionRequestBean.StrRequestType == "TWI")
                {
                    if (objTransactionRequestBean.MMID == "NA")
                    {
                        objTransactionRequestBean.MMID = "";
                    }

                    if (objTransactionRequestBean.RegisteredMobileNumber == "NA")
                    {
                        objTransactionRequestBean.RegisteredMobileNumber = "";
                    }

                    if (objTransactionRequestBean.OTP == "NA")
                    {
                        objTransactionRequestBean.OTP = "";
                    }

                    // With MMID "123", mobile "9000" and OTP "55" this is
                    // "mmid=123|mob_no=9000|otp=55".
                    string src = "mmid=" + objTransactionRequestBean.MMID + "|mob_no=" + objTransactionRequestBean.RegisteredMobileNumber + "|otp=" + objTransactionRequestBean.OTP;                    
                    // Encrypted with IV and key as UTF-8 bytes, IV first, as in the card flow.
                    string imps_details = TPSLAESSecurity.AESEncryptHx(src, Encoding.UTF8.GetBytes(objTransactionRequestBean.IsIv), Encoding.UTF8.GetBytes(objTransactionRequestBean.IsKey));
                    // Encrypted twice, like card_details.
                    imps_details = TPSLAESSecurity.AESEncryptHx(imps_details, Encoding.UTF8.GetBytes(objTransactionRequestBean.IsIv), Encoding.UTF8.GetBytes(objTransactionRequestBean.IsKey));
                    piperequest = piperequest + "|imps_details=" + imps_details;
                }

                // Logs the pipe string including the encrypted imps_details.
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "2_6 :: getRequestUrl_UsingKeyIV_PipeReq", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, piperequest);
            }
            else if (objTransactionRequestBean.StrRequestType == "S")
            {
                // "NA" identifiers become empty for status requests.
                if (objTransactionRequestBean.StrMerchantTxnRefNumber == "NA")
                {
                    objTransactionRequestBean.StrMerchantTxnRefNumber = "";
                }
                if (objTransactionRequestBean.StrTPSLTxnID == "NA")
                {
                    objTransactionRequestBean.StrTPSLTxnID = "";
                }
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|clnt_txn_ref=" + objTransactionRequestBean.StrMerchantTxnRefNumber + "|rqst_amnt=" + objTransactionRequestBean.StrAmount + "|tpsl_txn_id=" + objTransactionRequestBean.StrTPSLTxnID + "|clnt_dt_tm=" + objTransactionRequestBean.txnDate;

            }
            else if (objTransactionRequestBean.StrRequestType == "O")
            {
                if (objTransactionRequestBean.StrMerchantTxnRefNumber == "NA")
                {
                    objTransactionRequestBean.StrMerchantTxnRefNumber = "";
                }
                if (objTransactionRequestBean.StrTPSLTxnID == "NA")
                {
                    objTransactionRequestBean.StrTPSLTxnID = "";
                }
                // The offline request has the same layout as status.
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|clnt_txn_ref=" + objTransactionRequestBean.StrMerchantTxnRefNumber + "|rqst_amnt=" + objTransactionRequestBean.StrAmount + "|tpsl_txn_id=" + objTransactionRequestBean.StrTPSLTxnID + "|clnt_dt_tm=" + objTransactionRequestBean.txnDate;

            }
            else if (objTransactionRequestBean.StrRequestType == "R")
            {
                // Refund blanks "NA" amount and gateway id.
                if (objTransactionRequestBean.StrAmount == "NA")
                {
                    objTransactionRequestBean.StrAmount = "";
                }
                if (objTransactionRequestBean.StrTPSLTxnID == "NA")
                {
                    objTransactionRequestBean.StrTPSLTxnID = "";
                }
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|clnt_txn_ref=" + objTransactionRequestBean.StrMerchantTxnRefNumber + "|rqst_amnt=" + objTransactionRequestBean.StrAmount + "|tpsl_txn_id=" + objTransactionRequestBean.StrTPSLTxnID + "|clnt_dt_tm=" + objTransactionRequestBean.txnDate;

            }
            else if (objTransactionRequestBean.StrRequestType == "TIO") //Recreate Pipeline request for TIO
            {
                // TIO sends only header, client code, gateway id and OTP, with no date or
                // reference.
                piperequest = "rqst_type=" + objTransactionRequestBean.StrRequestType + "|rqst_kit_vrsn=9.1.100" + "|tpsl_clnt_cd=" + objTransactionRequestBean.StrMerchantCode + "|tpsl_txn_id=" + objTransactionRequestBean.StrTPSLTxnID;
                if (objTransactionRequestBean.OTP == "NA")
                {
                    objTransactionRequestBean.OTP = "";
                }
                // OTP goes in plain here, not encrypted as for TWI.
                piperequest = piperequest + "|otp=" + objTransactionRequestBean.OTP;
            }

            //4_
            //End
            if (objTransactionRequestBean.StrRequestType == "T")//S,O,R not require
            {
            // Only T adds accountNo, with "NA" sent as empty.
            if (objTransactionRequestBean.strAccountNo == "NA") objTransactionRequestBean.strAccountNo = "";
            
            // accountNo comes after every other T field, so it is covered by the digest.
            piperequest = piperequest + "|accountNo=" + objTransactionRequestBean.strAccountNo;
            }

            //3_----------------
            //Get Key & Iv
            string LS_KEY = objTransactionRequestBean.IsKey;
            // Key and IV are taken from the bean; ValidateData or ValidateData_TWI rejected blanks
            // earlier.
            string LS_IV = objTransactionRequestBean.IsIv;
            //End

            WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "2_7 :: getRequestUrl_UsingKeyIV_PipeReqDone", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "Before Event 3");


            //4_------------------------
            if (result == "" || result == null)
            {
                //1--
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "3 :: Plain Request befor HASH", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, piperequest);
                //--

                //SHA1 HASHED
                byte[] SHA1HashedReq = GenericCheckSums.getSHA1DigestStringMS(piperequest);
                // The digest covers the full pipe string, including accountNo or imps_details.
                string hexHashedreq = GenericCheckSums.ToHexStr(SHA1HashedReq);
                //--1
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "4 :: HASH", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, hexHashedreq);

                // The digest goes in as the last field before encryption.
                hexHashedreq = piperequest + "|hash=" + hexHashedreq;
                //--2
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "5 :: Plain Request with HASH", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, hexHashedreq);

                //AES ENCRYPTED
                string aesencryptedreq = TPSLAESSecurity.AESEncrypt(hexHashedreq, LS_IV, LS_KEY);
                //--3
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "6 :: AESEncrypted Request", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, aesencryptedreq);
                //-retrycount
                int txncount = 3;
                // Up to three attempts; an exception is logged without the attempt number and
                // retried.
                for (int i = 0; i < txncount; i++)
                {
                    //---PG_Trans
                    try
                    {
                        result = PG_getTransactionToken(aesencryptedreq, objTransactionRequestBean);
                    }
                    catch (Exception ex)
                    {
                        //Write Text File
                        WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception_ReqURL_getRequestUrl_UsingKeyIV_Retry_", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, ex.Message.ToString());
                        // Moves to the next attempt at once.
                        continue;

                    }
                    //---End
                    break;
                }//-retrycount
            }
            //5_------------------
            string PGResponse = "";
            //1--
            if (objTransactionRequestBean.StrRequestType == "T" || objTransactionRequestBean.StrRequestType == "TNR" || objTransactionRequestBean.StrRequestType == "TCI" || objTransactionRequestBean.StrRequestType == "TWI")//WS
            {
                // TWI shares the token label with T, TNR and TCI.
                PGResponse = "8 :: Response From PGService for Token";
            }
            else
            {
                PGResponse = "8 :: Response From PGService";
            }
            WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", PGResponse, objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, result);

            //--sampleResponse
            string strRetStatus = result;

            // Null, blank or "NA" become ERROR069.
            if (strRetStatus != null && strRetStatus.Trim() != "" && strRetStatus.ToUpper() != "NA")
            {
                // Only T is token-checked; TWI and the others pass the gateway text through.
                if (objTransactionRequestBean.StrRequestType == "T")
                {
                    string[] token = strRetStatus.Split('?');
                    if (token.Length > 1)
                    {
                        if (Convert.ToString(token[1]).Trim() == "" || Convert.ToString(token[1]).Trim() == string.Empty || token[1] == null)
                        {
                            result = "ERROR073"; // Empty Token
                        }
                        else
                        {
                            string[] valToken = token[1].Split('=');
                            if (Convert.ToString(valToken[1]).Trim() == "" || Convert.ToString(valToken[1]).Trim() == string.Empty || valToken[1] == null)
                            {
                                result = "ERROR073"; // Empty Token         
                            }
                        }
                    }
                    else
                    {
                        //token generation Error
                        if (token[0].StartsWith("ERROR"))
                        {
                            // Gateway text starting with "ERROR" and containing no '?' is returned
                            // as-is.
                            return result;
                        }
                        else
                        {
                            result = "ERROR073"; // Wrong request-id & Wrong hashing key
                        }
                    }
                }
            }
            else { result = "ERROR069"; }
            // The gateway result, ERROR069 or ERROR073.
            return result;
        }//function
        /// <summary>
        /// Formats one log entry with the event, request type, merchant code, date, both ids and a
        /// free-text data field, and appends it through NewWriteLog under the shared lock.
        /// </summary>
        public void WriteLogToFile(String strPath, String strEvent,
                                           String strRequestType, String strMerchantCode, String strTxnDate, String MerchantTxnRefNumber, String TPSLTxnID, String strData)
        {
            // With no log directory configured, logging is silently off.
            if (LogFilePath == "")
            {
                return;
            }
            // Directory.Exists is false for null or a missing path, so nothing is written in
            // either case.
            bool exists = System.IO.Directory.Exists(LogFilePath);
            if (exists == true)
            {
                // The entry starts with a banner holding the local time, followed by one labelled
                // line per field.
                string logData = "------------------ Log Start At " + DateTime.Now.ToString() + " ------------------" + Environment.NewLine +
                      "Event :- " + strEvent + Environment.NewLine +
                      "Request Type :- " + strRequestType + Environment.NewLine +
                      "MerchantCode :- " + strMerchantCode + Environment.NewLine +
                      "TxnDate :- " + strTxnDate + Environment.NewLine +

                      "MerchantTxnRefNumber :- " + MerchantTxnRefNumber + Environment.NewLine +
                      "TPSLTxnID :- " + TPSLTxnID + Environment.NewLine +

                      "strData :- " + strData + Environment.NewLine +
                      "------------------------------------" + Environment.NewLine;


                // Writes to the rotating file derived from LogFilePath and today's date; the lock
                // stops interleaved entries from concurrent calls.
                lock (objLock){  NewWriteLog(LogFilePath, logData, false);  }


            }
        }//function

        //--WriteLogToFile method overload
        private void Write_SendRequestLogToFile(String strPath, String strEvent,
                                            String RequestType,
                                            String MerchantCode,
                                            String MerchantTxnRefNumber,
                                            String ITC,
                                            String Amount,
                                            String CurrencyCode,
                                            String UniqueCustomerId,
                                            String ReturnURL,
                                            String S2SReturnURL,
                                            String TPSLTxnID,
                                            String ShoppingCartDetails,
                                            String txnDate,
                                            String Email,
                                            String MobileNumber,
                                            String BankCode,
                                            String CustomerName,
                                            String PropertyPath
            )
        {
            // Full request dump used at the start of the property-file SendRequest overloads; it
            // returns silently when logging is off.
            if (LogFilePath == "")
            {
                return;
            }
            // A missing directory disables this entry as well.
            bool exists = System.IO.Directory.Exists(LogFilePath);
            if (exists == true)
            {
                // Request type and merchant code each appear under two labels; PropertyPath is
                // written last.
                string logData = "------------------ Log Start At " + DateTime.Now.ToString() + " ------------------" + Environment.NewLine +
                      "Event :- " + strEvent + Environment.NewLine +
                      "Request Type :- " + RequestType + Environment.NewLine +
                      "Merchant Code :- " + MerchantCode + Environment.NewLine +
                      "Txn Date :- " + txnDate + Environment.NewLine +
                      "RequestType :- " + RequestType + Environment.NewLine +
                      "MerchantCode :- " + MerchantCode + Environment.NewLine +
                      "MerchantTxnRefNumber :- " + MerchantTxnRefNumber + Environment.NewLine +
                      "ITC :- " + ITC + Environment.NewLine +
                      "Amount :- " + Amount + Environment.NewLine +
                      "CurrencyCode :- " + CurrencyCode + Environment.NewLine +
                      "UniqueCustomerId :- " + UniqueCustomerId + Environment.NewLine +
                      "ReturnURL :- " + ReturnURL + Environment.NewLine +
                      "S2SReturnURL :- " + S2SReturnURL + Environment.NewLine +
                      "TPSLTxnID :- " + TPSLTxnID + Environment.NewLine +
                      "ShoppingCartDetails :- " + ShoppingCartDetails + Environment.NewLine +
                      "txnDate :- " + txnDate + Environment.NewLine +
                      "Email :- " + Email + Environment.NewLine +
                      "MobileNumber :- " + MobileNumber + Environment.NewLine +
                      "BankCode :- " + BankCode + Environment.NewLine +
                      "CustomerName :- " + CustomerName + Environment.NewLine +
                      "PropertyPath :- " + PropertyPath + Environment.NewLine +
                      "------------------------------------" + Environment.NewLine;

                // Appended to the rotating log under the shared lock.
                lock (objLock){  NewWriteLog(LogFilePath, logData, false);  }

            }
        }//function

        //--WriteLogToFile method overload
        private void Write_SendRequestLogToFile(String strPath, String strEvent,
                                            String RequestType,
                                            String MerchantCode,
                                            String MerchantTxnRefNumber,
                                            String ITC,
                                            String Amount,
                                            String CurrencyCode,
                                            String UniqueCustomerId,
                                            String ReturnURL,
                                            String S2SReturnURL,
                                            String TPSLTxnID,
                                            String ShoppingCartDetails,
                                            String txnDate,
                                            String Email,
                                            String MobileNumber,
                                            String BankCode,
                                            String CustomerName,
                                            String Card,
                                            String Key,
                                            String Iv
            )
        {
            // Dump used by the key-and-IV overloads, with the last three slots labelled Card, key
            // and Iv.
            if (LogFilePath == "")
            {
                return;
            }
            bool exists = System.IO.Directory.Exists(LogFilePath);
            if (exists == true)
            {

                // A non-empty key or IV is written as "****"; an empty one is written as-is, so a
                // blanked IsCustomLog value shows as empty.
                string logData = "------------------ Log Start At " + DateTime.Now.ToString() + " ------------------" + Environment.NewLine +
                      "Event :- " + strEvent + Environment.NewLine +
                      "Request Type :- " + RequestType + Environment.NewLine +
                      "Merchant Code :- " + MerchantCode + Environment.NewLine +
                      "Txn Date :- " + txnDate + Environment.NewLine +
                      "RequestType :- " + RequestType + Environment.NewLine +
                      "MerchantCode :- " + MerchantCode + Environment.NewLine +
                      "MerchantTxnRefNumber :- " + MerchantTxnRefNumber + Environment.NewLine +
                      "ITC :- " + ITC + Environment.NewLine +
                      "Amount :- " + Amount + Environment.NewLine +
                      "CurrencyCode :- " + CurrencyCode + Environment.NewLine +
                      "UniqueCustomerId :- " + UniqueCustomerId + Environment.NewLine +
                      "ReturnURL :- " + ReturnURL + Environment.NewLine +
                      "S2SReturnURL :- " + S2SReturnURL + Environment.NewLine +
                      "TPSLTxnID :- " + TPSLTxnID + Environment.NewLine +
                      "ShoppingCartDetails :- " + ShoppingCartDetails + Environment.NewLine +
                      "txnDate :- " + txnDate + Environment.NewLine +
                      "Email :- " + Email + Environment.NewLine +
                      "MobileNumber :- " + MobileNumber + Environment.NewLine +
                      "BankCode :- " + BankCode + Environment.NewLine +
                      "CustomerName :- " + CustomerName + Environment.NewLine +
                      "Card :- " + Card + Environment.NewLine +
                      "key :- " + (string.IsNullOrEmpty(Key) ? Key : "****") + Environment.NewLine +
                      "Iv :- " + (string.IsNullOrEmpty(Iv) ? Iv : "****") + Environment.NewLine +
                      "------------------------------------" + Environment.NewLine;

                // Same rotating log and lock as the other log methods.
                lock (objLock){  NewWriteLog(LogFilePath, logData, false);  }


            }
        }//function

        //--WriteLogToFile method overload
        private void Write_SendRequestLogToFile(String strPath, String strEvent,
                                            String RequestType,
                                            String MerchantCode,
                                            String MerchantTxnRefNumber,
                                            String ITC,
                                            String Amount,
                                            String CurrencyCode,
                                            String UniqueCustomerId,
                                            String ReturnURL,
                                            String S2SReturnURL,
                                            String TPSLTxnID,
                                            String ShoppingCartDetails,
                                            String txnDate,
                                            String Email,
                                            String MobileNumber,
                                            String BankCode,
                                            String CustomerName,
                                            String Card,
                                            String Key,
                                            String Iv,
                                            String TxnType,
                                            String TxnSubType
            )
        {
            // Dump used by the TxnType overload; it writes the entry both to strPath and to the
            // rotating log.
            if (LogFilePath == "")
            {
                return;
            }
            bool exists = System.IO.Directory.Exists(LogFilePath);
            if (exists == true)
            {
                // The lock covers only the direct write below; the rotating-log write takes the
                // lock again on its own.
                lock (objLock)
                using (StreamWriter outputFile = new StreamWriter(strPath, true))
                {
                    // Appends to strPath, a dated file name under LogFilePath built by the caller.
                    outputFile.WriteLine("------------------ Log Start At " + DateTime.Now.ToString() + " ------------------");
                    outputFile.WriteLine(" ");
                    outputFile.WriteLine("Event :- " + strEvent);
                    outputFile.WriteLine("Request Type :- " + RequestType);
                    outputFile.WriteLine("Merchant Code :- " + MerchantCode);
                    outputFile.WriteLine("Txn Date :- " + txnDate);
                    outputFile.WriteLine("RequestType :- " + RequestType);
                    outputFile.WriteLine("MerchantCode :- " + MerchantCode);
                    outputFile.WriteLine("MerchantTxnRefNumber :- " + MerchantTxnRefNumber);
                    outputFile.WriteLine("ITC :- " + ITC);
                    outputFile.WriteLine("Amount :- " + Amount);
                    outputFile.WriteLine("CurrencyCode :- " + CurrencyCode);
                    outputFile.WriteLine("UniqueCustomerId :- " + UniqueCustomerId);
                    outputFile.WriteLine("ReturnURL :- " + ReturnURL);
                    outputFile.WriteLine("S2SReturnURL :- " + S2SReturnURL);
                    outputFile.WriteLine("TPSLTxnID :- " + TPSLTxnID);
                    outputFile.WriteLine("ShoppingCartDetails :- " + ShoppingCartDetails);
                    outputFile.WriteLine("txnDate :- " + txnDate);
                    outputFile.WriteLine("Email :- " + Email);
                    outputFile.WriteLine("MobileNumber :- " + MobileNumber);
                    outputFile.WriteLine("BankCode :- " + BankCode);
                    outputFile.WriteLine("CustomerName :- " + CustomerName);
                    outputFile.WriteLine("Card :- " + Card);
                    // Key and IV are masked exactly as in the other overloads.
                    outputFile.WriteLine("Key :- " + (string.IsNullOrEmpty(Key) ? Key : "****"));
                    outputFile.WriteLine("Iv :- " + (string.IsNullOrEmpty(Iv) ? Iv : "****"));
                    outputFile.WriteLine("TxnType :- " + TxnType);
                    outputFile.WriteLine("TxnSubType :- " + TxnSubType);
                    outputFile.WriteLine(" ");
                    outputFile.WriteLine("------------------------------------");
                    outputFile.WriteLine(" ");
                    // Flushes before the using block disposes the writer.
                    outputFile.Flush();
                }


                // The same fields are formatted again for the rotating log.
                string logData = "------------------ Log Start At " + DateTime.Now.ToString() + " ------------------" + Environment.NewLine +
                     "Event :- " + strEvent + Environment.NewLine +
                     "Request Type :- " + RequestType + Environment.NewLine +
                     "Merchant Code :- " + MerchantCode + Environment.NewLine +
                     "Txn Date :- " + txnDate + Environment.NewLine +
                     "RequestType :- " + RequestType + Environment.NewLine +
                     "MerchantCode :- " + MerchantCode + Environment.NewLine +
                     "MerchantTxnRefNumber :- " + MerchantTxnRefNumber + Environment.NewLine +
                     "ITC :- " + ITC + Environment.NewLine +
                     "Amount :- " + Amount + Environment.NewLine +
                     "CurrencyCode :- " + CurrencyCode + Environment.NewLine +
                     "UniqueCustomerId :- " + UniqueCustomerId + Environment.NewLine +
                     "ReturnURL :- " + ReturnURL + Environment.NewLine +
                     "S2SReturnURL :- " + S2SReturnURL + Environment.NewLine +
                     "TPSLTxnID :- " + TPSLTxnID + Environment.NewLine +
                     "ShoppingCartDetails :- " + ShoppingCartDetails + Environment.NewLine +
                     "txnDate :- " + txnDate + Environment.NewLine +
                     "Email :- " + Email + Environment.NewLine +
                     "MobileNumber :- " + MobileNumber + Environment.NewLine +
                     "BankCode :- " + BankCode + Environment.NewLine +
                     "CustomerName :- " + CustomerName + Environment.NewLine +
                     "Card :- " + Card + Environment.NewLine +
                     "Key :- " + (string.IsNullOrEmpty(Key) ? Key : "****") + Environment.NewLine +
                     "Iv :- " + (string.IsNullOrEmpty(Iv) ? Iv : "****") + Environment.NewLine +
                     "TxnType :- " + TxnType + Environment.NewLine +
                     "TxnSubType :- " + TxnSubType + Environment.NewLine +
                   "------------------------------------" + Environment.NewLine;

                // Second copy of the entry, written to the size-limited log.
                lock (objLock){  NewWriteLog(LogFilePath, logData, false);  }

            }
        }//function
        // Log file appender
        public void NewWriteLog(string filePath, string dtData, bool isappend)
        {
                // Every write appends, whatever the caller passes.
                isappend = true;
                // The base name is the prefix plus the date in dd-MMM-yyyy form, with a
                // three-letter month.
                filePath = filePath +  System.DateTime.Now.ToString("dd-MMM-yyyy") + ".txt";
                try
                {
                    int nLogFileIndex = 1;
                    string sLogIndex = string.Empty;
                    // Limit in KB, so a file rolls over once it reaches 2048 KB.
                    int nMaxLogFileSize = 2048;//2MB
                    string sCurrFilePath = string.Empty;
                    StringBuilder sbFinalLogtxt = new StringBuilder();
                    sbFinalLogtxt.Append(Environment.NewLine);
                    sbFinalLogtxt.Append(dtData);
                    sbFinalLogtxt.Append(Environment.NewLine);
                    // D4 pads the index to four digits: 1 becomes "0001".
                    sLogIndex = string.Format("{0:D4}", nLogFileIndex);
                    sCurrFilePath = filePath;
                    // The first candidate is "<prefix><date>_0001.txt".
                    filePath = filePath.Replace(".txt", "") + "_" + sLogIndex + ".txt";
                    if (File.Exists(filePath))
                    {
                        // Integer division rounds down, so a file of 2,097,151 bytes counts as
                        // 2047 KB and still accepts entries.
                        int nFileSizeKB = Convert.ToInt32(new System.IO.FileInfo(filePath).Length / 1024);//Getting file size in KB
                        // Only a full first file starts the search; otherwise the entry goes into
                        // _0001.
                        if (!(nFileSizeKB < nMaxLogFileSize))
                        {
                            nLogFileIndex = 1;
                            // The condition never becomes false, so the loop ends only through one
                            // of the breaks below.
                            while (!(nLogFileIndex > nLogFileIndex + 1))
                            {
                                sLogIndex = string.Format("{0:D4}", nLogFileIndex);

                                // Tries _0001, _0002 and so on; if _0001 and _0002 are full and
                                // _0003 is missing, the entry goes into _0003.
                                filePath = sCurrFilePath.Replace(".txt", "") + "_" + sLogIndex + ".txt";
                                if (File.Exists(filePath))
                                {
                                    nFileSizeKB = Convert.ToInt32(new System.IO.FileInfo(filePath).Length / 1024);
                                    if (nFileSizeKB < nMaxLogFileSize)
                                    { break; }
                                }
                                else { break; }
                       // Moves to the next index after a full file.
                       nLogFileIndex++;
                            }//while
                        }
                    }

                    // Opens the chosen file in append mode, creating it if it does not exist.
                    using (StreamWriter sw = new StreamWriter(filePath, isappend))
                    {
                        sw.Write(sbFinalLogtxt.ToString());
                        sw.Close();
                    }
                }
                catch (Exception)
                {
                    // Rethrows with its original stack, so a file error reaches the log caller.
                    throw;
                }
                finally
                {

                }
            }

        //--end

        //---PG_getTransactionToken 
        private string PG_getTransactionToken(String EncryptRequest, TransactionRequestBean objTransactionRequestBean)
        {
            //proxy status
            string respToken, encryptedStr;
            // Chooses how the encrypted request becomes a result. For a TPSLService containing
            // "uat" or "live", S, R and O go to GenerateToken and every other type gets a locally
            // built redirect string; any other service value sends every type to GenerateToken.
            // Exceptions are logged and rethrown so the caller can retry.
            try
            {             
                respToken = null;
               encryptedStr = string.Empty;

                // Matched case-insensitively anywhere in the configured service URL.
                if (TPSLService.ToLower().Contains("uat"))
                {
                    // The lower-cased type makes "S", "R" and "O" match too.
                    if (objTransactionRequestBean.StrRequestType.ToLower() == "s" || objTransactionRequestBean.StrRequestType.ToLower() == "r" || objTransactionRequestBean.StrRequestType.ToLower() == "o")
                    {
                        // encryptedStr here is only for the log; GenerateToken builds its own
                        // "|merchant~" suffix.
                        encryptedStr = EncryptRequest + "|" + objTransactionRequestBean.StrMerchantCode + "~";
                        // Enquiry types need a real gateway round trip for their result.
                        respToken = GenerateToken(EncryptRequest, objTransactionRequestBean);
                        WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "7.01 :: PG UAT Token S,O,R:" + TPSLService + "strFinalRequestString:" + encryptedStr, objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, respToken);
                    }
                    else
                    {
                        // URL-encoding keeps characters such as '+', '/' and '=' of the encrypted
                        // text intact in the query string.
                        EncryptRequest = System.Web.HttpUtility.UrlEncode(EncryptRequest);
                        // The encoded request is followed by "|", the merchant code and "~".
                        encryptedStr = EncryptRequest + "|" + objTransactionRequestBean.StrMerchantCode + "~";
                        // No network call is made; this fixed prefix plus encData becomes the
                        // result, which passes the T token check because it contains "?" and "=".
                        respToken = "https://uat.payment-gateway.example/PaymentGateway/ForwardProcessor?encData="+encryptedStr;
                        WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "7.01 :: PG UAT Token T:" + TPSLService + "strFinalRequestString:" + encryptedStr, objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, respToken);
                             
                    }
                    
                    
                }
                else if (TPSLService.ToLower().Contains("live"))
                {
                    // Same split as the "uat" branch, with its own fixed prefix.
                    if (objTransactionRequestBean.StrRequestType.ToLower() == "s" || objTransactionRequestBean.StrRequestType.ToLower() == "r" || objTransactionRequestBean.StrRequestType.ToLower() == "o")
                    {   
                        encryptedStr = EncryptRequest + "|" + objTransactionRequestBean.StrMerchantCode + "~";
                        respToken = GenerateToken(EncryptRequest, objTransactionRequestBean);
                        WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "7.02 :: PG LIVE Token S,O,R:" + TPSLService + "strFinalRequestString:" + encryptedStr, objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, respToken);
                    }
                    else
                    {
                        // URL-encoded for the query string, as in the "uat" branch.
                        EncryptRequest = System.Web.HttpUtility.UrlEncode(EncryptRequest);
                        encryptedStr = EncryptRequest + "|" + objTransactionRequestBean.StrMerchantCode + "~";
                        respToken = "https://live.payment-gateway.example/PaymentGateway/ForwardProcessor?encData=" + encryptedStr; 

                        WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "7.02 :: PG LIVE Token T:" + TPSLService + "strFinalRequestString:" + encryptedStr, objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, respToken);
                    }
                    
                }
                else
                {
                    // Every request type goes through GenerateToken when the service URL contains
                    // neither marker.
                    respToken = GenerateToken(EncryptRequest, objTransactionRequestBean);
                    // encryptedStr is still empty on this path, so the log shows no final request
                    // string.
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "7.03 :: PG NORMAL Token:" + TPSLService + "strFinalRequestString:" + encryptedStr, objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, respToken);
                }

                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "7.04 :: PG_getTransactionToken END", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, respToken);
               
                // Null only if GenerateToken returns null.
                return respToken;
            }
            catch (Exception ex)
            {
                    //Write Text File
                    WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " Exception_PG_getTransactionToken() ", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "Message:" + ex.Message.ToString() + "StatckTrace:" + ex.StackTrace + "InnerException" + ex.InnerException);
                    // Rethrown to the retry loop, which logs it again and tries again.
                    throw ex;

            }
        }//function
        //--
        /// <summary>
        /// This function will generate Request for Request ID Generation.
        /// </summary>
        /// <param name="EncryptRequest">Type the EncryptRequest here.</param>
        /// <returns>CreateRequest.</returns>
        public string GenerateToken(String EncryptRequest, TransactionRequestBean objTransactionRequestBean)
        {
            //Proxy
            string strProxyAddress = "";
            // These locals shadow the public proxy properties and are filled from them only on the
            // proxy path.
            string strUserName = "";
            string strPassword="";
            
            // Stays null if neither branch assigns it.
            string resultToken = null;
            try
            {
                // strProxyAuthReq is null unless the caller set it, which selects the SOAP branch.
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "Proxy Authentication required block", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "ProxyAuthReq:" + strProxyAuthReq);
                // "Y" in any case selects the proxied plain HTTP POST.
                if (strProxyAuthReq != null && strProxyAuthReq.ToUpper() == "Y")
                {//proxy authentication
                    WebRequest request = WebRequest.Create(TPSLService);
                    WebProxy proxy = new WebProxy();
                    //get proxy address
                    strProxyAddress = this.strProxyAddress;
                    // The proxy address and user name are logged; only the fact that a password is
                    // present is logged, not its value.
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "Proxy Authentication required block", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "ProxyAddress:" + strProxyAddress);
                    //get username
                    strUserName = this.strUserName;
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "Proxy Authentication required block", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "username:" + strUserName);
                    //get password
                    strPassword = this.strPassword;
                    // A null or blank password still goes into the credential below.
                    if (strPassword != null && strPassword.Trim() != "")
                    {
                        WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "Proxy Authentication required block", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "password captured:");
                    }
                    //add proxy address
                    Uri uri = new Uri(strProxyAddress);
                    // An invalid proxy address throws UriFormatException before this line, and the
                    // outer catch, which handles only WebException, lets it pass up to
                    // PG_getTransactionToken.
                    proxy.Address = uri;
                    // The credential is attached to the proxy, not to the request.
                    proxy.Credentials = new NetworkCredential(strUserName, strPassword);
                    //set proxy address
                    request.Proxy = proxy;
                    // The body is the encrypted request followed by "|", the merchant code and
                    // "~".
                    string encReqMerchantCode = EncryptRequest + "|" + objTransactionRequestBean.StrMerchantCode + "~";
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "7 :: Final AESEncrypted Request to POST at PG END", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, encReqMerchantCode);
                    // ServicePointManager is process-wide, so this pins TLS 1.2 for later HTTP
                    // requests in the process as well.
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    //TLS Version
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(TPSLService);
                    // The same proxy object is attached to the request that is actually sent.
                    req.Proxy = proxy;
                    // The length is the character count, which equals the UTF-8 byte count written
                    // below only when every character is ASCII.
                    req.ContentLength = encReqMerchantCode.Length;
                    // 100000 ms, or 100 seconds, for the response.
                    req.Timeout = 100000;
                    req.Method = "POST";
                    // The body is sent raw with an XML content type, without a SOAP envelope.
                    req.ContentType = "application/xml";
                    using (Stream dataStream = new MemoryStream())
                    {
                        // Closing the writer completes the request body before GetResponse is
                        // called.
                        using (StreamWriter requestWriter = new StreamWriter(req.GetRequestStream()))
                        {
                            requestWriter.Write(encReqMerchantCode);
                            requestWriter.Close();
                        }
                    }
                    // A non-success status throws WebException, which the outer catch logs and
                    // rethrows.
                    HttpWebResponse webResponse = (HttpWebResponse)req.GetResponse();
                    // The response is read as UTF-8 whatever charset the server declares.
                    Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
                    using (StreamReader responseStream = new StreamReader(webResponse.GetResponseStream(), enc))
                    {
                        string strwebResponse = string.Empty;
                        // The whole body becomes the result without any parsing.
                        strwebResponse = responseStream.ReadToEnd();
                        webResponse.Close();
                        resultToken = strwebResponse;
                    }
                  
                }
                else
                {
                              
                    // Default path: a SOAP call to TPSLService with no proxy set.
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "6_1 :: No Proxy Authentication set", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "");
                    // Same "|merchant~" suffix as the proxied path.
                    string encReqMerchantCode = EncryptRequest + "|" + objTransactionRequestBean.StrMerchantCode + "~";
                    WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "7 :: Final AESEncrypted Request to POST at PG END", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, encReqMerchantCode);                  
                    // Pins TLS 1.2 process-wide, as in the proxied path.
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; //TLS Version
                    string url = TPSLService;
                    // Url to service
                    string uriString = TPSLService + "?wsdl";
                    // Url to WSDL for service

                    XmlDocument doc = new XmlDocument();
                    // The encrypted string is placed as text inside getTransactionTokenRequest in
                    // the getTransactionToken element.
                    doc.LoadXml("<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><getTransactionToken xmlns='http://shopping.util.pg.tp.com'><getTransactionTokenRequest>" + encReqMerchantCode + "</getTransactionTokenRequest></getTransactionToken></soap:Body></soap:Envelope>");
                    
                    // A new request to the same service URL.
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                    // Add required headers
                    webRequest.Headers.Add("SOAPAction", uriString);
                    // Specify content type and accepted content types
                    // Read more about accept types at http://www.w3.org/Protocols/rfc2616/rfc2616-sec14.html#sec14.1
                    webRequest.ContentType = "text/xml;charset=\"utf-8\"";
                    // Only XML responses are requested.
                    webRequest.Accept = "text/xml";
                    // Specify HTTP method used with the WebRequest
                    webRequest.Method = "POST";
                    //Create data stream
                    using (Stream stream = webRequest.GetRequestStream())
                    {
                        // Serializes the envelope directly into the request body.
                        doc.Save(stream);
                    }
                    //Create AsyncReosponse
                    IAsyncResult asyncResponse = webRequest.BeginGetResponse(null, null);
                    // Wait for response
                    asyncResponse.AsyncWaitHandle.WaitOne();
                    // The inner try exists so that a WebException from EndGetResponse can read the
                    // error body before rethrowing.
                    try
                    {
                     //Get WebResponse
                     string webResponse = string.Empty;
                    // EndGetResponse throws WebException for non-success HTTP status codes.
                    using (WebResponse response = webRequest.EndGetResponse(asyncResponse))
                     {
                    using (StreamReader rd = new StreamReader(response.GetResponseStream()))
                       {
                         // Writes to standard output on every call, independent of the log
                         // settings.
                         Console.WriteLine("Reading stream");
                         webResponse = rd.ReadToEnd();
                         response.Close();
                       }
                     }
                    // Convert Response into XmlResponse
                   
                    XmlDocument xmlResponse = new XmlDocument();
                    // Clearing the resolver stops the parser from fetching external resources
                    // referenced by the response.
                    xmlResponse.XmlResolver = null;
                    // The parsed response is serialized back to text and loaded into a DataSet;
                    // the code expects the second inferred table's first row to hold the
                    // getTransactionTokenReturn column, and a different response shape throws
                    // here.
                    xmlResponse.LoadXml(webResponse);
                    // Cast XmlResponse to Dataset
                    System.Data.DataSet ds = ConvertXMLToDataSet(xmlResponse.InnerXml);
                    // Feltch Response
                    webResponse = ds.Tables[1].Rows[0]["getTransactionTokenReturn"].ToString();
                    // The gateway's return value becomes the token as-is.
                    resultToken = webResponse;
                  }
                  catch (WebException wex)
                  {
                    //Get ResponseObject
                    WebResponse webResp = wex.Response;
                     string resp;
                     // Takes the error body when the server sent one, otherwise the exception
                     // message.
                     if (webResp != null)
                {
                using (Stream respStream = webResp.GetResponseStream())
                 {
                    StreamReader rd = new StreamReader(respStream);
                    resp = rd.ReadToEnd();
                  }
                }
                 else
                {
                    // Without a response there is only the exception message to read.
                    resp = wex.Message;
                 }
                       // Rethrows with the original stack; the outer catch then logs it.
                       throw;
                  }

                }
                // The raw body on the proxy path, or the SOAP return value.
                return resultToken;
            }
            catch (WebException ex)
            {
                 //Write Text File
                    WriteLogToFile(LogFilePath + "Exception_" + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", " GenerateToken() ", objTransactionRequestBean.StrRequestType, objTransactionRequestBean.StrMerchantCode, objTransactionRequestBean.txnDate, objTransactionRequestBean.StrMerchantTxnRefNumber, objTransactionRequestBean.StrTPSLTxnID, "Message:" + ex.Message.ToString() + "StatckTrace:" + ex.StackTrace + "InnerException" + ex.InnerException);
                    // Logged to the Exception_ file, then rethrown to PG_getTransactionToken,
                    // which logs it again.
                    throw ex;

                
            }
        }

        //---//---Convert XMLToDataSet
        public static DataSet ConvertXMLToDataSet(string xmlData)
        {
            // Parses an XML string into a DataSet whose tables DataSet.ReadXml infers from the
            // element nesting; the reader is closed whether parsing succeeds or not.
            StringReader stream = null;
            XmlTextReader reader = null;
            try
            {
                DataSet xmlDS = new DataSet();
                stream = new StringReader(xmlData);
                // Throws an exception if cannot parse the file.
                reader = new XmlTextReader(stream);
                // External resources are not resolved while the XML is read.
                reader.XmlResolver = null;
                // Tables are inferred from the element nesting, so the table order depends on the
                // document shape.
                xmlDS.ReadXml(reader);
                return xmlDS;
            }
            finally
            {
                // Closing the reader releases the string reader it wraps.
                if (reader != null) reader.Close();
            }
        }
        //---//SSL Certification
        public static bool AcceptAllCertifications(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certification,
            System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Returns true only when the certificate check reported no policy errors.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        //---//---//

        //----------------
        /// <summary>
        /// This function will Varify PG Response and take the sement which is required for PG Response Re-Verification.
        /// </summary>
        /// <param name="PGResponse">Type the PGResponse here.</param>
        /// <returns>VaryfyPageRequest.</returns>
        //--Result for TCI
        public string VerifyPGResponse(String PGResponse, string PropertyPath)
        {//1
            // Decrypts a gateway response with the key and IV read from a property file, splits
            // off the trailing hash field, recomputes the digest over the rest and returns the
            // plain text without the hash only when the two match. Otherwise it returns ERROR078,
            // ERROR079 or ERROR080; exceptions are rethrown.
            try
            {
                // The raw encrypted response is logged with request type "T" whatever the actual
                // type.
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "9 :: Response From PG", "T", "", "", "", "", PGResponse);

                //--------------
                string strLine = null;
                string LS_KEY = null;
                string LS_IV = null;

                string enReqPipe = null;
                string hexHashEncRespPG = null;
                string strHashIndex = null;

                //***
                bool canDecrypt = false;

                // A null PropertyPath throws here and the catch rethrows it.
                string[] strArrPath = PropertyPath.Split('.');
                if (strArrPath.Length > 1)
                {
                    using StreamReader objReader = new StreamReader(PropertyPath);

                    // Reads lskey and lsIv with the same exact, case-sensitive name matching as
                    // getRequestUrl.
                    while ((strLine = objReader.ReadLine()) != null)
                    {
                        //Get lsKey
                        StringCollection lsKeyCollc = new StringCollection();
                        string[] lsKeyArr = strLine.Split('=');
                        lsKeyCollc.AddRange(lsKeyArr);
                        // Only a piece equal to "lskey" matches; the value is the trimmed second
                        // piece.
                        if (lsKeyCollc.Contains("lskey") == true)
                        {
                            LS_KEY = lsKeyArr[1].ToString().Trim();
                            if (LS_KEY == "" || LS_KEY == null)
                            {
                                // Setting this does not stop the method; a blank key is detected
                                // only when decryption fails below.
                                hexHashEncRespPG = "ERROR Msg: Provide Encryption Key";
                            }
                        }

                        //Get lsIv
                        StringCollection lsIvCollc = new StringCollection();
                        string[] lsIvArr = strLine.Split('=');
                        lsIvCollc.AddRange(lsKeyArr);
                        if (lsIvCollc.Contains("lsIv") == true)
                        {
                            LS_IV = lsIvArr[1].ToString().Trim();
                            if (LS_IV == "" || LS_IV == null)
                            {
                                hexHashEncRespPG = "ERROR Msg: Provide Iv";
                            }
                        }

                    }
                }
                else
                {
                    hexHashEncRespPG = "ERROR Msg: Provide property file path. e.g D:\\DotnetIntegrationKit\\Merchant.property";
                }
                // Any exception during a trial decryption with the values read, such as a missing
                // key or corrupt input, makes the method return ERROR080.
                canDecrypt = CanDecryptPGResponse(PGResponse, LS_IV, LS_KEY);
                if (canDecrypt == true)
                {
                    // Decrypts a second time, now keeping the plain text.
                    enReqPipe = TPSLAESSecurity.AESDecrypt(PGResponse, LS_IV, LS_KEY);

                    string[] strHashIdxSplit = enReqPipe.Split('|');

                    // The hash is expected in the last field, such as "hash=AB12"; a last field
                    // without '=' leads to ERROR079.
                    string[] strHashValueSplit = strHashIdxSplit[strHashIdxSplit.Length - 1].ToString().Split('=');// need to consider last value

                    if (strHashValueSplit.Length > 1)
                    {
                        strHashIndex = strHashValueSplit[1].ToString();
                        // "hash=" with nothing after it is also ERROR079.
                        if (strHashIndex == "")
                        {
                            return "ERROR079";//Provide HashValue in PgResponse
                        }
                        // Removing "|hash=<value>" leaves exactly the text the digest was taken
                        // over.
                        string tempstrPGMsg = enReqPipe.Replace("|hash=" + strHashIndex, "");

                        // Fields are split by position for the log entry below.
                        string[] strPgResponseIndex = tempstrPGMsg.Split('|');

                        //Get HashValue of PgResponse
                        
                        byte[] hashFromBytes = GenericCheckSums.getSHA1DigestStringMS(tempstrPGMsg);
                        // Recomputed with the same digest and hex routines as outgoing requests,
                        // and compared as case-sensitive strings.
                        hexHashEncRespPG = GenericCheckSums.ToHexStr(hashFromBytes);
                                                
                        //Verify HashValue
                        if (hexHashEncRespPG == strHashIndex)
                        {
                            // The pieces at positions 3 and 5 are logged as the merchant reference
                            // and the gateway id; a response with fewer than six fields, or one of
                            // these without '=', throws and is rethrown.
                            string[] clntTxnRef = strPgResponseIndex[3].ToString().Split('=');
                            string[] TPSLTxnID = strPgResponseIndex[5].ToString().Split('=');
                            WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "10 :: Descrypted PGResponse", "T", "", "", clntTxnRef[1], TPSLTxnID[1], tempstrPGMsg);
                            // On success the caller gets the decrypted fields without the hash
                            // field.
                            return tempstrPGMsg;
                        }
                        // The digest did not match the hash field.
                        return "ERROR078";//Hash Validation fail
                    }
                    // No usable hash field was found in the decrypted text.
                    return "ERROR079";//Provide HashValue in PgResponse
                }
                // Decryption failed with the key and IV from the property file.
                return "ERROR080";//Red properly File
            }
            catch (Exception ex)
            {
                // Rethrows anything else, such as an unreadable property file.
                throw ex;

            }


        }//function 
        //--Result for TWI
        public string VerifyPGResponse(String PGResponse, String IsKey, String IsIv)
        {//1
            // Same decryption and hash check as the property-file overload, with the key and IV
            // passed directly.
            try
            {
                WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "9 :: Response From PG", "T", "", "", "", "", PGResponse);

                //--------------
                string enReqPipe = null;
                string hexHashEncRespPG = null;
                string strHashIndex = null;

                //***
                bool canDecrypt = false;

                // Decryption failure with the given IV and key gives ERROR080.
                canDecrypt = CanDecryptPGResponse(PGResponse, IsIv, IsKey);
                if (canDecrypt == true)
                {
                    // Decrypts again to get the plain text.
                    enReqPipe = TPSLAESSecurity.AESDecrypt(PGResponse, IsIv, IsKey);

                    string[] strHashIdxSplit = enReqPipe.Split('|');

                    // The last field must be "hash=<value>".
                    string[] strHashValueSplit = strHashIdxSplit[strHashIdxSplit.Length - 1].ToString().Split('=');// need to consider last value

                    if (strHashValueSplit.Length > 1)
                    {
                        strHashIndex = strHashValueSplit[1].ToString();
                        if (strHashIndex == "")
                        {
                            return "ERROR079";//Provide HashValue in PgResponse
                        }
                        // Strips the hash field before recomputing the digest.
                        string tempstrPGMsg = enReqPipe.Replace("|hash=" + strHashIndex, "");

                        string[] strPgResponseIndex = tempstrPGMsg.Split('|');

                        //Get HashValue of PgResponse
                        byte[] hashFromBytes = GenericCheckSums.getSHA1DigestStringMS(tempstrPGMsg);
                        hexHashEncRespPG = GenericCheckSums.ToHexStr(hashFromBytes);
                                                
                        //Verify HashValue
                        if (hexHashEncRespPG == strHashIndex)
                        {
                            // Positions 3 and 5 must exist and contain '=', otherwise this throws
                            // and is rethrown.
                            string[] clntTxnRef = strPgResponseIndex[3].ToString().Split('=');
                            string[] TPSLTxnID = strPgResponseIndex[5].ToString().Split('=');
                            WriteLogToFile(LogFilePath + DateTime.Now.Date.ToString("dd-MM-yyyy") + ".txt", "10 :: Descrypted PGResponse", "T", "", "", clntTxnRef[1], TPSLTxnID[1], tempstrPGMsg);
                            return tempstrPGMsg;
                        }
                        return "ERROR078";//Hash Validation fail
                    }
                    return "ERROR079";//Provide HashValue in PgResponse
                }
                // Returned when the trial decryption failed.
                return "ERROR080";//Red properly File
            }
            catch (Exception ex)
            {
                // Exceptions from decryption or indexing reach the caller.
                throw ex;

            }


        }//function 
         //--using Property-file-path
        public string DecryptPGResponse(String PGResponse, string PropertyPath)
        {//1
            // Decrypts a gateway response with the key and IV from a property file and returns the
            // plain text without any hash check; ERROR080 when decryption fails.
            try
            {
                //--------------
                string strLine = null;
                string LS_KEY = null;
                string LS_IV = null;

                string hexHashEncRespPG = null;

                //***
                bool canDecrypt = false;

                // Needs a '.' in the path to read it; otherwise key and IV stay null and
                // decryption fails into ERROR080.
                string[] strArrPath = PropertyPath.Split('.');
                if (strArrPath.Length > 1)
                {
                    using StreamReader objReader = new StreamReader(PropertyPath);

                    while ((strLine = objReader.ReadLine()) != null)
                    {
                        //Get lsKey
                        StringCollection lsKeyCollc = new StringCollection();
                        string[] lsKeyArr = strLine.Split('=');
                        lsKeyCollc.AddRange(lsKeyArr);
                        if (lsKeyCollc.Contains("lskey") == true)
                        {
                            LS_KEY = lsKeyArr[1].ToString().Trim();
                            if (LS_KEY == "" || LS_KEY == null)
                            {
                                hexHashEncRespPG = "ERROR Msg: Provide Encryption Key";
                            }
                        }

                        //Get lsIv
                        StringCollection lsIvCollc = new StringCollection();
                        string[] lsIvArr = strLine.Split('=');
                        lsIvCollc.AddRange(lsKeyArr);
                        if (lsIvCollc.Contains("lsIv") == true)
                        {
                            LS_IV = lsIvArr[1].ToString().Trim();
                            if (LS_IV == "" || LS_IV == null)
                            {
                                hexHashEncRespPG = "ERROR Msg: Provide Iv";
                            }
                        }

                    }
                }
                else
                {
                    hexHashEncRespPG = "ERROR Msg: Provide property file path. e.g D:\\DotnetIntegrationKit\\Merchant.property";
                }
                // A trial decryption decides between the plain text and ERROR080.
                canDecrypt = CanDecryptPGResponse(PGResponse, LS_IV, LS_KEY);
                if (canDecrypt == true)
                {
                    // Returns the full decrypted text, hash field included.
                    return TPSLAESSecurity.AESDecrypt(PGResponse, LS_IV, LS_KEY);
                }

                // Returned when decryption with the key and IV read from the file throws.
                return "ERROR080";//Red properly File
            }
            catch (Exception ex)
            {
                throw ex;

            }


        }//function 
        //---//---//
        private bool CanDecryptPGResponse(string PGresponse, string lsIv, string lskey)
        {
            // Reports whether decryption succeeds by running it once and discarding the result, so
            // a successful check costs a full decryption before the caller decrypts again.
            try
            {
                // IV comes before key, matching the order the encrypt calls use.
                TPSLAESSecurity.AESDecrypt(PGresponse, lsIv, lskey);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception type counts as "cannot decrypt".
                return false;
            }
        }
        /// <summary>
        /// Reduces an exception to its message text for logging; stack trace and inner exception
        /// are dropped.
        /// </summary>
        public string Get_ExceptionString(Exception ex)
        {
            // Convert.ToString returns an empty string for a null message.
            string Message = Convert.ToString(ex.Message);
            return Message;
        }
    }
}
