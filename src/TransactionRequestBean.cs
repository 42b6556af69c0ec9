/*
 * Holds the values of one transaction request as a mutable set of string properties, each a plain
 * get/set wrapper around its own private field. No property validates, converts or trims its
 * value, and no property depends on another, so they can be set in any order and any unset one
 * reads back as null. Callers fill the object and read it back; whatever format a value needs,
 * such as for amounts, dates or codes, is left to the code that sets or reads it.
 */
namespace DotNetIntegrationKit_Core
{
    /// <summary>
    /// Every member is a string, including amounts, dates and numbers, so nothing is parsed or
    /// range-checked when a value is assigned, and an empty string stays distinct from null.
    /// </summary>
    public class TransactionRequestBean
    {
        /// <summary>
        /// The amount is kept exactly as given; a value such as 100.50 is not normalized, so its
        /// formatting reaches every reader unchanged.
        /// </summary>
        private string _StrAmount;

        public string StrAmount
        {
            get { return _StrAmount; }
            set { _StrAmount = value; }
        }


        private string _StrBankCode;

        public string StrBankCode
        {
            get { return _StrBankCode; }
            set { _StrBankCode = value; }
        }


        private string _StrMerchantTxnRefNumber;

        public string StrMerchantTxnRefNumber
        {
            get { return _StrMerchantTxnRefNumber; }
            set { _StrMerchantTxnRefNumber = value; }
        }

        private string _StrCustomerName;

        public string StrCustomerName
        {
            get { return _StrCustomerName; }
            set { _StrCustomerName = value; }
        }

        private string _StrCurrencyCode;

        public string StrCurrencyCode
        {
            get { return _StrCurrencyCode; }
            set { _StrCurrencyCode = value; }
        }

        private string _StrEmail;

        public string StrEmail
        {
            get { return _StrEmail; }
            set { _StrEmail = value; }
        }
        private string _StrITC;

        public string StrITC
        {
            get { return _StrITC; }
            set { _StrITC = value; }
        }
        private string _StrMerchantCode;

        public string StrMerchantCode
        {
            get { return _StrMerchantCode; }
            set { _StrMerchantCode = value; }
        }
        private string _StrMobileNumber;

        public string StrMobileNumber
        {
            get { return _StrMobileNumber; }
            set { _StrMobileNumber = value; }
        }
        /// <summary>
        /// The refund amount has its own field, separate from StrAmount, so setting one never
        /// changes the other.
        /// </summary>
        private string _StrRefundAmount;

        public string StrRefundAmount
        {
            get { return _StrRefundAmount; }
            set { _StrRefundAmount = value; }
        }
        private string _StrRequestType;

        public string StrRequestType
        {
            get { return _StrRequestType; }
            set { _StrRequestType = value; }
        }
        private string _StrReturnURL;

        public string StrReturnURL
        {
            get { return _StrReturnURL; }
            set { _StrReturnURL = value; }
        }

        private string _StrS2SReturnURL;
        public string StrS2SReturnURL
        {
            get { return _StrS2SReturnURL; }
            set { _StrS2SReturnURL = value; }
        }
        private string _StrShoppingCartDetails;

        public string StrShoppingCartDetails
        {
            get { return _StrShoppingCartDetails; }
            set { _StrShoppingCartDetails = value; }
        }
        private string _StrSocialMediaIdentifier;

        public string StrSocialMediaIdentifier
        {
            get { return _StrSocialMediaIdentifier; }
            set { _StrSocialMediaIdentifier = value; }
        }
        private string _StrUniqueCustomerId;

        public string StrUniqueCustomerId
        {
            get { return _StrUniqueCustomerId; }
            set { _StrUniqueCustomerId = value; }
        }
        /// <summary>
        /// Backs the StrTPSLTxnID property below; the field and property names differ, so a search
        /// for either name should also cover the other.
        /// </summary>
        private string _StrDALVORIOTxnID;

        public string StrTPSLTxnID
        {
            get { return _StrDALVORIOTxnID; }
            set { _StrDALVORIOTxnID = value; }
        }
        /// <summary>
        /// The date is stored as text, and no date format is enforced here.
        /// </summary>
        private string _txnDate;

        public string txnDate
        {
            get { return _txnDate; }
            set { _txnDate = value; }
        }
        /// <summary>
        /// Backs PropertyPath, whose public name drops the Str prefix that the field keeps.
        /// </summary>
        private string _StrPropertyPath;

        public string PropertyPath
        {
            get { return _StrPropertyPath; }
            set { _StrPropertyPath = value; }
        }
        private string _StrCardID;

        public string StrCardID
        {
            get { return _StrCardID; }
            set { _StrCardID = value; }
        }

        /// <summary>
        /// IsKey and IsIv hold plain strings despite their Is prefix; they carry no boolean value
        /// in this class and are stored without any checks.
        /// </summary>
        private string _IsKey;
        public string IsKey
        {
            get { return _IsKey; }
            set { _IsKey = value; }
        }
        private string _IsIv;
        public string IsIv
        {
            get { return _IsIv; }
            set { _IsIv = value; }
        }
        private string _MMID;

        public string MMID
        {
            get { return _MMID; }
            set { _MMID = value; }
        }
        private string _RegisteredMobileNumber;

        public string RegisteredMobileNumber
        {
            get { return _RegisteredMobileNumber; }
            set { _RegisteredMobileNumber = value; }
        }
        private string _OTP;

        public string OTP
        {
            get { return _OTP; }
            set { _OTP = value; }
        }
        /// <summary>
        /// Backs strTxnType; this property and the two after it have public names that start with a
        /// lowercase str, unlike most others in the class.
        /// </summary>
        private string _TxnType;

        public string strTxnType
        {
            get { return _TxnType; }
            set { _TxnType = value; }
        }
        /// <summary>
        /// Backs strTxnsubType, whose casing differs from the field name TxnSubType, so anything
        /// that refers to the property by name must use the property's exact spelling.
        /// </summary>
        private string _TxnSubType;

        public string strTxnsubType
        {
            get { return _TxnSubType; }
            set { _TxnSubType = value; }
        }
        private string _strAccountNo;

        public string strAccountNo
        {
            get { return _strAccountNo; }
            set { _strAccountNo = value; }
        }
    }
}
