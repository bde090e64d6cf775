/*
 * Holds one article check record as plain mutable state: twelve private fields, each exposed
 * through a public get/set property that only reads or writes its own field, with no validation,
 * conversion or change notification. Until a caller assigns it, every value keeps its type
 * default: 0 for the two long IDs, null for the strings and DateTime.MinValue for EntryDate.
 * Nothing in the class ties the fields to one another, so callers may set them in any order.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace JalbeFen.Entity
{
  public class ArticleCheck
  {
    /// <summary>
    /// Every backing field is marked DebuggerBrowsable Never, so debugger windows list each value
    /// once, under its property, rather than twice.
    /// </summary>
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
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string isCharged;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long userId;

    public long Id
    {
      // Each accessor carries NoInlining, so the JIT compiles it as a real call instead of folding
      // the field access into the caller; what is read or written stays the same.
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
    /// DateTime is a value type, so a record whose date was never set reads back DateTime.MinValue
    /// rather than null; a "not entered" check has to compare against that value.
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
    /// Stored as a plain long with no check against any user; a value of 0 cannot be told apart
    /// from one that was never assigned.
    /// </summary>
    public long UserId
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return this.userId; }
      [MethodImpl(MethodImplOptions.NoInlining)] set { this.userId = value; }
    }
  }
}
