/*
 * Holds the JSONPath expressions and member names for reading the four check results, the
 * result-state codes, strings that stand for empty or blank values, escape and line-break
 * literals, and the method names and message prefixes written to the log. Entries starting with $
 * are JSONPath from the root of the response; the plain names are keys read inside each element
 * those paths select. Several V2 and V3 entries hold the identical path, so both readings see one
 * field, and editing one of such a pair without the other would split them.
 */
namespace JalbeFen.Entity
{
    /// <summary>
    /// 检测结果的 JSON 路径、键、结果码和日志文字（ArticleCheckResult 使用）。
    ///
    /// 四种检测结果都是一个 JSON 对象：{"code":1,"msg":"成功","data":{...}}，
    /// code 为 1 或 -7 表示检测成功。data 的内容：
    ///
    /// 风险审查 Article.RiskCheck：
    ///   "sentences": [{"sentence":"含有风险词的句子"}],
    ///   "words":     [{"where":2,"type":100,"level":3,"violation":{"hint":"提示"}}]
    ///   where 1 = 标题，2 = 正文；type 100 政治敏感 / 200 色情低俗 / 400 广告营销 / 600 违法违规；level 1-3。
    ///
    /// 标题分析 Article.TitleAnalysis：
    ///   "category": "一级分类:科技,二级分类:数码"   （名称:值，逗号分隔，取值部分）
    ///   "emotion":  "积极" | "中性" | "消极"
    ///   "hints":    "标题中的禁用词提示"
    ///   "section":  "1" 标题分段（含分隔符），"0" 不分段
    ///
    /// 标签提取 Article.LabelExtract：
    ///   "tags": [{"label":"标签","weight":0.35}]
    ///
    /// 原创检测 Article.OriginalAnalysis（V2 与 V3 读同一份数据，分数为 0-100）：
    ///   "articleId": 1,
    ///   "score": 86.5,           总分（百度）
    ///   "sougouScore": 80.1, "score360": 90.2, "bingScore": 85, "dayuScore": 88   （没有分数时为 "-"）
    ///   "scoreResult": true, "sentencesResult": true, "relatedArticleResult": true, "titleResult": true,
    ///   "sentences": [{"sentence":"句子","similarDegree":12.5,"rvBaiDu":0.1,"rv360":0.15,"rvSouGou":0.12,
    ///                  "plantform":[{"name":"百度","similarDegree":10}]}],   （rv* 为 0-1 的比例，similarDegree 为 0-100）
    ///   "relatedArticles": [{"title":"","description":"","author":"","link":"","platform":"",
    ///                        "similarDegree":30,"publishTime":"2018-01-01"}],
    ///   "titleSimilar": [{"title":"相似标题","similarDegree":40,"plantform":[{"name":"百度","similarDegree":40}]}]
    /// </summary>
    public static class Constants
    {
        // 通用
        public const string REST_RESPONSE_CODE = "$.code";
        /// <summary>
        /// Sits next to the code path as the msg member of the same top-level object.
        /// </summary>
        public const string REST_RESPONSE_MESSAGE = "$.msg";
        /// <summary>
        /// Marker for a missing value; it is the same text the service sends in place of an
        /// unavailable platform score, so those score fields may be a string rather than a number.
        /// </summary>
        public const string EMPTY_RESULT = "-";
        /// <summary>
        /// An ASCII space and U+3000, the full-width ideographic space used in Chinese text, as
        /// further blank markers.
        /// </summary>
        public const string EMPTY_RESULT_1 = " ";
        public const string EMPTY_RESULT_2 = "\u3000";
        public const string SPACE4 = "    ";
        /// <summary>
        /// CRLF and bare LF, the two line-break forms text can arrive in.
        /// </summary>
        public const string COMMON_NEW_LINE = "\r\n";
        public const string COMMON_NEW_LINE_1 = "\n";
        /// <summary>
        /// Four characters, backslash r backslash n: the CRLF pair as it appears escaped inside
        /// JSON text, not the control characters themselves.
        /// </summary>
        public const string ESCATE_TRANSLATE_0D0A = "\\r\\n";
        /// <summary>
        /// ESCAPE_D is one double-quote character and ESCAPE_BUS one backslash; the C# escapes make
        /// both look longer than they are.
        /// </summary>
        public const string ESCAPE_D = "\"";
        public const string ESCAPE_BUS = "\\";
        public const string COMMON_EXCEPTION_MSG = ", Exception: ";

        // 风险审查
        public const string RISK_CHECK_RESULT_NO_CHECK = "0";
        /// <summary>
        /// The risk-check states are the strings "0" and "1", not numbers.
        /// </summary>
        public const string RISK_CHECK_RESULT_CHECKED = "1";
        /// <summary>
        /// Selects the sentences array as a whole; the constant after it is fixed display text, not
        /// a key, although it sits among the keys.
        /// </summary>
        public const string JSON_RISK_CHECK_SENTENCES_ROW = "$.data.sentences";
        public const string JSON_RISK_CHECK_SENTENCES_ROW_HINT = "文章中有句子含有风险词，请查看详情";
        public const string JSON_RISK_CHECK_WORDS_ROW = "$.data.words";
        /// <summary>
        /// type, level and violation are keys inside each element of the words array; hint is one
        /// level deeper, inside violation.
        /// </summary>
        public const string JSON_RISK_CHECK_WORDS_COLUMN_TYPE = "type";
        public const string JSON_RISK_CHECK_WORDS_COLUMN_LEVEL = "level";
        public const string JSON_RISK_CHECK_WORDS_COLUMN_VIOLATION = "violation";
        public const string JSON_RISK_CHECK_WORDS_COLUMN_VIOLATION_HINT = "hint";
        /// <summary>
        /// The [*] wildcard selects the where value of every word at once, so for words
        /// [{where:2},{where:1}] it yields 2 and then 1, a list rather than a single token.
        /// </summary>
        public const string JSON_RISK_CHECK_RTYPE_ROW = "$.data.words[*].where";

        // 标题分析
        public const string JSON_TITLE_ANALYSIS_CATEGORY_ROW = "$.data.category";
        /// <summary>
        /// category, emotion, hints and section are all read straight from data as single values.
        /// </summary>
        public const string JSON_TITLE_ANALYSIS_EMOTION_ROW = "$.data.emotion";
        public const string JSON_TITLE_ANALYSIS_HINTS_ROW = "$.data.hints";
        public const string JSON_TITLE_ANALYSIS_SECTION_ROW = "$.data.section";
        /// <summary>
        /// Compared value for section is the string "1", matching the documented field, which the
        /// service sends as a string.
        /// </summary>
        public const string JSON_TITLE_ANALYSIS_SECTION_RESULT = "1";

        // 标签提取
        public const string JSON_TITLE_ANALYSIS_ARTICLE_TAGS_ROW = "$.data.tags";
        /// <summary>
        /// Despite the TITLE_ANALYSIS prefix, these are the keys inside each element of the
        /// label-extraction tags array.
        /// </summary>
        public const string JSON_TITLE_ANALYSIS_ARTICLE_TAGS_COLUMN_LABEL = "label";
        public const string JSON_TITLE_ANALYSIS_ARTICLE_TAGS_COLUMN_WEIGHT = "weight";

        // 原创检测
        public const string JSON_ORIGINAL_CHECK_PARAM_ARTICLE_ID = "$.data.articleId";
        /// <summary>
        /// The V2 and V3 totals read one and the same field, as do the other V2/V3 pairs in this
        /// group.
        /// </summary>
        public const string JSON_ORIGINAL_CHECK_TOTAL_SCORE_V2 = "$.data.score";
        public const string JSON_ORIGINAL_CHECK_TOTAL_SCORE_V3 = "$.data.score";
        public const string JSON_ORIGINAL_CHECK_TOTAL_SCORE_SOUGOU_V2 = "$.data.sougouScore";
        public const string JSON_ORIGINAL_CHECK_TOTAL_SCORE_SOUGOU_V3 = "$.data.sougouScore";
        public const string JSON_ORIGINAL_CHECK_TOTAL_SCORE_360_V2 = "$.data.score360";
        public const string JSON_ORIGINAL_CHECK_TOTAL_SCORE_BING = "$.data.bingScore";
        public const string JSON_ORIGINAL_CHECK_TOTAL_SCORE_DAYU = "$.data.dayuScore";
        /// <summary>
        /// Each of these result paths selects a single true/false flag rather than a list.
        /// </summary>
        public const string JSON_ORIGINAL_CHECK_RESULT = "$.data.scoreResult";
        public const string JSON_ORIGINAL_CHECK_RESULT_RELATED_ARTICLE = "$.data.relatedArticleResult";
        public const string JSON_ORIGINAL_CHECK_SENTENCES_RESULT_V2 = "$.data.sentencesResult";
        public const string JSON_ORIGINAL_CHECK_SENTENCES_RESULT_V3 = "$.data.sentencesResult";
        public const string JSON_ORIGINAL_CHECK_TITLE_RESULT = "$.data.titleResult";

        public const string JSON_ORIGINAL_CHECK_SENTENCES_ROW = "$.data.sentences";
        /// <summary>
        /// Same path as the row constant above it: both select the one sentences array.
        /// </summary>
        public const string JSON_ORIGINAL_CHECK_SENTENCES_RESULT_ROW = "$.data.sentences";
        public const string JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SENTENCE = "sentence";
        public const string JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SIMILAR_DEGREE = "similarDegree";
        /// <summary>
        /// The key is plantform, spelled exactly as in the documented JSON so lookups match; the
        /// name key after it is read inside each of that list's elements.
        /// </summary>
        public const string JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SENTENCE_PLANTFORM = "plantform";
        public const string JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_INNER_KEY = "name";
        public const string JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_RVBAIDU = "rvBaiDu";
        public const string JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_RV360 = "rv360";
        public const string JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_RVSOUGOU = "rvSouGou";

        /// <summary>
        /// The column names below are read inside each element of relatedArticles, not from data
        /// itself.
        /// </summary>
        public const string JSON_ORIGINAL_CHECK_RELATED_ARTICLE_ROW = "$.data.relatedArticles";
        public const string JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_ARTICLE_TITLE = "title";
        public const string JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_ARTICLE_DESCRIPTION = "description";
        public const string JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_AUTHOR = "author";
        public const string JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_LINKADD = "link";
        public const string JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_PLANTFORMNAME = "platform";
        public const string JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_SIMILAR_DEGREE = "similarDegree";
        public const string JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_PUBLISH_TIME = "publishTime";

        /// <summary>
        /// Unlike the other row paths this one ends in [*], so it selects each titleSimilar element
        /// separately instead of the array as one token.
        /// </summary>
        public const string JSON_ORIGINAL_CHECK_TITLE_SIMILAR_ROW = "$.data.titleSimilar[*]";
        public const string JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_TITLE = "title";
        public const string JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_SIMILAR_DEGREE = "similarDegree";
        /// <summary>
        /// As for sentences, each title's plantform list holds items keyed by name.
        /// </summary>
        public const string JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_TITLE_PLANTFORM = "plantform";
        public const string JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_INNER_KEY = "name";

        // 日志：方法名
        public const string GET_ORIGINAL_CHECK_SENTENCE_METHOD_NAME = "ArticleCheckResult.getOriginalCheckSentences";
        /// <summary>
        /// Method names for log lines; some end in ": " or ", Parameter: " so a value can follow
        /// directly, others have no separator at all.
        /// </summary>
        public const string GET_ORIGINAL_CHECK_SIMILAR_ARTICLE_METHOD_NAME = "ArticleCheckResult.getOriginalCheckRelatedArticles";
        public const string GET_ORIGINAL_CHECK_TITLE_SIMILAR_METHOD_NAME = "ArticleCheckResult.getOriginalCheckTitleSimilar";
        public const string GET_ORIGINAL_CHECK_ARTICLE_ID_METHOD_NAME = "ArticleCheckResult.getOriginalCheckArticleId";
        public const string GET_ORIGINAL_CHECK_SCORE_RESULT_METHOD_NAME = "ArticleCheckResult.getOriginalScoreResult";
        public const string GET_ORIGINAL_CHECK_RELATED_ARTICLE_RESULT_METHOD_NAME = "ArticleCheckResult.getOriginalRelatedArticleResult";
        public const string GET_ORIGINAL_CHECK_SENTENCE_RESULT_MEHTOD_NAME = "ArticleCheckResult.getOriginalSentencesResult";
        public const string GET_ORIGINAL_CHECK_TITLE_RESULT_MEHTOD_NAME = "ArticleCheckResult.getOriginalTitleSimliarResult";
        public const string GET_ORIGINAL_CHECK_SOUGOU_SCORE_V3_METHOD_NAME = "ArticleCheckResult.getSougouOriginScore: ";
        public const string GET_ORIGINAL_CHECK_360_SCORE_V2_METHOD_NAME = "ArticleCheckResult.get360OriginScoreV2";
        public const string GET_ORIGIN_TOTAL_SCORE_V2_METHOD_NAME = "ArticleCheckResult.getOriginTotalScoreV2: ";
        public const string GET_ORIGINAL_CHECK_BAIDU_SCORE_V3_METHOD_NAME = "ArticleCheckResult.getBaiduOriginScoreV3: ";
        public const string GET_ORIGINAL_CHECK_BAIDU_SCORE_V2_METHOD_NAME = "ArticleCheckResult.getBaiduOriginScoreV2: ";
        public const string GET_ORIGINAL_CHECK_BING_SCORE_METHOD_NAME = "ArticleCheckResult.getBingOriginScore, Parameter: ";
        public const string GET_ORIGINAL_CHECK_DAYU_SCORE_METHOD_NAME = "ArticleCheckResult.getDayuOriginScore, Parameter: ";
        public const string GET_ARTICLE_TAGS_METHOD_NAME = "ArticleCheckResult.getArticleTags: ";
        public const string GET_ANALYSIS_TITLE_SECTION_METHOD_NAME = "ArticleCheckResult.getAnalysisTitleSection";

        // 日志：出错信息
        public const string GET_ANALYSIS_TITLE_CATEGORY_EXCEPTION_MSG = "读取标题分类出错：";
        /// <summary>
        /// Message prefixes ending in a full-width colon, so the error detail follows directly.
        /// </summary>
        public const string GET_ANALYSIS_TITLE_HINTS_EXCPEITON_MSG = "读取标题分析出错：";
        public const string GET_RISK_CHECK_CONTENT_EXCEPTION_MSG = "读取风险审查结果出错：";
        public const string GET_RISK_CHECK_DETAILS_EXCEPTION_MSG = "读取风险审查详情出错：";
        public const string GET_RISK_CHECK_RTYPE_EXPCETION_MSG = "读取风险位置出错：";
        /// <summary>
        /// This one is a method name rather than a message and has no trailing colon.
        /// </summary>
        public const string GET_RESTFUL_RESULT_CODE_EXCEPTION_MSG = "ArticleCheckResult.getResultCode";
    }
}
