namespace DataObjects.NET.Database
{
  /// <summary>
  /// The SQL join clause a query is built with.
  /// </summary>
  public class JoinTranslationResult
  {
    private string joinClause;

    /// <summary>Gets the join clause.</summary>
    public string JoinClause
    {
      get { return joinClause; }
    }

    public JoinTranslationResult(string joinClause)
    {
      this.joinClause = joinClause;
    }
  }
}
