using System.Collections.Generic;

namespace JalbeFen.Entity
{
    /// <summary>
    /// 原创性验证-句子 - Version1
    /// </summary>
    public class OriginalCheckSentence
    {
        /// <summary>
        /// 句子
        /// </summary>
        public string Sentence { get; set; }

        /// <summary>
        /// 相似度
        /// </summary>
        public double SimilarDegree { get; set; }

        /// <summary>
        /// 句子平台
        /// </summary>
        public IDictionary<string,double> SentencePlantform { get; set; }
    }
}
