/*
 * Describes one registry value to check: where it lives (domain, subkey and value name), the value
 * actually read, the value expected and its kind, plus two extra string tags.
 */
using Microsoft.Win32;
using YiArticle.Tools;

namespace JalbeFen.Tools
{
    public struct RegisterItem
    {
        public RegDomain Domain;
        public string Subkey;
        public string ValueKey;
        public string RealValue;
        public string ExpectedValue;
        public RegValueKind ValueKind;
        public string InnerCode;
        public string ExcelVer;

        /// <summary>
        /// ExcelVer is not a parameter, so every item built here starts with an empty ExcelVer that
        /// must be assigned separately.
        /// </summary>
        public RegisterItem(RegDomain _domain, string _subKey, 
            string _valueKey, string _realValue, string _expectedValue,
            RegValueKind _kind, string _innerCode = "")
        {
            Domain = _domain;
            Subkey = _subKey;
            ValueKey = _valueKey;
            RealValue = _realValue;
            ExpectedValue = _expectedValue;
            ValueKind = _kind;
            InnerCode = _innerCode;
            ExcelVer = string.Empty;
        }

        /// <summary>
        /// Copies all eight fields, including ExcelVer, which building a new item through the
        /// constructor would reset to empty.
        /// </summary>
        public RegisterItem Copy()
        {
            RegisterItem copiedItem = new RegisterItem()
            {
                Domain = this.Domain,
                Subkey = this.Subkey,
                ValueKey = this.ValueKey,
                RealValue = this.RealValue,
                ExpectedValue = this.ExpectedValue,
                ValueKind = this.ValueKind,
                InnerCode = this.InnerCode,
                ExcelVer = this.ExcelVer,
            };
            return copiedItem;
        }
    }
}
