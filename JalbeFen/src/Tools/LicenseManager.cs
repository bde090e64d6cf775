/*
 * Handles a licensing and account flow against a remote service and the Windows registry, through
 * one shared instance that holds an RSA public key and the registry names used for stored codes.
 * Every encrypted request method follows the same path. It builds a User, serializes it with
 * ArticleManager and encrypts that text and the GlobalData AES key with the public key. It then
 * form-url-encodes both as paramString and paramAESKey, posts them through HttpPostEncrypt,
 * AES-decrypts the reply with that same key and deserializes it into a User. CheckLicense instead
 * sends the serialized User unencrypted through HttpPostJson. Failures in the HTTP call or in
 * decrypting and parsing are logged and become a null or false result, while the registry helpers
 * read and write codes under YiZhuanRegisterKey through WinRegister.
 */
using Microsoft.Win32;
using System;
using System.Net;
using System.Text;
using JalbeFen.Entity;
using JalbeFen.Entity.Meta;
using System.Runtime.CompilerServices;
using System.IO;
using Newtonsoft.Json;
using YiArticle.Common;
using YiArticle.Tools;
using Newtonsoft.Json.Converters;

namespace JalbeFen.Tools
{
    /// <summary>
    /// 授权管理
    /// </summary>
    public class LicenseManager
    {
        /// <summary>
        /// 公钥，密钥
        /// </summary>
        public string PublicKey;

        /// <summary>
        /// Registry subkey path assigned to WinRegister.SubKey before every read and write in this
        /// class; CreateYiZhuanRegisterKey checks for it and creates it when it is missing.
        /// </summary>
        public string YiZhuanRegisterKey;
        

        //注册激活码的项
        public string YiZhiActivationItem;

        //注册PCode项
        public string YiZhiPCodeItem;

        #region 单实例控制

        /// <summary>
        /// 保存单例实例
        /// </summary>
        private static LicenseManager instance = null;

        /// <summary>
        /// 单线程锁
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary>
        /// 获取单实例
        /// </summary>
        public static LicenseManager Instance
        {
            // Keeps the JIT from inlining the getter; this has no effect on the locking below.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Outer check lets calls after the first creation skip the lock entirely.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        // Second check inside the lock: if two threads both passed the outer
                        // check, only the first to enter creates the instance and the second
                        // reuses it.
                        if (instance == null)
                        {
                            instance = new LicenseManager();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region 私有构造方法
        /// <summary>
        /// Private, so Instance is the only way to obtain an object; the public fields are filled
        /// once here but remain writable, and any later change is seen by every caller of Instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LicenseManager()
        {
            // Key in the XML RSAKeyValue form with Base64 Modulus and Exponent elements; each
            // encrypted request passes it as the second RSACryptoService2 constructor argument,
            // with null as the first.
            PublicKey = "<RSAKeyValue><Modulus>oBowv+GaqYtkStA9WJWAKzNreY+hLmDfnFd3PLk2vbvS8xhocq4UFr2ir/vP81sHknDlniV7VebnAYg5BcB3Ul4XUFsRoeX85CJU4OARmUGmzWzTAAF5lrv4SOX/5hVr55U+EmUeW/LGkFCkv5QoyCInR5MydmMzlvPT9h2GFyq0LEGxNbNiU8kzHJiEknEMI5nDybhoTA0Vqmuc2lHhj/F+/mz4jwTjjcAeeWTO0hxp7M4meFDoFepnBt14A8U75u/d9O6iC1WcjcW9dXBpYL5uZh27u9P7WKjV3xPjieyjzHSYbjPtAFB/zgyV4ksZvwL53pImPhcD+8tqVlt6lw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            YiZhuanRegisterKey = @"";
            YiZhiActivationItem = @"";
            YiZhiPCodeItem = @"";
        }

        #endregion


        /// <summary>
        /// 把验证信息写入注册表
        /// </summary>
        /// <param name="keyValue"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WritePCode(string keyValue)
        {
            // A fresh WinRegister per call; SubKey has to be set before WriteRegeditKey so the
            // value is written under YiZhuanRegisterKey with YiZhiPCodeItem as its name.
            WinRegister win = new WinRegister();
            //设置路径
            win.SubKey = YiZhuanRegisterKey;
            //调用注册表中的写入数据
            win.WriteRegeditKey(YiZhiPCodeItem, keyValue);
        }

        /// <summary>
        /// 把验证信息写入注册表
        /// </summary>
        /// <param name="keyValue"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteActivationCode(string keyValue)
        {
            // Same write path as WritePCode but under the YiZhiActivationItem name, which is the
            // value GetActivationCode reads back.
            WinRegister win = new WinRegister();
            //设置路径
            win.SubKey = YiZhuanRegisterKey;
            //调用注册表中的写入数据
            win.WriteRegeditKey(YiZhiActivationItem, keyValue);
        }


        /// <summary>
        /// 检查通行证
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User CheckLicense()
        {

            // The identity code comes from GlobalData rather than from GetIdentityCode, and the
            // same value is stamped onto the reply after parsing.
            string identityCode = GlobalData.Instance.IdentityCode;
            string ActivateCode = "";
            // Id is IdWorker.maxWorkerId here, whereas the encrypted variants draw a new id from
            // IdWorker.Instance.nextId(); ActivateCode is always the empty string.
            User mUserObj = new User() { Id = IdWorker.maxWorkerId, IdentityCode = identityCode, ActivateCode = ActivateCode };

            string resultString = "";
            try
            {
                // The serialized User is posted as the raw request body, with no encryption and no
                // form field name.
                resultString = HttpPostJson(GlobalData.Instance.ArticleApiValidateUserUrl, ArticleManager.Instance.SerializeObject(mUserObj));
            }
            catch (Exception ex)
            {
                // HttpPostJson logs and rethrows; catching here leaves resultString empty, so the
                // check below returns null instead of propagating the exception.
                LogManager.WriteLog(LogFile.Trace, YiConstants.UnionCheckCertificate + ex.Message);
            }
            if (String.IsNullOrEmpty(resultString))
            {
                return null;

            }
            User muser = null;
            try
            {
                // If the body deserializes to null, the IdentityCode assignment throws and lands
                // in the catch, so the method still returns null.
                muser = JsonConvert.DeserializeObject<JalbeFen.Entity.User>(resultString);
                // Overwrites any identity code sent back by the server with the local one.
                muser.IdentityCode = identityCode;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Trace, YiConstants.UnionCertificateConformity + ex.Message);
            }

            if (muser == null)
            {
                return null;
            }
            return muser;
        }

        /// <summary>
        /// 检查通行证
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User CheckLicenseEncryt()
        {

            string identityCode = GlobalData.Instance.IdentityCode;
            string ActivateCode = "";
            // Each call gets a new id from IdWorker, so two calls never send the same Id value
            // from this generator instance.
            User mUserObj = new User() { Id = IdWorker.Instance.nextId(), IdentityCode = identityCode, ActivateCode = ActivateCode };

            string paramString = ArticleManager.Instance.SerializeObject(mUserObj);
            //加密参数
            RSACryptoService2 rsa = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
            // Serialization and encryption sit outside any try, so an exception here propagates to
            // the caller instead of being logged.
            string paramStringEncrypt = rsa.Encrypt(paramString); //加密后

            // Name and value are both URL-encoded in UTF-8 so any reserved characters in the
            // encrypted text survive form parsing on the server.
            string parameter = System.Web.HttpUtility.UrlEncode("paramString", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);

            //加密AESKey
            string paramAESKey = rsa.Encrypt(GlobalData.Instance.AesKey);

            // Appended after paramString, giving a body shaped like paramString=A&paramAESKey=B;
            // the reply is later decrypted with the same GlobalData.Instance.AesKey that is
            // encrypted here.
            parameter += "&" + System.Web.HttpUtility.UrlEncode("paramAESKey", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);


            string resultString = "";
            try
            {
                // Same endpoint as CheckLicense, but with the encrypted form body.
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiValidateUserUrl, parameter);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Trace, YiConstants.UnionCheckCertificate + ex.Message);
            }
            if (String.IsNullOrEmpty(resultString))
            {
                return null;

            }
            User muser = null;
            string resultStringDecrypt = "";
            try
            {

                // The reply is decrypted and parsed directly: unlike the SMS, login and recover
                // methods there is no UrlDecode step and no date converter.
                resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                muser = JsonConvert.DeserializeObject<JalbeFen.Entity.User>(resultStringDecrypt);
                muser.IdentityCode = identityCode;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Trace, YiConstants.UnionCertificateConformity + ex.Message);
            }

            if (muser == null)
            {
                return null;
            }
            return muser;
        }

        /// <summary>
        /// 检查通行证
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User CheckLicenseEncrytByMobileNo(string mobileNo)
        {

            string identityCode = GlobalData.Instance.IdentityCode;
            string ActivateCode = "";
            // Carries the mobile number instead of an activation code; the User's ActivateCode is
            // left at whatever default the User type gives it.
            User mUserObj = new User() { Id = IdWorker.Instance.nextId(), IdentityCode = identityCode, MobileNo = mobileNo };

            string paramString = ArticleManager.Instance.SerializeObject(mUserObj);
            //加密参数
            RSACryptoService2 rsa = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
            string paramStringEncrypt = rsa.Encrypt(paramString); //加密后

            string parameter = System.Web.HttpUtility.UrlEncode("paramString", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);

            //加密AESKey
            string paramAESKey = rsa.Encrypt(GlobalData.Instance.AesKey);

            parameter += "&" + System.Web.HttpUtility.UrlEncode("paramAESKey", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);


            string resultString = "";
            try
            {
                // Posts to the mobile-number validation endpoint; the rest of the flow matches
                // CheckLicenseEncryt, including stamping the local identity code onto the reply.
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiValidateUserByMobileNoUrl, parameter);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Trace, YiConstants.UnionCheckCertificate + ex.Message);
            }
            if (String.IsNullOrEmpty(resultString))
            {
                return null;

            }
            User muser = null;
            string resultStringDecrypt = "";
            try
            {

                resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                muser = JsonConvert.DeserializeObject<JalbeFen.Entity.User>(resultStringDecrypt);
                muser.IdentityCode = identityCode;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Trace, YiConstants.UnionCertificateConformity + ex.Message);
            }

            if (muser == null)
            {
                return null;
            }
            return muser;
        }

        
        /// <summary>
        /// 用户手机注册
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="MobileNo"></param>
        /// <param name="userPwd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User SmsValidateCodeEncrypt(string UserName, string MobileNo, string userPwd)
        {
            // The fourth CreateTempUser argument is empty here, while Register passes the received
            // verification code in that position.
            User mUserObj = UserManager.Instance.CreateTempUser(UserName, MobileNo, GlobalData.Instance.IdentityCode, "", userPwd);

            string paramString = ArticleManager.Instance.SerializeObject(mUserObj);
            //加密参数
            RSACryptoService2 rsa = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
            string paramStringEncrypt = rsa.Encrypt(paramString); //加密后

            string parameter = System.Web.HttpUtility.UrlEncode("paramString", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);

            //加密AESKey
            string paramAESKey = rsa.Encrypt(GlobalData.Instance.AesKey);

            parameter += "&" + System.Web.HttpUtility.UrlEncode("paramAESKey", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);

            string resultString = "";
            try
            {
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiSmsValidateCodeUrl, parameter);
            }
            catch (Exception ex)
            {
                // Sending failures are logged to the Error log here, unlike the Trace log used by
                // the license checks.
                LogManager.WriteLog(LogFile.Error, YiConstants.SendVerificationCode + ex.Message);
            }
            if (String.IsNullOrEmpty(resultString))
            {
                return null;
            }
            User muser = null;
            string resultStringDecrypt = "";

            //解密
            try
            {
                resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                // The decrypted reply is itself percent-encoded, so it is URL-decoded before JSON
                // parsing.
                resultStringDecrypt = System.Web.HttpUtility.UrlDecode(resultStringDecrypt);



                IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
                // Date strings in the reply are parsed in year-month-day hour:minute form to the
                // minute, with no seconds part.
                timeConverter.DateTimeFormat = "yyyy-MM-dd HH:mm";
                muser = JsonConvert.DeserializeObject<JalbeFen.Entity.User>(resultStringDecrypt, timeConverter);
                // A successful parse returns here; the identity code is not stamped onto this
                // reply.
                return muser;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.VerificationCodeParsingFailure + ex.Message);
            }

            // Reached only after the catch, when muser is still null.
            return muser;
        }


        /// <summary>
        /// 找回密码验证码
        /// </summary>
        /// <param name="MobileNo"></param>
        /// <param name="userPwd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User SmsValidateCodeRecover(string MobileNo, string userPwd)
        {
            // The mobile number fills both the user-name and mobile-number arguments, since no
            // separate user name is supplied.
            User mUserObj = UserManager.Instance.CreateTempUser(MobileNo, MobileNo, GlobalData.Instance.IdentityCode, "", userPwd);

            string paramString = ArticleManager.Instance.SerializeObject(mUserObj);
            //加密参数
            RSACryptoService2 rsa = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
            string paramStringEncrypt = rsa.Encrypt(paramString); //加密后

            string parameter = System.Web.HttpUtility.UrlEncode("paramString", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);

            //加密AESKey
            string paramAESKey = rsa.Encrypt(GlobalData.Instance.AesKey);

            parameter += "&" + System.Web.HttpUtility.UrlEncode("paramAESKey", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);


            string resultString = "";
            try
            {
                // Only the endpoint differs from SmsValidateCodeEncrypt; decoding and parsing
                // follow the same steps.
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiSmsValidateCodeRecoverUrl, parameter);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.SendVerificationCode + ex.Message);
            }
            if (String.IsNullOrEmpty(resultString))
            {
                return null;
            }
            User muser = null;
            string resultStringDecrypt = "";

            //解密
            try
            {
                resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                resultStringDecrypt = System.Web.HttpUtility.UrlDecode(resultStringDecrypt);



                IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
                timeConverter.DateTimeFormat = "yyyy-MM-dd HH:mm";
                muser = JsonConvert.DeserializeObject<JalbeFen.Entity.User>(resultStringDecrypt, timeConverter);
                return muser;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.VerificationCodeParsingFailure + ex.Message);
            }

            return muser;
        }


        /// <summary>
        /// 是否已注册
        /// </summary>
        /// <param name="MobileNo"></param>
        /// <param name="userPwd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MobileRegistered(string MobileNo, string userPwd)
        {
            // Builds the same request as Login; only the endpoint and the reduction of the reply
            // to a bool differ.
            User mUserObj = UserManager.Instance.CreateTempUser(MobileNo, MobileNo, GlobalData.Instance.IdentityCode, "", userPwd);

            string paramString = ArticleManager.Instance.SerializeObject(mUserObj);
            //加密参数
            RSACryptoService2 rsa = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
            string paramStringEncrypt = rsa.Encrypt(paramString); //加密后

            string parameter = System.Web.HttpUtility.UrlEncode("paramString", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);

            //加密AESKey
            string paramAESKey = rsa.Encrypt(GlobalData.Instance.AesKey);

            parameter += "&" + System.Web.HttpUtility.UrlEncode("paramAESKey", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);


            string resultString = "";
            try
            {
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiMobileNoRegisteredUrl, parameter);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.MobileNotRegistered + ex.Message);
                // Unlike the other request methods, a sending failure returns false straight away
                // rather than relying on the empty-result check.
                return false;
            }
            if (String.IsNullOrEmpty(resultString))
            {
                return false;
            }
            User muser = null;
            string resultStringDecrypt = "";

            //解密
            try
            {
                resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                resultStringDecrypt = System.Web.HttpUtility.UrlDecode(resultStringDecrypt);



                IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
                timeConverter.DateTimeFormat = "yyyy-MM-dd HH:mm";
                muser = JsonConvert.DeserializeObject<JalbeFen.Entity.User>(resultStringDecrypt, timeConverter);
                // Only an ApiResult.Code of 1 gives true; any other code gives false, and a null
                // muser or ApiResult throws into the catch, which also returns false. So false
                // covers both a number that is not registered and a failed call.
                if (muser.ApiResult.Code == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.UnionAnalysisFailed + ex.Message);
                return false;
            }


        }


        /// <summary>
        /// 用户手机注册
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="MobileNo"></param>
        /// <param name="ValidateCode"></param>
        /// <param name="userPwd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User Register(string UserName, string MobileNo, string ValidateCode ,string userPwd)
        {
            // The received verification code is passed as the fourth argument, alongside the user
            // name, mobile number and password.
            User mUserObj = UserManager.Instance.CreateTempUser(UserName, MobileNo, GlobalData.Instance.IdentityCode, ValidateCode, userPwd);

            string paramString = ArticleManager.Instance.SerializeObject(mUserObj);
            //加密参数
            RSACryptoService2 rsa = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
            string paramStringEncrypt = rsa.Encrypt(paramString); //加密后

            string parameter = System.Web.HttpUtility.UrlEncode("paramString", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);

            //加密AESKey
            string paramAESKey = rsa.Encrypt(GlobalData.Instance.AesKey);

            parameter += "&" + System.Web.HttpUtility.UrlEncode("paramAESKey", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);

            string resultString = "";
            try
            {
                // Posts to the registration endpoint; the caller receives the parsed User, or null
                // when sending or parsing fails.
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiUserRegisterUrl, parameter);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.MobileRegistrationFailed + ex.Message);
            }
            if (String.IsNullOrEmpty(resultString))
            {
                return null;
            }
            User muser = null;
            string resultStringDecrypt = "";

            //解密
            try
            {
                resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                resultStringDecrypt = System.Web.HttpUtility.UrlDecode(resultStringDecrypt);



                IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
                timeConverter.DateTimeFormat = "yyyy-MM-dd HH:mm";
                muser = JsonConvert.DeserializeObject<JalbeFen.Entity.User>(resultStringDecrypt, timeConverter);
                return muser;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.ParsingMobileRegistrationFailed + ex.Message);
            }

            return muser;
        }


        /// <summary>
        /// 用户手机登录
        /// </summary>
        /// <param name="MobileNo"></param>
        /// <param name="userPwd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User Login(string MobileNo, string userPwd)
        {
            // As in the other mobile flows, the mobile number serves as the user name.
            User mUserObj = UserManager.Instance.CreateTempUser(MobileNo, MobileNo, GlobalData.Instance.IdentityCode, "", userPwd);

            string paramString = ArticleManager.Instance.SerializeObject(mUserObj);
            //加密参数
            RSACryptoService2 rsa = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
            string paramStringEncrypt = rsa.Encrypt(paramString); //加密后

            string parameter = System.Web.HttpUtility.UrlEncode("paramString", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);

            //加密AESKey
            string paramAESKey = rsa.Encrypt(GlobalData.Instance.AesKey);

            parameter += "&" + System.Web.HttpUtility.UrlEncode("paramAESKey", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);

            string resultString = "";
            try
            {
                // Posts the login request; a null return covers both an empty reply and a reply
                // that fails to decrypt or parse.
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiUserLoginUrl, parameter);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.MobileRegistrationFailed + ex.Message);
            }
            if (String.IsNullOrEmpty(resultString))
            {
                return null;
            }
            User muser = null;
            string resultStringDecrypt = "";

            //解密
            try
            {
                resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                resultStringDecrypt = System.Web.HttpUtility.UrlDecode(resultStringDecrypt);



                IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
                timeConverter.DateTimeFormat = "yyyy-MM-dd HH:mm";
                muser = JsonConvert.DeserializeObject<JalbeFen.Entity.User>(resultStringDecrypt, timeConverter);
                return muser;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.ParsingMobileRegistrationFailed + ex.Message);
            }

            return muser;
        }


        /// <summary>
        /// 用户找回密码
        /// </summary>
        /// <param name="MobileNo"></param>
        /// <param name="ValidateCode"></param>
        /// <param name="userPwd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public User Recover(string MobileNo, string ValidateCode, string userPwd)
        {
            // Carries the verification code together with the new password in one temporary User.
            User mUserObj = UserManager.Instance.CreateTempUser(MobileNo, MobileNo, GlobalData.Instance.IdentityCode, ValidateCode, userPwd);

            string paramString = ArticleManager.Instance.SerializeObject(mUserObj);
            //加密参数
            RSACryptoService2 rsa = new RSACryptoService2(null, LicenseManager.Instance.PublicKey);
            string paramStringEncrypt = rsa.Encrypt(paramString); //加密后

            string parameter = System.Web.HttpUtility.UrlEncode("paramString", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramStringEncrypt, Encoding.UTF8);

            //加密AESKey
            string paramAESKey = rsa.Encrypt(GlobalData.Instance.AesKey);

            parameter += "&" + System.Web.HttpUtility.UrlEncode("paramAESKey", Encoding.UTF8) + "=" + System.Web.HttpUtility.UrlEncode(paramAESKey, Encoding.UTF8);

            string resultString = "";
            try
            {
                // Posts to the recover endpoint; the response handling is identical to Register
                // and Login.
                resultString = HttpPostEncrypt(GlobalData.Instance.ArticleApiUserRecoverUrl, parameter);
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.MobileRegistrationFailed + ex.Message);
            }
            if (String.IsNullOrEmpty(resultString))
            {
                return null;
            }
            User muser = null;
            string resultStringDecrypt = "";

            //解密
            try
            {
                resultStringDecrypt = RSACryptoService2.AesDecrypt(resultString, GlobalData.Instance.AesKey);

                resultStringDecrypt = System.Web.HttpUtility.UrlDecode(resultStringDecrypt);



                IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
                timeConverter.DateTimeFormat = "yyyy-MM-dd HH:mm";
                muser = JsonConvert.DeserializeObject<JalbeFen.Entity.User>(resultStringDecrypt, timeConverter);
                return muser;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, YiConstants.ParsingMobileResetFailed + ex.Message);
            }

            return muser;
        }

        /// <summary>
        /// 提交POST方法
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="body">参数已经拼好的字符串</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string HttpPost(string url, string body)
        {
            try
            {
                string result = string.Empty;
                

                // The request goes through LHttpHelp with a form content type; the body is
                // expected to be fully encoded by the caller.
                YiArticle.Common.LHttpHelp LHttp = new YiArticle.Common.LHttpHelp();
                LHttp.ContentType = "application/x-www-form-urlencoded";
                result = LHttp.Post(url, body);
                return result;

            }

            catch (Exception e)
            {
                LogManager.WriteLog(LogFile.Error, e.Message);
                // Only the message is carried over, so callers receive a plain Exception without
                // the original type or stack trace.
                throw new Exception(e.Message);
            }


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string HttpPostJson(string url, string body)
        {
            try
            {
                string result = string.Empty;
                System.Text.Encoding encoding = System.Text.Encoding.UTF8;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);


                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.KeepAlive = true;

                // ContentLength must be the UTF-8 byte count, not the character count: a body
                // containing "é" is one character but two bytes.
                byte[] postData = encoding.GetBytes(body);
                request.ContentLength = postData.Length;
                // The whole body is written before GetResponse, which sends the request and waits
                // for the reply.
                request.GetRequestStream().Write(postData, 0, postData.Length);

                // For error HTTP status codes GetResponse throws a WebException, which ends in the
                // catch below and is rethrown as a plain Exception.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // The response is read as UTF-8 whatever charset the server declares.
                using (StreamReader _Reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return _Reader.ReadToEnd();
                }

            }

            catch (Exception e)
            {
                LogManager.WriteLog(LogFile.Error, e.Message);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 提交POST方法加密
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="param">参数已经拼好的字符串</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string HttpPostEncrypt(string url, string param)
        {
            try
            {
                string result = string.Empty;
                System.Text.Encoding encoding = System.Text.Encoding.UTF8;
                // Bytes are computed first so ContentLength can be set before the request stream
                // is opened; setting it afterwards is rejected by HttpWebRequest.
                byte[] postData = encoding.GetBytes(param);

                //根据url创建HttpWebRequest对象  
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = postData.Length;
                req.GetRequestStream().Write(postData, 0, postData.Length);

                // Same response handling as HttpPostJson: error statuses throw into the catch and
                // the body is read as UTF-8.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();

                using (StreamReader _Reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return _Reader.ReadToEnd();
                }

            }

            catch (Exception e)
            {
                LogManager.WriteLog(LogFile.Error, e.Message);
                throw new Exception(e.Message);
            }
        }
        
        

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetIdentityCode()
        {
            YiArticle.Tools.Computer Anis = new YiArticle.Tools.Computer();
            // Joins the three hardware values with no separator, so the result changes when any
            // one of them changes.
            string strU = Anis.CpuID + Anis.SystemType + Anis.TotalPhysicalMemory;
            return strU;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetActivationCode()
        {
            WinRegister reg = new WinRegister();
            //设置路径
            reg.SubKey = YiZhuanRegisterKey;
            //读取注册表key
            object ob = reg.ReadRegeditKey(YiZhiActivationItem, YiZhuanRegisterKey, RegDomain.HKEY_CURRENT_USER);

            // A missing value comes back as null and is turned into an empty string, so callers
            // never receive null.
            if (ob != null)
            {
                return ob.ToString();
            }
            else
            {
                return "";
            }


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateYiZhuanRegisterKey()
        {
            WinRegister register = new WinRegister();
            // Existence is checked relative to YiConstants.RegisterKeyRoot, which is set as the
            // parent before the check.
            register.SubKey = YiConstants.RegisterKeyRoot;
            // Creates the subkey under HKEY_CURRENT_USER only when it is absent, so repeated calls
            // leave an existing key and its values untouched.
            if (!register.IsSubKeyExist(LicenseManager.Instance.YiZhuanRegisterKey))
                register.CreateSubKey(LicenseManager.Instance.YiZhuanRegisterKey, RegDomain.HKEY_CURRENT_USER);

        }


    }
}
