/*
 * Turns JSON text stored on the current Article into typed results: original-content checks
 * (matched sentences, related articles, title similarity, per-source scores), title analysis
 * (hints, emotion, section, category), extracted tags and risk-check findings. The parameterless
 * methods each read one of CurrentArticle's OriginalAnalysis, TitleAnalysis, LabelExtract or
 * RiskCheck strings, directly or through getRiskCheckDetails. They parse that text with Json.NET,
 * select tokens through paths held in Constants, and map them into lists, strings, numbers or
 * flags. The methods taking a jsonString read flags, ids and response codes from the string passed
 * in instead. Parse and conversion failures are caught, logged through LogManager and turned into
 * null, 0, false or an empty string, so callers often cannot tell a failure from an absent result.
 * CurrentArticle must be assigned before the Article-reading methods run, and getRiskCheckContent
 * also writes RiskStatus as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalbeFen;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalbeFen.Entity
{
    /// <summary>
    /// Holds the results of checking one article and extracts typed values from its JSON analysis
    /// strings; it can be created directly or shared through Instance.
    /// </summary>
    public class ArticleCheckResult
    {

        /// <summary>
        /// Source of all JSON read by the parameterless getters. They read this Article's strings,
        /// not the like-named properties of this class, and a null value here makes them throw
        /// before their try blocks.
        /// </summary>
        private Article currentArticle;
        /// <summary>
        /// Plain storage: getResultCode and getResultMsg return what they parse and do not write
        /// these two fields.
        /// </summary>
        private int resultCode;
        private string resultMsg;
        /// <summary>
        /// Stored only; the parsing methods read the Article's RiskCheck, OriginalAnalysis,
        /// TitleAnalysis and LabelExtract instead of these four fields.
        /// </summary>
        private string riskCheck;
        private string originalAnalysis;
        private string titleAnalysis;
        private string labelExtract;
        /// <summary>
        /// Set to "0" by the constructor and rewritten by getRiskCheckContent to one of the
        /// RISK_CHECK_RESULT constants; left unchanged when that method matches the path but finds
        /// no rows.
        /// </summary>
        private string _riskStatus;
        /// <summary>
        /// Image bytes kept as the array reference handed to the setter; no method here reads or
        /// copies them.
        /// </summary>
        private byte[] selectoinImage;
        private byte[] checkResultImage;
        /// <summary>
        /// Lazily created shared instance, built at most once under padlock.
        /// </summary>
        private static ArticleCheckResult instance = null;
        /// <summary>
        /// Lock object used only while creating instance, so concurrent first reads of Instance end
        /// up with one object.
        /// </summary>
        private static readonly object padlock = new object();

        public ArticleCheckResult()
        {
            // A fresh result starts with risk status "0" until getRiskCheckContent assigns one of
            // its constants.
            RiskStatus = "0";
        }

        /// <summary>
        /// Returns one shared object across callers. The public constructor still allows separate
        /// instances, which share no state with this one.
        /// </summary>
        public static ArticleCheckResult Instance
        {
            get
            {
                // The outer null check skips the lock once the instance exists. The inner check,
                // inside the lock, stops a thread that waited on the lock from building a second
                // object after another thread already did.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new ArticleCheckResult();
                        }
                    }
                }
                return instance;
            }
        }
        public Article CurrentArticle { get => currentArticle; set => currentArticle = value; }
        public int ResultCode { get => resultCode; set => resultCode = value; }
        public string ResultMsg { get => resultMsg; set => resultMsg = value; }
        public string RiskCheck { get => riskCheck; set => riskCheck = value; }
        public string OriginalAnalysis { get => originalAnalysis; set => originalAnalysis = value; }
        public string TitleAnalysis { get => titleAnalysis; set => titleAnalysis = value; }
        public string LabelExtract { get => labelExtract; set => labelExtract = value; }
        public string RiskStatus { get => _riskStatus; set => _riskStatus = value; }
        public byte[] SelectoinImage { get => selectoinImage; set => selectoinImage = value; }
        public byte[] CheckResultImage { get => checkResultImage; set => checkResultImage = value; }


        /// <summary>
        /// Builds the sentence-level match list. Each row matched by the sentences path is an array
        /// of objects, and each object gives a sentence, its overall similar degree and an array of
        /// per-source entries that becomes a key-to-degree dictionary. Returns null when
        /// OriginalAnalysis is empty or any step fails. Returns an empty list when the first
        /// matched row has no values.
        /// </summary>
        public List<OriginalCheckSentence> getOriginalCheckSentencesV3()
        {
            // Read outside the try block, so a null CurrentArticle throws to the caller instead of
            // being logged.
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (originalAnalysisResult != "" && originalAnalysisResult != null)
            {
                // Stays unused on failure: the catch returns null directly, so a partially filled
                // list never reaches the caller.
                List<OriginalCheckSentence> originalCheckSentenceList = null;
                try
                {
                    JObject jsonObject = JObject.Parse(originalAnalysisResult);
                    // Passing true makes Json.NET raise an exception when the path matches
                    // nothing, and the catch turns that into null rather than an empty list.
                    IEnumerable<JToken> jsonRows = jsonObject.SelectTokens(Constants.JSON_ORIGINAL_CHECK_SENTENCES_ROW, true);
                    originalCheckSentenceList = new List<OriginalCheckSentence>();
                    JToken jsonRow;
                    foreach (JToken row in jsonRows)
                    {
                        jsonRow = row;
                        // An empty row ends the whole scan, not just this row, so any rows after
                        // it are ignored.
                        if (!jsonRow.HasValues)
                        {
                            break;
                        }
                        string tempArray = jsonRow.ToString();
                        // The row is serialised back to text and parsed again. The cast throws if
                        // the row is not an array, which sends the method to its catch.
                        JArray jaData = (JArray)JsonConvert.DeserializeObject(tempArray);
                        if (jaData != null && jaData.Count > 0)
                        {
                            for (int i = 0; i <= jaData.Count - 1; i++)
                            {
                                OriginalCheckSentence originalCheckSentenceV3 = new OriginalCheckSentence();
                                // Reuses jsonRow for the current element. The foreach has its own
                                // row variable, so the outer loop is not affected.
                                jsonRow = JObject.Parse(jaData[i].ToString());
                                // A missing column gives a null token and its ToString call
                                // throws, so one incomplete element makes the whole method return
                                // null.
                                originalCheckSentenceV3.Sentence = jsonRow[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SENTENCE].ToString();
                                originalCheckSentenceV3.SimilarDegree = Convert.ToDouble(jsonRow[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SIMILAR_DEGREE].ToString());
                                tempArray = jsonRow[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SENTENCE_PLANTFORM].ToString();
                                string key = "";
                                double value = 0;
                                // The per-source column holds a JSON array that is parsed
                                // separately. An empty or null array leaves the sentence with an
                                // empty dictionary rather than null.
                                JArray jaDataInner = (JArray)JsonConvert.DeserializeObject(tempArray);
                                JToken jsonRowInner;
                                Dictionary<string, double> sentencePlatform = new Dictionary<string, double>();
                                if (jaDataInner != null && jaDataInner.Count > 0)
                                {
                                    for (int y = 0; y <= jaDataInner.Count - 1; y++)
                                    {
                                        jsonRowInner = JObject.Parse(jaDataInner[y].ToString());
                                        key = jsonRowInner[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_INNER_KEY].ToString();
                                        value = Convert.ToDouble(jsonRowInner[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SIMILAR_DEGREE].ToString());
                                        // Dictionary.Add throws on a repeated key, so two entries
                                        // with the same key in one sentence make the whole call
                                        // return null.
                                        sentencePlatform.Add(key, value);
                                    }
                                }
                                originalCheckSentenceV3.SentencePlantform = sentencePlatform;
                                originalCheckSentenceList.Add(originalCheckSentenceV3);
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Logs the raw input under the method-name constant and discards any sentences
                    // already collected.
                    LogManager.WriteMethodExceptionLog(originalAnalysisResult, Constants.GET_ORIGINAL_CHECK_SENTENCE_METHOD_NAME, ex);
                    return null;
                }
                return originalCheckSentenceList;
            }
            else
                return null;
        }

        /// <summary>
        /// Same traversal as getOriginalCheckSentencesV3, but over the result-row path, and it
        /// reads three fixed numeric columns per sentence instead of a per-source dictionary. A
        /// missing column, non-numeric value or non-array row returns null for the whole list.
        /// </summary>
        public List<OriginalCheckSentenceV2> getOriginalCheckSentencesV2()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (originalAnalysisResult != "" && originalAnalysisResult != null)
            {
                List<OriginalCheckSentenceV2> originalCheckSentenceList = null;
                try
                {
                    JObject jsonObject = JObject.Parse(originalAnalysisResult);
                    // Uses JSON_ORIGINAL_CHECK_SENTENCES_RESULT_ROW, a different path from the V3
                    // method, with the no-match error flag so a missing path lands in the catch.
                    IEnumerable<JToken> jsonRows = jsonObject.SelectTokens(Constants.JSON_ORIGINAL_CHECK_SENTENCES_RESULT_ROW, true);
                    originalCheckSentenceList = new List<OriginalCheckSentenceV2>();
                    JToken jsonRow;
                    foreach (JToken row in jsonRows)
                    {
                        jsonRow = row;
                        // An empty row stops the scan; rows after it are skipped.
                        if (!jsonRow.HasValues)
                        {
                            break;
                        }
                        string tempArray = jsonRow.ToString();
                        // The cast fails for a row that is not an array, and the catch then
                        // returns null.
                        JArray jaData = (JArray)JsonConvert.DeserializeObject(tempArray);
                        if (jaData != null && jaData.Count > 0)
                        {
                            for (int i = 0; i <= jaData.Count - 1; i++)
                            {
                                OriginalCheckSentenceV2 originalCheckSentence = new OriginalCheckSentenceV2();
                                jsonRow = JObject.Parse(jaData[i].ToString());
                                originalCheckSentence.Sentence = jsonRow[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SENTENCE].ToString();
                                // Each of the three values is converted with the current culture.
                                // An empty string throws FormatException here and the method
                                // returns null.
                                originalCheckSentence.RVBaiDu = Convert.ToDouble(jsonRow[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_RVBAIDU].ToString());
                                originalCheckSentence.RV360 = Convert.ToDouble(jsonRow[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_RV360].ToString());
                                originalCheckSentence.RVSouGou = Convert.ToDouble(jsonRow[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_RVSOUGOU].ToString());
                                originalCheckSentenceList.Add(originalCheckSentence);
                            }
                        }

                    }

                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(originalAnalysisResult, Constants.GET_ORIGINAL_CHECK_SENTENCE_METHOD_NAME, ex);
                    return null;
                }
                return originalCheckSentenceList;

            }
            else
                return null;
        }



        /// <summary>
        /// Maps each object in the related-article rows to an OriginalCheckRelatedArticle with
        /// title, description, author, link, platform, similar degree and publish time. Returns
        /// null on empty input or on any failure. Returns an empty list when the first matched row
        /// has no values.
        /// </summary>
        public List<OriginalCheckRelatedArticle> getOriginalCheckRelatedArticles()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (originalAnalysisResult != "" && originalAnalysisResult != null)
            {
                List<OriginalCheckRelatedArticle> originalCheckSimilarArticleList = null;
                try
                {
                    JObject jsonObject = JObject.Parse(originalAnalysisResult);
                    // With the error flag set, a missing related-article path throws and the
                    // method returns null.
                    IEnumerable<JToken> jsonRows = jsonObject.SelectTokens(Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_ROW, true);
                    originalCheckSimilarArticleList = new List<OriginalCheckRelatedArticle>();
                    JToken jsonRow;
                    foreach (JToken row in jsonRows)
                    {
                        jsonRow = row;
                        // An empty row ends the loop, so rows after it are never read.
                        if (!jsonRow.HasValues)
                        {
                            break;
                        }
                        string jsonRowArray = jsonRow.ToString();
                        JArray jaData = (JArray)JsonConvert.DeserializeObject(jsonRowArray);
                        if (jaData != null && jaData.Count > 0)
                        {

                            for (int i = 0; i <= jaData.Count - 1; i++)
                            {
                                OriginalCheckRelatedArticle originalCheckSimilarArticle = new OriginalCheckRelatedArticle();
                                jsonRow = JObject.Parse(jaData[i].ToString());
                                originalCheckSimilarArticle.ArticleTitle = jsonRow[Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_ARTICLE_TITLE].ToString();
                                originalCheckSimilarArticle.ArticleDescription = jsonRow[Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_ARTICLE_DESCRIPTION].ToString();
                                originalCheckSimilarArticle.Author = jsonRow[Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_AUTHOR].ToString();
                                originalCheckSimilarArticle.LinkAdd = jsonRow[Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_LINKADD].ToString();
                                originalCheckSimilarArticle.PlatformName = jsonRow[Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_PLANTFORMNAME].ToString();
                                // The only numeric field; the others are copied as the token's
                                // text. A missing column of any kind still fails the whole list,
                                // because ToString is called on a null token.
                                originalCheckSimilarArticle.SimilarDegree = Convert.ToDouble(jsonRow[Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_SIMILAR_DEGREE].ToString());
                                // Publish time is kept as text, with no date parsing.
                                originalCheckSimilarArticle.PublishTime = jsonRow[Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_PUBLISH_TIME].ToString();
                                // Filled from the same link column as LinkAdd, so both properties
                                // start with equal text.
                                originalCheckSimilarArticle.compLinkAdd = jsonRow[Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_LINKADD].ToString();
                                originalCheckSimilarArticleList.Add(originalCheckSimilarArticle);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(originalAnalysisResult, Constants.GET_ORIGINAL_CHECK_SIMILAR_ARTICLE_METHOD_NAME, ex);
                    return null;
                }
                return originalCheckSimilarArticleList;
            }
            else
                return null;
        }



        /// <summary>
        /// Unlike the sentence methods, each token matched by the title-similar path is itself one
        /// object rather than an array of objects. Each match yields a title, a similar degree and,
        /// from a nested array, a per-source dictionary. Returns null on empty input or failure.
        /// </summary>
        public List<OriginalCheckTitleSimilar> getOriginalCheckTitleSimilar()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (originalAnalysisResult != "" && originalAnalysisResult != null)
            {
                List<OriginalCheckTitleSimilar> originalCheckTitleSimilarList = null;
                try
                {
                    JObject jsonObject = JObject.Parse(originalAnalysisResult);
                    IEnumerable<JToken> jsonRows = jsonObject.SelectTokens(Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_ROW, true);
                    originalCheckTitleSimilarList = new List<OriginalCheckTitleSimilar>();
                    foreach (JToken jsonRow in jsonRows)
                    {
                        // An empty match ends the loop; later matches are skipped.
                        if (!jsonRow.HasValues)
                        {
                            break;
                        }
                        OriginalCheckTitleSimilar originalCheckTitleSimilar = new OriginalCheckTitleSimilar();
                        // A missing title column gives a null token; ToString on it throws and the
                        // whole list becomes null.
                        string value = jsonRow[Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_TITLE].ToString();
                        originalCheckTitleSimilar.ArticleTile = value;
                        value = jsonRow[Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_SIMILAR_DEGREE].ToString();
                        originalCheckTitleSimilar.SimilarDegree = Convert.ToDouble(value);
                        value = jsonRow[Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_TITLE_PLANTFORM].ToString();
                        // The per-source column is parsed as a JSON array. A non-array value fails
                        // the cast and the method returns null.
                        JArray jaData = (JArray)JsonConvert.DeserializeObject(value);
                        string titlePlantformName = "";
                        double titlePlantformValue = 0;
                        // When the array is empty or null, TitlePlantform is never assigned and
                        // keeps whatever default OriginalCheckTitleSimilar gives it.
                        if (jaData != null && jaData.Count > 0)
                        {
                            JToken jsonRowInner;
                            Dictionary<string, double> titlePlantform = new Dictionary<string, double>();
                            for (int i = 0; i <= jaData.Count - 1; i++)
                            {
                                jsonRowInner = JObject.Parse(jaData[i].ToString());
                                titlePlantformName = jsonRowInner[Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_INNER_KEY].ToString();
                                titlePlantformValue = Convert.ToDouble(jsonRowInner[Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_SIMILAR_DEGREE].ToString());
                                // A repeated source name throws from Dictionary.Add and ends the
                                // whole call with null.
                                titlePlantform.Add(titlePlantformName, titlePlantformValue);
                            }
                            originalCheckTitleSimilar.TitlePlantform = titlePlantform;
                        }
                        originalCheckTitleSimilarList.Add(originalCheckTitleSimilar);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(originalAnalysisResult, Constants.GET_ORIGINAL_CHECK_TITLE_SIMILAR_METHOD_NAME, ex);
                    return null;
                }
                return originalCheckTitleSimilarList;
            }
            else
                return null;
        }

        /// <summary>
        /// Reads the article id from the given JSON string rather than from CurrentArticle. Returns
        /// 0 for empty input, a missing path, or any parse or conversion failure, so 0 also means
        /// no id was found.
        /// </summary>
        public int getOriginalCheckArticleId(string jsonString)
        {
            int result = 0;
            if (jsonString != "" && jsonString != null)
            {
                try
                {

                    JObject jsonObject = JObject.Parse(jsonString);
                    // SelectToken without the error flag returns null on no match, which leaves
                    // result at 0 without logging.
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_PARAM_ARTICLE_ID);
                    string strValue = string.Empty;
                    if (value != null)
                    {
                        strValue = value.ToString();
                        // Convert.ToInt32 throws on text outside Int32 range or with a fraction
                        // such as "12.5"; the catch then logs and returns 0.
                        result = Convert.ToInt32(strValue);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(jsonString, Constants.GET_ORIGINAL_CHECK_ARTICLE_ID_METHOD_NAME, ex);
                    return 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a boolean flag from the given string at JSON_ORIGINAL_CHECK_RESULT. A missing path
        /// or empty input gives false without logging. Malformed JSON, or a value other than true
        /// or false, gives false after logging.
        /// </summary>
        public bool getOriginalScoreResult(string jsonString)
        {
            bool result = false;
            if (jsonString != "" && jsonString != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(jsonString);
                    // No error flag here, so a missing path returns null instead of throwing.
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_RESULT);
                    string strValue = string.Empty;
                    if (value != null)
                    {
                        strValue = value.ToString();
                        // bool.Parse ignores case and surrounding spaces, so Json.NET's "True" for
                        // a JSON true parses, while "1" or "yes" throws and the method returns
                        // false.
                        result = bool.Parse(strValue);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(jsonString, Constants.GET_ORIGINAL_CHECK_SCORE_RESULT_METHOD_NAME, ex);
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Same flag pattern as getOriginalScoreResult, read from the related-article result path.
        /// </summary>
        public bool getOriginalRelatedArticleResult(string jsonString)
        {
            bool result = false;
            if (jsonString != "" && jsonString != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(jsonString);
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_RESULT_RELATED_ARTICLE);
                    string strValue = string.Empty;
                    if (value != null)
                    {
                        strValue = value.ToString();
                        result = bool.Parse(strValue);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(jsonString, Constants.GET_ORIGINAL_CHECK_RELATED_ARTICLE_RESULT_METHOD_NAME, ex);
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Same flag pattern, read from the V3 sentence result path; false covers both an explicit
        /// false and every failure.
        /// </summary>
        public bool getOriginalSentencesResultV3(string jsonString)
        {
            bool result = false;
            if (jsonString != "" && jsonString != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(jsonString);
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_SENTENCES_RESULT_V3);
                    string strValue = string.Empty;
                    if (value != null)
                    {
                        strValue = value.ToString();
                        result = bool.Parse(strValue);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(jsonString, Constants.GET_ORIGINAL_CHECK_SENTENCE_RESULT_MEHTOD_NAME, ex);
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Same as getOriginalSentencesResultV3 but for the V2 path; both log under one method-name
        /// constant.
        /// </summary>
        public bool getOriginalSentencesResultV2(string jsonString)
        {
            bool result = false;
            if (jsonString != "" && jsonString != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(jsonString);
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_SENTENCES_RESULT_V2);
                    string strValue = string.Empty;
                    if (value != null)
                    {
                        strValue = value.ToString();
                        result = bool.Parse(strValue);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(jsonString, Constants.GET_ORIGINAL_CHECK_SENTENCE_RESULT_MEHTOD_NAME, ex);
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Same flag pattern for the title-similarity result path.
        /// </summary>
        public bool getOriginalTitleSimliarResult(string jsonString)
        {
            bool result = false;
            if (jsonString != "" && jsonString != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(jsonString);
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TITLE_RESULT);
                    string strValue = string.Empty;
                    if (value != null)
                    {
                        strValue = value.ToString();
                        result = bool.Parse(strValue);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(jsonString, Constants.GET_ORIGINAL_CHECK_TITLE_RESULT_MEHTOD_NAME, ex);
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the number at JSON_ORIGINAL_CHECK_TOTAL_SCORE_SOUGOU_V3 in OriginalAnalysis, or
        /// 0 when the text is empty, the path is absent or conversion fails.
        /// </summary>
        public double getSougouOriginScoreV3()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (string.IsNullOrEmpty(originalAnalysisResult))
            {
                return 0;
            }
            try
            {
                JObject jsonObject = JObject.Parse(originalAnalysisResult);
                JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_SOUGOU_V3);
                if (value != null)
                {
                    value = value.ToString();
                    return Convert.ToDouble(value);
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog(originalAnalysisResult, Constants.GET_ORIGINAL_CHECK_SOUGOU_SCORE_V3_METHOD_NAME, ex);
                return 0;
            }
        }

        /// <summary>
        /// V2 variant: empty text and EMPTY_RESULT are filtered out before conversion and return 0
        /// without logging. Other non-numeric text is logged and returns 0.
        /// </summary>
        public double getSougouOriginScoreV2()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (string.IsNullOrEmpty(originalAnalysisResult))
            {
                return 0;
            }
            try
            {
                JObject jsonObject = JObject.Parse(originalAnalysisResult);
                JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_SOUGOU_V2);
                if (value != null && value.ToString() != "" && value.ToString() != Constants.EMPTY_RESULT)
                {
                    value = value.ToString();
                    return Convert.ToDouble(value);
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog(originalAnalysisResult, Constants.GET_ORIGINAL_CHECK_SOUGOU_SCORE_V3_METHOD_NAME, ex);
                return 0;
            }
        }

        /// <summary>
        /// Same filtering as getSougouOriginScoreV2, applied to the 360 V2 score path.
        /// </summary>
        public double get360OriginScoreV2()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (string.IsNullOrEmpty(originalAnalysisResult))
            {
                return 0;
            }
            try
            {
                JObject jsonObject = JObject.Parse(originalAnalysisResult);
                JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_360_V2);
                if (value != null && value.ToString() != "" && value.ToString() != Constants.EMPTY_RESULT)
                {
                    value = value.ToString();
                    return Convert.ToDouble(value);
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog(originalAnalysisResult, Constants.GET_ORIGINAL_CHECK_360_SCORE_V2_METHOD_NAME, ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns the score at the Bing path. EMPTY_RESULT returns 0.0 without conversion, while
        /// an empty string is converted, fails and is logged before returning 0.
        /// </summary>
        public double getBingOriginScore()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (originalAnalysisResult != "" && originalAnalysisResult != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(originalAnalysisResult);
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_BING);
                    if (value != null)
                    {
                        string strValue = value.ToString();
                        if (strValue != Constants.EMPTY_RESULT)
                            return Convert.ToDouble(strValue);
                        else
                            return 0.0;
                    }
                    else
                        return 0;
                }
                catch (Exception ex)
                {
                    // Writes one error line built from the method-name constant, the raw JSON and
                    // the exception message, instead of calling WriteMethodExceptionLog as the
                    // methods above do.
                    LogManager.WriteLog(LogFile.Error, Constants.GET_ORIGINAL_CHECK_BING_SCORE_METHOD_NAME + originalAnalysisResult + Constants.COMMON_EXCEPTION_MSG + ex.Message);
                    return 0;
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Same handling as getBingOriginScore, applied to the Dayu score path.
        /// </summary>
        public double getDayuOriginScore()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (originalAnalysisResult != "" && originalAnalysisResult != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(originalAnalysisResult);
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_DAYU);
                    if (value != null)
                    {
                        String strValue = value.ToString();
                        if (strValue != Constants.EMPTY_RESULT)
                            return Convert.ToDouble(strValue);
                        else
                            return 0.0;
                    }
                    else
                        return 0;
                }
                catch (Exception ex)
                {
                    LogManager.WriteLog(LogFile.Error, Constants.GET_ORIGINAL_CHECK_DAYU_SCORE_METHOD_NAME + originalAnalysisResult + Constants.COMMON_EXCEPTION_MSG + ex.Message);
                    return 0;
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Formats the tags in LabelExtract as "&lt;label - weight&gt;" items joined by commas. For
        /// two tags a/0.8 and b/0.5 the loop builds "&lt;a - 0.8&gt;,&lt;b - 0.5&gt;," and the
        /// final TrimEnd leaves "&lt;a - 0.8&gt;,&lt;b - 0.5&gt;". Returns "" for empty input or
        /// failure.
        /// </summary>
        public string getArticleTags()
        {
            string labelExtractResult = CurrentArticle.LabelExtract;
            if (labelExtractResult != "" && labelExtractResult != null)
            {
                string resultArray = "";
                string resultTags = "";
                try
                {
                    JObject jsonObject = JObject.Parse(labelExtractResult);
                    IEnumerable<JToken> tagRows = jsonObject.SelectTokens(Constants.JSON_TITLE_ANALYSIS_ARTICLE_TAGS_ROW, true);
                    // Only the first matched token is used; further matches are ignored.
                    JToken[] tagTokens = tagRows.ToArray();

                    // ToArray never returns null, so the length test alone decides; a missing path
                    // has already thrown because of the error flag.
                    if (tagTokens != null && tagTokens.Length > 0)
                    {
                        resultArray = tagTokens[0].ToString();
                        JArray jaData = (JArray)JsonConvert.DeserializeObject(resultArray);

                        String label = "";
                        String weight = "";
                        if (jaData != null && jaData.Count > 0)
                        {
                            for (int i = 0; i < jaData.Count; i++)
                            {
                                JObject jsonRow = JObject.Parse(jaData[i].ToString());
                                // A missing label or weight column throws here, and the method
                                // returns "" instead of the tags gathered so far.
                                label = jsonRow[Constants.JSON_TITLE_ANALYSIS_ARTICLE_TAGS_COLUMN_LABEL].ToString();
                                weight = jsonRow[Constants.JSON_TITLE_ANALYSIS_ARTICLE_TAGS_COLUMN_WEIGHT].ToString();
                                // The weight is copied as text, so it keeps whatever number format
                                // the JSON used.
                                resultTags = resultTags + "<" + label + " - " + weight + ">" + ",";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.WriteLog(LogFile.Error, Constants.GET_ARTICLE_TAGS_METHOD_NAME + ex.Message);
                    return "";
                }
                // Each item ends in '>', so TrimEnd removes only the separator after the last tag.
                return resultTags.TrimEnd(',');
            }
            else
                return "";

        }

        /// <summary>
        /// Reads the hints token from TitleAnalysis (not LabelExtract, despite the variable name)
        /// and strips spacing, markers and line breaks from its text.
        /// </summary>
        public string getAnalysisTitleHints()
        {
            string labelExtractResult = CurrentArticle.TitleAnalysis;
            if (labelExtractResult != "" && labelExtractResult != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(labelExtractResult);
                    JToken value = jsonObject.SelectToken(Constants.JSON_TITLE_ANALYSIS_HINTS_ROW);
                    if (value != null)
                    {
                        String strValue = value.ToString();
                        // Order matters: EMPTY_RESULT_1 is removed before ESCATE_TRANSLATE_0D0A is
                        // turned into EMPTY_RESULT_1, so the inserted ones stay in the output.
                        // COMMON_NEW_LINE_1 is removed a second time after that step.
                        strValue = strValue.Replace(Constants.SPACE4, "");
                        strValue = strValue.Replace(Constants.EMPTY_RESULT_2, "");
                        strValue = strValue.Replace(Constants.EMPTY_RESULT_1, "");
                        strValue = strValue.Replace(Constants.COMMON_NEW_LINE, "");
                        strValue = strValue.Replace(Constants.COMMON_NEW_LINE_1, "");
                        strValue = strValue.Replace(Constants.ESCATE_TRANSLATE_0D0A, Constants.EMPTY_RESULT_1);
                        strValue = strValue.Replace(Constants.COMMON_NEW_LINE_1, "");
                        // Trim drops any whitespace left at either end by the replacements.
                        return strValue.Trim();
                    }
                    else
                        return "";
                }
                catch (Exception ex)
                {
                    LogManager.WriteLog(LogFile.Error, Constants.GET_ANALYSIS_TITLE_HINTS_EXCPEITON_MSG + ex.Message);
                    return "";
                }
            }
            else
                return "";

        }

        /// <summary>
        /// Returns the emotion token of TitleAnalysis as plain text, or "" on empty input, a
        /// missing path or a parse failure.
        /// </summary>
        public string getAnalysisTitleEmotion()
        {
            string labelExtractResult = CurrentArticle.TitleAnalysis;
            if (labelExtractResult != "" && labelExtractResult != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(labelExtractResult);
                    JToken value = jsonObject.SelectToken(Constants.JSON_TITLE_ANALYSIS_EMOTION_ROW);
                    if (value != null)
                    {
                        return value.ToString();
                    }
                    else
                        return "";
                }
                catch (Exception ex)
                {
                    LogManager.WriteLog(LogFile.Error, Constants.GET_ANALYSIS_TITLE_HINTS_EXCPEITON_MSG + ex.Message);
                    return "";
                }
            }
            else
                return "";

        }

        /// <summary>
        /// True only when the section token's text equals JSON_TITLE_ANALYSIS_SECTION_RESULT
        /// exactly, including case. Anything else, including a failure, gives false.
        /// </summary>
        public bool getAnalysisTitleSection()
        {
            string labelExtractResult = CurrentArticle.TitleAnalysis;
            if (labelExtractResult != "" && labelExtractResult != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(labelExtractResult);
                    JToken value = jsonObject.SelectToken(Constants.JSON_TITLE_ANALYSIS_SECTION_ROW);
                    if (value != null)
                    {
                        String strValue = value.ToString();
                        if (strValue == Constants.JSON_TITLE_ANALYSIS_SECTION_RESULT)
                            return true;
                        else
                            return false;
                    }
                    else
                        return false;
                }
                catch (Exception ex)
                {
                    LogManager.WriteMethodExceptionLog(labelExtractResult, Constants.GET_ANALYSIS_TITLE_SECTION_METHOD_NAME, ex);
                    return false;
                }
            }
            else
                return false;

        }

        /// <summary>
        /// Extracts category values from the category token of TitleAnalysis. After three markers
        /// are stripped, the text is split on commas, and each piece of the form name:value
        /// contributes its value. For "a:x,b:y,c" the pieces a:x and b:y contribute x and y, while
        /// c (no colon) and any piece with two colons are skipped.
        /// </summary>
        public string getAnalysisTitleCategory()
        {

            string labelExtractResult = CurrentArticle.TitleAnalysis;
            if (labelExtractResult != "" && labelExtractResult != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(labelExtractResult);
                    JToken value = jsonObject.SelectToken(Constants.JSON_TITLE_ANALYSIS_CATEGORY_ROW);
                    if (value != null)
                    {
                        String strValue = value.ToString();
                        strValue = strValue.Replace(Constants.ESCAPE_D, "");
                        strValue = strValue.Replace(Constants.ESCAPE_BUS, "");
                        strValue = strValue.Replace(Constants.EMPTY_RESULT_1, "");
                        String strArray = "";
                        // Split always returns at least one element, so the loop runs even when no
                        // comma is present.
                        string[] array1 = strValue.Split(new char[] { ',' });
                        if (array1.Length > 0)
                        {
                            for (int i = 0; i <= array1.Length - 1; i++)
                            {
                                string[] array2 = array1[i].Split(new char[] { ':' });
                                if (array2.Length == 2)
                                {
                                    // Each kept value is prefixed with EMPTY_RESULT_1; for x and y
                                    // the result is EMPTY_RESULT_1 + x + EMPTY_RESULT_1 + y before
                                    // Trim.
                                    strArray = strArray + Constants.EMPTY_RESULT_1 + array2[1];
                                }
                            }
                        }
                        // Trim removes only whitespace from the ends of the joined values.
                        return strArray.Trim();
                    }
                    else
                        return "";
                }
                catch (Exception ex)
                {
                    LogManager.WriteLog(LogFile.Error, Constants.GET_ANALYSIS_TITLE_CATEGORY_EXCEPTION_MSG + ex.Message);
                    return "";
                }
            }
            else
                return "";

        }

        /// <summary>
        /// Returns a summary message for RiskCheck and sets RiskStatus as a side effect, so read
        /// RiskStatus after calling it. Empty input gives RISK_CHECK_RESULT_NO_CHECK with "". A
        /// first matched row without values, or any exception including a missing path, gives
        /// NO_CHECK with EMPTY_RESULT_2. Otherwise the result is CHECKED with
        /// JSON_RISK_CHECK_SENTENCES_ROW_HINT; the row's content itself is not returned.
        /// </summary>
        public string getRiskCheckContent()
        {
            string riskCheckResult = CurrentArticle.RiskCheck;
            string resultMessage = String.Empty;
            if (String.IsNullOrEmpty(riskCheckResult))
            {
                RiskStatus = Constants.RISK_CHECK_RESULT_NO_CHECK;
                return resultMessage;
            }
            try
            {
                JObject jsonObject = JObject.Parse(riskCheckResult);
                IEnumerable<JToken> jsonRows = null;
                jsonRows = jsonObject.SelectTokens(Constants.JSON_RISK_CHECK_SENTENCES_ROW, true);
                JToken jsonRow;
                // With the error flag set, a missing path throws inside Count() and reaches the
                // catch. The else branch returns "" and leaves RiskStatus as it was.
                if (jsonRows.Count() > 0)
                {
                    // Only the first match decides the outcome; any later matches are ignored.
                    jsonRow = jsonRows.ToArray()[0];
                    if (!jsonRow.HasValues)
                    {
                        RiskStatus = Constants.RISK_CHECK_RESULT_NO_CHECK;
                        resultMessage = Constants.EMPTY_RESULT_2;
                        return resultMessage;
                    }
                    String tempString = jsonRow.ToString();
                    if (tempString == null)
                    {
                        RiskStatus = Constants.RISK_CHECK_RESULT_NO_CHECK;
                        resultMessage = Constants.EMPTY_RESULT_2;
                    }
                    else
                    {
                        RiskStatus = Constants.RISK_CHECK_RESULT_CHECKED;
                        resultMessage = Constants.JSON_RISK_CHECK_SENTENCES_ROW_HINT;
                    }
                    return resultMessage;
                }
                else
                    return resultMessage;
            }
            catch (Exception ex)
            {
                // The failure branch also writes RiskStatus, so an earlier CHECKED value is
                // replaced.
                RiskStatus = Constants.RISK_CHECK_RESULT_NO_CHECK;
                resultMessage = Constants.EMPTY_RESULT_2;
                LogManager.WriteLog(LogFile.Error, Constants.GET_RISK_CHECK_CONTENT_EXCEPTION_MSG + ex.Message);
                return resultMessage;
            }
        }

        /// <summary>
        /// Collects Violation entries from the risk-check word rows. Each row is an array of
        /// objects with a type, a level and a nested violation object holding the hint. Returns
        /// null when nothing was collected, on empty input, or on any failure, never an empty list.
        /// </summary>
        public List<Violation> getRiskCheckDetails()
        {
            string riskCheckResult = CurrentArticle.RiskCheck;
            if (riskCheckResult != "" && riskCheckResult != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(riskCheckResult);
                    // The error flag makes a missing word-row path throw, so that case also
                    // returns null.
                    IEnumerable<JToken> jsonRows = jsonObject.SelectTokens(Constants.JSON_RISK_CHECK_WORDS_ROW, true);
                    List<Violation> sentencesViolations = new List<Violation>();
                    // Counts added violations; checked after the loop to turn an empty result into
                    // null.
                    int index = 0;
                    JToken jsonRow;
                    foreach (JToken row in jsonRows)
                    {
                        jsonRow = row;
                        if (!jsonRow.HasValues)
                        {
                            break;
                        }
                        string tempArray = jsonRow.ToString();
                        JArray jaData = (JArray)JsonConvert.DeserializeObject(tempArray);
                        if (jaData != null && jaData.Count > 0)
                        {
                            for (int i = 0; i <= jaData.Count - 1; i++)
                            {
                                Violation violation = new Violation();
                                jsonRow = JObject.Parse(jaData[i].ToString());
                                // Convert.ToInt16 throws for values outside -32768 to 32767 or for
                                // non-integers, which makes the whole call return null.
                                violation.Type = Convert.ToInt16(jsonRow[Constants.JSON_RISK_CHECK_WORDS_COLUMN_TYPE].ToString());
                                violation.Level = Convert.ToInt16(jsonRow[Constants.JSON_RISK_CHECK_WORDS_COLUMN_LEVEL].ToString());
                                // The cast requires the violation column to be a JSON object. A
                                // missing column gives null, and the next line then throws.
                                JObject tempObject = (JObject)jsonRow[Constants.JSON_RISK_CHECK_WORDS_COLUMN_VIOLATION];
                                violation.Hint = tempObject[Constants.JSON_RISK_CHECK_WORDS_COLUMN_VIOLATION_HINT].ToString();
                                sentencesViolations.Add(violation);
                                index++;
                            }
                        }
                    }
                    if (index == 0)
                        return null;
                    return sentencesViolations;

                }
                catch (Exception ex)
                {
                    LogManager.WriteLog(LogFile.Error, Constants.GET_RISK_CHECK_DETAILS_EXCEPTION_MSG + ex.Message);
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Concatenates the hints from getRiskCheckDetails with no separator, then strips
        /// ESCATE_TRANSLATE_0D0A, COMMON_NEW_LINE_1, EMPTY_RESULT_1, SPACE4 and EMPTY_RESULT_2.
        /// RiskCheck is parsed again on every call. Returns "" when there are no violations or
        /// parsing failed.
        /// </summary>
        public string getRiskCheckDetailDescription()
        {
            List<Violation> sentencesViolations = getRiskCheckDetails();
            string resultValue = "";
            if (sentencesViolations != null)
            {
                if (sentencesViolations.Count > 0)
                {
                    int count = 0;
                    foreach (Violation violation in sentencesViolations)
                    {
                        if (count == 0)
                        {
                            resultValue = violation.Hint;
                        }
                        else
                            resultValue = resultValue + violation.Hint;
                        count++;
                    }
                    // Replacements run once, after joining, so a marker split across two adjacent
                    // hints is also removed.
                    resultValue = resultValue.Replace(Constants.ESCATE_TRANSLATE_0D0A, "");
                    resultValue = resultValue.Replace(Constants.COMMON_NEW_LINE_1, "");
                    resultValue = resultValue.Replace(Constants.EMPTY_RESULT_1, "");
                    resultValue = resultValue.Replace(Constants.SPACE4, "");
                    resultValue = resultValue.Replace(Constants.EMPTY_RESULT_2, "");
                }
            }
            return resultValue.Trim();
        }

        /// <summary>
        /// Returns each token at the rtype path as an int, converted through Int16, so values
        /// beyond -32768..32767 or text such as "3.0" fail. Any failure, including a missing path,
        /// returns null rather than a partial list.
        /// </summary>
        public List<int> getRiskCheckRtype()
        {
            string riskCheckResult = CurrentArticle.RiskCheck;
            if (String.IsNullOrEmpty(riskCheckResult))
                return null;
            try
            {
                JObject jsonObject = JObject.Parse(riskCheckResult);
                IEnumerable<JToken> jsonRows = jsonObject.SelectTokens(Constants.JSON_RISK_CHECK_RTYPE_ROW, true);
                List<int> riskTypes = new List<int>();
                foreach (JToken jsonRow in jsonRows)
                {
                    int value = Convert.ToInt16(jsonRow.ToString());
                    riskTypes.Add(value);
                }
                return riskTypes;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, Constants.GET_RISK_CHECK_RTYPE_EXPCETION_MSG + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Total V3 score from OriginalAnalysis. An empty value returns 0 without logging;
        /// EMPTY_RESULT is not filtered out, and it ends at 0 through the catch.
        /// </summary>
        public double getOriginTotalScoreV3()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (String.IsNullOrEmpty(originalAnalysisResult))
            {
                return 0;
            }
            try
            {
                JObject jsonObject = JObject.Parse(originalAnalysisResult);
                JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_V3);
                if (value != null && value.ToString() != "")
                {
                    value = value.ToString();
                    return Convert.ToDouble(value);
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, Constants.GET_ORIGINAL_CHECK_SOUGOU_SCORE_V3_METHOD_NAME + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// V2 total: empty text and EMPTY_RESULT both return 0 without logging; other non-numeric
        /// text is logged and returns 0.
        /// </summary>
        public double getOriginTotalScoreV2()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (String.IsNullOrEmpty(originalAnalysisResult))
            {
                return 0;
            }
            try
            {
                JObject jsonObject = JObject.Parse(originalAnalysisResult);
                JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_V2);
                if (value != null && value.ToString() != "" && value.ToString() != Constants.EMPTY_RESULT)
                {
                    value = value.ToString();
                    return Convert.ToDouble(value);
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(LogFile.Error, Constants.GET_ORIGIN_TOTAL_SCORE_V2_METHOD_NAME + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Reads the same path as getOriginTotalScoreV3. An empty value fails conversion and
        /// returns 0 through the catch, so both methods give the same number and differ only in
        /// whether that case is logged.
        /// </summary>
        public double getBaiduOriginScoreV3()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (originalAnalysisResult != "" && originalAnalysisResult != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(originalAnalysisResult);
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_V3);
                    if (value != null)
                    {
                        value = value.ToString();
                        return Convert.ToDouble(value);
                    }
                    else
                        return 0;
                }
                catch (Exception ex)
                {
                    LogManager.WriteLog(LogFile.Error, Constants.GET_ORIGINAL_CHECK_BAIDU_SCORE_V3_METHOD_NAME + ex.Message);
                    return 0;
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Reads the same path as getOriginTotalScoreV2. EMPTY_RESULT returns 0 directly, but an
        /// empty string is converted, fails and is logged before returning 0.
        /// </summary>
        public double getBaiduOriginScoreV2()
        {
            string originalAnalysisResult = CurrentArticle.OriginalAnalysis;
            if (originalAnalysisResult != "" && originalAnalysisResult != null)
            {
                try
                {
                    JObject jsonObject = JObject.Parse(originalAnalysisResult);
                    JToken value = jsonObject.SelectToken(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_V2);
                    if (value != null)
                    {
                        String strValue = value.ToString();
                        if (strValue != Constants.EMPTY_RESULT)
                            return Convert.ToDouble(strValue);
                        else
                            return 0;
                    }
                    else
                        return 0;
                }
                catch (Exception ex)
                {
                    LogManager.WriteLog(LogFile.Error, Constants.GET_ORIGINAL_CHECK_BAIDU_SCORE_V2_METHOD_NAME + ex.Message);
                    return 0;
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Returns the response code at REST_RESPONSE_CODE as text. A missing path throws because
        /// of the error flag and, like malformed JSON, is logged and gives null; an empty value
        /// also gives null.
        /// </summary>
        public String getResultCode(String jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
                return null;
            try
            {
                JObject jsonObject = JObject.Parse(jsonString);
                JToken value = jsonObject.SelectToken(Constants.REST_RESPONSE_CODE, true);
                if (value != null && value.ToString() != "")
                {
                    return value.ToString();
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog(jsonString, Constants.GET_RESTFUL_RESULT_CODE_EXCEPTION_MSG, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the response message as text. Unlike getResultCode, an empty message is returned
        /// as "" rather than null, while a missing path is logged and gives null.
        /// </summary>
        public String getResultMsg(String jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
                return null;
            try
            {
                JObject jsonObject = JObject.Parse(jsonString);
                JToken value = jsonObject.SelectToken(Constants.REST_RESPONSE_MESSAGE, true);
                if (value != null)
                {
                    return value.ToString();
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                LogManager.WriteMethodExceptionLog(jsonString, Constants.GET_RESTFUL_RESULT_CODE_EXCEPTION_MSG, ex);
                return null;
            }
        }
    }
}
