using System;

namespace DataObjects.NET.DatabaseModel.UpdateActions
{
  /// <summary>
  /// Creates a view.
  /// </summary>
  [Serializable]
  public sealed class DatabaseAddViewAction : UpdateAction
  {
    private View view;

    /// <summary>
    /// Gets the view.
    /// </summary>
    public View View {
      get { return view; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseAddViewAction"/> class.
    /// </summary>
    public DatabaseAddViewAction(View view)
    {
      this.view = view;
    }
  }

  /// <summary>
  /// Drops a view.
  /// </summary>
  [Serializable]
  public sealed class DatabaseDeleteViewAction : UpdateAction
  {
    private View view;

    /// <summary>
    /// Gets the view.
    /// </summary>
    public View View {
      get { return view; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DatabaseDeleteViewAction"/> class.
    /// </summary>
    public DatabaseDeleteViewAction(View view)
    {
      this.view = view;
    }
  }
}
