using System;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// Store result of <see cref="Explainer"/>'s execution.
  /// </summary>
  [Serializable]
  public class DbCommandExecutionPlan
  {
    /// <summary>
    /// Each constructor fills only one form of the result, so the other one stays null until its
    /// setter is called.
    /// </summary>
    string text;
    object[][] table;

    /// <summary>
    /// Gets or sets result as a big text string.
    /// </summary>
    public string Text
    {
      get {return text;}
      set {text = value;}
    }

    /// <summary>
    /// Gets or sets the result as a 2D array <c>[row][column]</c>.
    /// </summary>
    public object[][] Table
    {
      get { return table; }
      set { table = value; }
    }


    /// <summary>
    /// Initializes a new instance of DbCommandExecutionPlan with Text initialized.
    /// </summary>
    public DbCommandExecutionPlan(string text)
    {
      this.text = text;
    }

    /// <summary>
    /// Initializes a new instance of DbCommandExecutionPlan with Table initialized.
    /// </summary>
    public DbCommandExecutionPlan(object[][] table)
    {
      this.table = table;
    }
  }
}
