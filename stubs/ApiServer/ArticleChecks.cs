// 代用服务器：代替厂商的服务器（登录注册、授权、文章检测、购买页），不是真正的服务。
// 四种检测只用提交的标题和正文做简单计算（原创检测还比对本次运行中检测过的文章）；结果的 JSON 布局见 JalbeFen.Entity.Constants 的类注释。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using JalbeFen.Entity;
using Newtonsoft.Json.Linq;

namespace JalbeFen.Stubs
{
    public class ArticleChecks
    {
        private static readonly (string Word, int Type, int Level, string Kind)[] RiskWords =
        {
            ("最好", 400, 1, "极限词"),
            ("第一", 400, 2, "极限词"),
            ("绝对", 400, 2, "极限词"),
            ("赌博", 600, 3, "违法违规词"),
            ("毒品", 600, 3, "违法违规词"),
            ("色情", 200, 3, "色情低俗词"),
            ("低俗", 200, 2, "色情低俗词"),
            ("敏感词甲", 100, 3, "政治敏感词"),
            ("敏感词乙", 100, 3, "政治敏感词"),
        };

        private static readonly (string First, string Second, string[] Keywords)[] Categories =
        {
            ("科技", "数码", new[] { "手机", "电脑", "数码", "芯片", "相机" }),
            ("科技", "互联网", new[] { "互联网", "软件", "人工智能", "程序", "网络" }),
            ("财经", "理财", new[] { "股票", "基金", "理财", "投资", "银行" }),
            ("体育", "球类", new[] { "足球", "篮球", "世界杯", "球队", "NBA" }),
            ("娱乐", "影视", new[] { "电影", "电视剧", "演员", "明星" }),
            ("教育", "考试", new[] { "高考", "考试", "学校", "老师", "学生" }),
            ("健康", "养生", new[] { "健康", "养生", "医院", "医生" }),
            ("汽车", "新车", new[] { "汽车", "新车", "驾驶" }),
            ("生活", "美食旅游", new[] { "美食", "菜谱", "旅游", "景点", "旅行" }),
        };

        private static readonly string[] PositiveWords = { "成功", "开心", "优秀", "幸福", "快乐", "美好", "进步", "喜欢", "精彩", "胜利" };
        private static readonly string[] NegativeWords = { "失败", "难过", "痛苦", "糟糕", "伤心", "愤怒", "危险", "事故", "损失", "讨厌" };
        private static readonly char[] TitleSeparators = { '|', '｜', '丨', '-', '—', ':', '：', '，', ',', ' ', '\u3000' };
        private const string StopChars = "的了是在和有也就都而及与这那个们我你他她它不着";
        private static readonly (string Name, string Salt)[] Platforms = { ("百度", "baidu"), ("360", "360"), ("搜狗", "sougou"), ("大鱼", "dayu") };

        private int lastArticleId;
        private readonly List<(string Title, List<string> Sentences, string Author, string Time)> checkedArticles = new List<(string, List<string>, string, string)>();

        /// <summary>风险审查</summary>
        public JObject CheckRisk(string title, string content)
        {
            JArray words = new JArray();
            foreach (var risk in RiskWords)
            {
                foreach (int where in new[] { 1, 2 })
                {
                    if ((where == 1 ? title : content).Contains(risk.Word))
                    {
                        words.Add(RiskEntry(risk, where, where == 1 ? "标题" : "正文"));
                    }
                }
            }
            JArray sentences = new JArray(Sentences(content)
                .Where(sentence => RiskWords.Any(risk => sentence.Contains(risk.Word)))
                .Select(sentence => new JObject { [Key(Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SENTENCE)] = sentence }));
            JObject data = new JObject();
            data[Key(Constants.JSON_RISK_CHECK_SENTENCES_ROW)] = sentences;
            data[Key(Constants.JSON_RISK_CHECK_WORDS_ROW)] = words;
            return Success(data);
        }

        private static JObject RiskEntry((string Word, int Type, int Level, string Kind) risk, int where, string place)
        {
            JObject entry = new JObject();
            entry[Key(Constants.JSON_RISK_CHECK_RTYPE_ROW)] = where;
            entry[Constants.JSON_RISK_CHECK_WORDS_COLUMN_TYPE] = risk.Type;
            entry[Constants.JSON_RISK_CHECK_WORDS_COLUMN_LEVEL] = risk.Level;
            entry[Constants.JSON_RISK_CHECK_WORDS_COLUMN_VIOLATION] = new JObject
            {
                [Constants.JSON_RISK_CHECK_WORDS_COLUMN_VIOLATION_HINT] = place + "含有" + risk.Kind + "“" + risk.Word + "”，请修改或删除。"
            };
            return entry;
        }

        /// <summary>标题分析</summary>
        public JObject AnalysisTitle(string title, string content)
        {
            string text = title + "\n" + content;
            var best = Categories.Select(category => (category.First, category.Second, Hits: category.Keywords.Sum(word => Count(text, word))))
                .Where(category => category.Hits > 0).OrderByDescending(category => category.Hits).FirstOrDefault();
            string first = best.First ?? "综合";
            string second = best.Second ?? "综合";

            int positive = PositiveWords.Sum(word => Count(text, word));
            int negative = NegativeWords.Sum(word => Count(text, word));
            string emotion = positive > negative ? "积极" : negative > positive ? "消极" : "中性";

            List<string> found = RiskWords.Where(risk => title.Contains(risk.Word)).Select(risk => "“" + risk.Word + "”（" + risk.Kind + "）").ToList();
            string hints = found.Count == 0 ? "" : "标题含有风险词：" + string.Join("、", found) + "，请修改。";

            JObject data = new JObject();
            data[Key(Constants.JSON_TITLE_ANALYSIS_CATEGORY_ROW)] = "一级分类:" + first + ",二级分类:" + second;
            data[Key(Constants.JSON_TITLE_ANALYSIS_EMOTION_ROW)] = emotion;
            data[Key(Constants.JSON_TITLE_ANALYSIS_HINTS_ROW)] = hints;
            data[Key(Constants.JSON_TITLE_ANALYSIS_SECTION_ROW)] = title.IndexOfAny(TitleSeparators) >= 0 ? Constants.JSON_TITLE_ANALYSIS_SECTION_RESULT : "0";
            return Success(data);
        }

        /// <summary>标签提取：出现最多的词（两个汉字的片段和拉丁字母词），最多 5 个</summary>
        public JObject ExtractTag(string title, string content)
        {
            List<string> tokens = new List<string>();
            foreach (Match match in Regex.Matches(title + "\n" + content, "[A-Za-z][A-Za-z0-9]+|[\u4e00-\u9fff]+"))
            {
                string token = match.Value;
                if (token[0] < 128)
                {
                    tokens.Add(token);
                    continue;
                }
                for (int i = 0; i + 2 <= token.Length; i++)
                {
                    if (StopChars.IndexOf(token[i]) < 0 && StopChars.IndexOf(token[i + 1]) < 0)
                    {
                        tokens.Add(token.Substring(i, 2));
                    }
                }
            }
            // GroupBy 保持首次出现的顺序，OrderByDescending 是稳定排序：次数相同时先出现的在前
            JArray tags = new JArray(tokens.GroupBy(token => token, StringComparer.OrdinalIgnoreCase)
                .OrderByDescending(group => group.Count()).Take(5)
                .Select(group => new JObject
                {
                    [Constants.JSON_TITLE_ANALYSIS_ARTICLE_TAGS_COLUMN_LABEL] = group.Key,
                    [Constants.JSON_TITLE_ANALYSIS_ARTICLE_TAGS_COLUMN_WEIGHT] = Math.Round((double)group.Count() / tokens.Count, 4)
                }));
            JObject data = new JObject();
            data[Key(Constants.JSON_TITLE_ANALYSIS_ARTICLE_TAGS_ROW)] = tags;
            return Success(data);
        }

        /// <summary>
        /// 原创检测：文中重复出现的句子相似度高（80-100），只出现一次的句子低（0-20，由句子的散列值决定）；
        /// 分数 = 100 - 平均相似度。相似文章和相似标题取自本次运行中先前检测过的文章（保存在内存中）：
        /// 文章相似度 = 本文句子在该文中出现的比例，标题相似度 = 本标题的字（不计常用虚字）在该标题中出现的比例。
        /// </summary>
        public JObject CheckOriginality(string title, string content, string author)
        {
            List<string> sentences = Sentences(content);
            Dictionary<string, int> occurrences = sentences.GroupBy(s => s).ToDictionary(g => g.Key, g => g.Count());
            double[] sums = new double[Platforms.Length];
            JArray rows = new JArray();
            foreach (string sentence in sentences)
            {
                bool repeated = occurrences[sentence] > 1;
                double[] values = Platforms.Select(p => Similarity(sentence, p.Salt, repeated)).ToArray();
                JArray platform = new JArray(Platforms.Select((p, i) => new JObject
                {
                    [Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_INNER_KEY] = p.Name,
                    [Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SIMILAR_DEGREE] = values[i]
                }));
                for (int i = 0; i < Platforms.Length; i++)
                {
                    sums[i] += values[i];
                }
                JObject row = new JObject();
                row[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SENTENCE] = sentence;
                row[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SIMILAR_DEGREE] = Math.Round(values.Average(), 1);
                row[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_RVBAIDU] = Math.Round(values[0] / 100, 3);
                row[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_RV360] = Math.Round(values[1] / 100, 3);
                row[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_RVSOUGOU] = Math.Round(values[2] / 100, 3);
                row[Constants.JSON_ORIGINAL_CHECK_SENTENCES_COLUMN_SENTENCE_PLANTFORM] = platform;
                rows.Add(row);
            }
            double[] scores = sums.Select(sum => Math.Round(100 - (sentences.Count == 0 ? 0 : sum / sentences.Count), 1)).ToArray();

            JArray related;
            JArray titles;
            lock (checkedArticles)
            {
                related = new JArray(checkedArticles
                    .Select(earlier => (Earlier: earlier, Degree: sentences.Count == 0 ? 0 : Math.Round(100.0 * sentences.Count(earlier.Sentences.Contains) / sentences.Count, 1)))
                    .Where(found => found.Degree > 0).OrderByDescending(found => found.Degree)
                    .Select(found => new JObject
                    {
                        [Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_ARTICLE_TITLE] = found.Earlier.Title,
                        [Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_ARTICLE_DESCRIPTION] = found.Earlier.Sentences.FirstOrDefault() ?? "",
                        [Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_AUTHOR] = found.Earlier.Author,
                        [Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_LINKADD] = "",
                        [Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_PLANTFORMNAME] = "检测记录",
                        [Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_SIMILAR_DEGREE] = found.Degree,
                        [Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_COLUMN_PUBLISH_TIME] = found.Earlier.Time
                    }));
                titles = new JArray(checkedArticles
                    .Select(earlier => (earlier.Title, Values: Platforms.Select(p => TitleSimilarity(title, earlier.Title, p.Salt)).ToArray()))
                    .Where(found => found.Values.Average() > 0).OrderByDescending(found => found.Values.Average())
                    .Select(found => new JObject
                    {
                        [Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_TITLE] = found.Title,
                        [Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_SIMILAR_DEGREE] = Math.Round(found.Values.Average(), 1),
                        [Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_TITLE_PLANTFORM] = new JArray(Platforms.Select((p, i) => new JObject
                        {
                            [Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_INNER_KEY] = p.Name,
                            [Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_COLUMN_SIMILAR_DEGREE] = found.Values[i]
                        }))
                    }));
                checkedArticles.Add((title, sentences, author, DateTime.Now.ToString("yyyy-MM-dd HH:mm")));
            }

            JObject data = new JObject();
            data[Key(Constants.JSON_ORIGINAL_CHECK_PARAM_ARTICLE_ID)] = Interlocked.Increment(ref lastArticleId);
            data[Key(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_V2)] = scores[0];
            data[Key(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_SOUGOU_V2)] = scores[2];
            data[Key(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_360_V2)] = scores[1];
            data[Key(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_BING)] = Constants.EMPTY_RESULT;
            data[Key(Constants.JSON_ORIGINAL_CHECK_TOTAL_SCORE_DAYU)] = scores[3];
            data[Key(Constants.JSON_ORIGINAL_CHECK_RESULT)] = true;
            data[Key(Constants.JSON_ORIGINAL_CHECK_SENTENCES_RESULT_V2)] = sentences.Count > 0;
            data[Key(Constants.JSON_ORIGINAL_CHECK_RESULT_RELATED_ARTICLE)] = true;
            data[Key(Constants.JSON_ORIGINAL_CHECK_TITLE_RESULT)] = true;
            data[Key(Constants.JSON_ORIGINAL_CHECK_SENTENCES_ROW)] = rows;
            data[Key(Constants.JSON_ORIGINAL_CHECK_RELATED_ARTICLE_ROW)] = related;
            data[Key(Constants.JSON_ORIGINAL_CHECK_TITLE_SIMILAR_ROW)] = titles;
            return Success(data);
        }

        private static double Similarity(string sentence, string salt, bool repeated)
        {
            uint hash = 2166136261; // FNV-1a
            foreach (byte b in Encoding.UTF8.GetBytes(salt + "|" + sentence))
            {
                hash = (hash ^ b) * 16777619;
            }
            return Math.Round((repeated ? 80 : 0) + (hash % 200) / 10.0, 1);
        }

        /// <summary>本标题的字在先前标题中出现的比例（0-100），各平台再乘以 0.8-1（由先前标题的散列值决定）</summary>
        private static double TitleSimilarity(string title, string earlier, string salt)
        {
            List<char> chars = title.Where(c => char.IsLetterOrDigit(c) && StopChars.IndexOf(c) < 0).Distinct().ToList();
            double share = chars.Count == 0 ? 0 : 100.0 * chars.Count(earlier.Contains) / chars.Count;
            return Math.Round(share * (100 - Similarity(earlier, salt, false)) / 100, 1);
        }

        // ---------- 共用 ----------

        private static List<string> Sentences(string content)
        {
            return Regex.Split(content, "[。！？!?\r\n]+").Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        private static int Count(string text, string word)
        {
            return Regex.Matches(text, Regex.Escape(word)).Count;
        }

        /// <summary>JSON 路径的最后一段作为键："$.data.words[*].where" → "where"</summary>
        private static string Key(string path)
        {
            string plain = path.Replace("[*]", "");
            return plain.Substring(plain.LastIndexOf('.') + 1);
        }

        private static JObject Success(JObject data)
        {
            JObject result = new JObject();
            result[Key(Constants.REST_RESPONSE_CODE)] = 1;
            result[Key(Constants.REST_RESPONSE_MESSAGE)] = "成功";
            result["data"] = data;
            return result;
        }
    }
}
