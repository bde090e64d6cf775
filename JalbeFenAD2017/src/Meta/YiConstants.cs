/*
 * Message prefixes for failed licence and account steps (pass check, verification code,
 * registration lookup, registration or login, password recovery), each ending in a full-width
 * colon so the detail follows; RegisterKeyRoot is a registry subkey path relative to whatever hive
 * it is opened under.
 */
namespace JalbeFen.Entity.Meta
{
    /// <summary>
    /// 授权管理的日志信息和注册表路径
    /// </summary>
    public static class YiConstants
    {
        public const string UnionCheckCertificate = "联网检查通行证失败：";
        public const string UnionCertificateConformity = "解析通行证失败：";
        public const string SendVerificationCode = "发送验证码失败：";
        public const string VerificationCodeParsingFailure = "解析验证码结果失败：";
        public const string MobileNotRegistered = "查询手机号是否注册失败：";
        public const string UnionAnalysisFailed = "解析联网结果失败：";
        public const string MobileRegistrationFailed = "手机号注册或登录失败：";
        public const string ParsingMobileRegistrationFailed = "解析手机号注册或登录结果失败：";
        public const string ParsingMobileResetFailed = "解析找回密码结果失败：";
        public const string RegisterKeyRoot = @"Software\JalbeFen";
    }
}
