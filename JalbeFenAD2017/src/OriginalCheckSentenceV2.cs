using System;
using System.Collections.Generic;

namespace JalbeFen.Entity
{
    /// <summary>
    /// 原创性验证-句子 - Version 2
    /// </summary>
    public class OriginalCheckSentenceV2
    {
        /// <summary>
        /// 句子
        /// </summary>
        public string Sentence { get; set; }

        /// <summary>
        /// 相似度
        /// </summary>
        public double RVBaiDu { get; set; }

        /// <summary>
        /// 相似度
        /// </summary>
        public double RV360 { get; set; }

        /// <summary>
        /// 相似度
        /// </summary>
        public double RVSouGou { get; set; }

        /// <summary>
        /// 句子平台
        /// </summary>
        public IDictionary<string, double> SentencePlantform { get; set; }
    }
}
