/*
 * Defines what a database-specific translator must supply: one abstract method for each kind of
 * update action, taking that action object and returning its SQL as an array of statement strings.
 * A concrete subclass must implement every one of these methods. It may override Init, whose base
 * body does nothing. The constructor only passes the driver on to the base class.
 */
using DataObjects.NET.DatabaseModel.UpdateActions;

namespace DataObjects.NET.Database
{
  /// <summary>
  /// Translates database update actions into SQL statements of one RDBMS. Each method returns the
  /// statements of its action in the order they must run.
  /// </summary>
  public abstract class UpdateActionTranslator : StatelessUtilityBase
  {
    /// <summary>
    /// Prepares the translator once the domain's models are built.
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// Each method returns an array rather than a single string, so one action can expand to
    /// several statements. An empty array can stand for an action that needs no SQL.
    /// </summary>
    public abstract string[] DatabaseAddTable(DatabaseAddTableAction action);
    public abstract string[] DatabaseFixupTableContent(DatabaseFixupTableContentAction action);
    public abstract string[] DatabaseChangeTable(DatabaseChangeTableAction action);
    public abstract string[] DatabaseDeleteTable(DatabaseDeleteTableAction action);
    public abstract string[] DatabaseRecycleTable(DatabaseRecycleTableAction action);
    public abstract string[] DatabaseAddView(DatabaseAddViewAction action);
    public abstract string[] DatabaseDeleteView(DatabaseDeleteViewAction action);
    public abstract string[] TableAddColumn(TableAddColumnAction action);
    public abstract string[] TableDeleteColumn(TableDeleteColumnAction action);
    public abstract string[] TableAddIndex(TableAddIndexAction action);
    public abstract string[] TableDeleteIndex(TableDeleteIndexAction action);
    public abstract string[] TableAddConstraint(TableAddConstraintAction action);
    public abstract string[] TableDeleteConstraint(TableDeleteConstraintAction action);
    public abstract string[] TableAddNullRow(TableAddNullRowAction action);
    public abstract string[] TableDeleteNullRow(TableDeleteNullRowAction action);
    public abstract string[] RegisterNewTypes(RegisterNewTypesAction action);
    public abstract string[] UnregisterOldTypes(UnregisterOldTypesAction action);
    public abstract string[] FlashFastLoadData(FlashFastLoadDataAction action);
    public abstract string[] DatabaseUpdateProperties(DatabaseUpdatePropertiesAction action);
    public abstract string[] DatabaseFullTextEnable(DatabaseFullTextEnableAction action);

    /// <summary>
    /// The class declares no fields, so any state built from the driver lives in
    /// StatelessUtilityBase.
    /// </summary>
    public UpdateActionTranslator(Driver driver)
      : base(driver)
    {}
  }
}
