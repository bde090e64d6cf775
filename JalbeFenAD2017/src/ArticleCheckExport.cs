/*
 * Carries an extended article check record: every field of ArticleCheck, under the same names and
 * types, plus a total and four per-source originality scores, several analysis strings, a title
 * flag and a nested ArticleCheckResult. No code here copies values from an ArticleCheck, so
 * whoever builds an export must fill each property themselves, and anything left unset keeps its
 * type default. As in ArticleCheck, each private field is hidden from the debugger, and each
 * property's NoInlining accessors only read or write that one field.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace JalbeFen.Entity
{
  public class ArticleCheckExport
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long id;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string title;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string content;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string riskCheck;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string originalAnalysis;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string titleAnalysis;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string labelExtract;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string riskStatus;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DateTime entryDate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string filePath;
    /// <summary>
    /// Free text, as in ArticleCheck; it is not converted to a bool, so whatever string the
    /// producer used is kept unchanged.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string isCharged;
    /// <summary>
    /// The total is stored on its own; nothing here sums or averages the four per-source scores
    /// below, so keeping the total consistent with its parts is left to whoever fills the object.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double originTotalScore;
    /// <summary>
    /// The per-source scores are doubles with no range check; an unset score reads 0.0, which looks
    /// the same as a real score of zero.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double baiduOriginalScore;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double sougouOriginalScore;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double original360Score;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double dayuOriginalScore;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string emotionDescription;
    /// <summary>
    /// TitleForbiddenWords, ArticleLabels and ContentRiskHints are single strings, not collections;
    /// if a record has several entries, the separator is whatever the producer wrote, and this
    /// class neither splits nor joins them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string titleForbiddenWords;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string articleLabels;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string articleCategory;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string contentRiskHints;
    /// <summary>
    /// The only bool field; it defaults to false, so a record that never sets it reads the same as
    /// one explicitly set to false.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool titleSection;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long userId;
    /// <summary>
    /// Holds whatever value a caller assigns, with no null or consistency check against the flat
    /// fields above; it starts at the default for its type.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ArticleCheckResult articleCheckResult;

    /// <summary>
    /// Id and UserId are independent longs; nothing in this class links this Id to an
    /// ArticleCheck's Id, even though the names match.
    /// </summary>
    public long Id
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.id; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.id = value; }
    }

    public string Title
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.title; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.title = value; }
    }

    public string Content
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.content; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.content = value; }
    }

    public string RiskCheck
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.riskCheck; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.riskCheck = value; }
    }

    public string OriginalAnalysis
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.originalAnalysis; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.originalAnalysis = value; }
    }

    public string TitleAnalysis
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.titleAnalysis; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.titleAnalysis = value; }
    }

    public string LabelExtract
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.labelExtract; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.labelExtract = value; }
    }

    public string RiskStatus
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.riskStatus; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.riskStatus = value; }
    }

    /// <summary>
    /// An unassigned date reads back as DateTime.MinValue rather than null, exactly as in
    /// ArticleCheck.
    /// </summary>
    public DateTime EntryDate
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.entryDate; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.entryDate = value; }
    }

    public string FilePath
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.filePath; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.filePath = value; }
    }

    public string IsCharged
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.isCharged; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.isCharged = value; }
    }

    /// <summary>
    /// The getter returns the stored double unchanged; no rounding or scaling happens here, so
    /// formatting for display is up to the reader of the value.
    /// </summary>
    public double OriginTotalScore
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.originTotalScore; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.originTotalScore = value; }
    }

    public double BaiduOriginalScore
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.baiduOriginalScore; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.baiduOriginalScore = value; }
    }

    public double SougouOriginalScore
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.sougouOriginalScore; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.sougouOriginalScore = value; }
    }

    public double Original360Score
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.original360Score; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.original360Score = value; }
    }

    public double DayuOriginalScore
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.dayuOriginalScore; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.dayuOriginalScore = value; }
    }

    public string EmotionDescription
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.emotionDescription; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.emotionDescription = value; }
    }

    public string TitleForbiddenWords
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.titleForbiddenWords; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.titleForbiddenWords = value; }
    }

    public string ArticleLabels
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.articleLabels; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.articleLabels = value; }
    }

    public string ArticleCategory
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.articleCategory; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.articleCategory = value; }
    }

    public string ContentRiskHints
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.contentRiskHints; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.contentRiskHints = value; }
    }

    public bool TitleSection
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.titleSection; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.titleSection = value; }
    }

    public long UserId
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.userId; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.userId = value; }
    }

    /// <summary>
    /// The property has the same name as its type; C# decides from context whether each use of that
    /// name means the property or the type, so renaming either one changes how references to the
    /// other resolve.
    /// </summary>
    public ArticleCheckResult ArticleCheckResult
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.articleCheckResult; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.articleCheckResult = value; }
    }
  }
}
