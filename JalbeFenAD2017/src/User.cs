/*
 * Carries a user's account data: identity and activation codes, activation and expiry dates, total
 * and remaining check counts, mobile validation, login and remember-me settings, membership type,
 * coupon, origin and an attached API result.
 */
using System;

namespace JalbeFen.Entity
{
    public class User
    {
        public long Id { get; set; }

        public string UserName { get; set; }

        public string IdentityCode { get; set; }

        public string ActivateCode { get; set; }

        public string PCode { get; set; }

        /// <summary>
        /// Flags such as this one are strings rather than bools, so callers compare them as text.
        /// </summary>
        public string IsActive { get; set; }

        public DateTime FirstActivateDate { get; set; }

        public DateTime LastActivateDate { get; set; }

        public DateTime ExpireDate { get; set; }

        public int TotalCheckTimes { get; set; }

        public int LeftCheckTimes { get; set; }

        public string MobileNo { get; set; }

        public string ValidateCode { get; set; }

        public DateTime LastValidateTime { get; set; }

        public string IsRegistered { get; set; }

        public string Password { get; set; }

        public DateTime EntryTime { get; set; }

        public string RememberPassword { get; set; }

        public DateTime RememberExpire { get; set; }

        /// <summary>
        /// 会员类型
        /// </summary>
        public string VipType { get; set; }

        /// <summary>
        /// 会员类型名称
        /// </summary>
        public string VipTypeName { get; set; }

        public string CouponId { get; set; }

        public decimal CouponPrice { get; set; }

        public string UserFrom { get; set; }

        public ApiResult ApiResult { get; set; }

        public User()
        {
            // Every new user starts with a result built from 1 and two empty strings, so ApiResult
            // is non-null until it is reassigned.
            this.ApiResult = new ApiResult(1, "", "");
        }
    }
}
