using System;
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

    /// <summary>Translates a <see cref="DatabaseAddTableAction"/>.</summary>
    public abstract string[] DatabaseAddTable(DatabaseAddTableAction action);

    /// <summary>Translates a <see cref="DatabaseFixupTableContentAction"/>.</summary>
    public abstract string[] DatabaseFixupTableContent(DatabaseFixupTableContentAction action);

    /// <summary>Translates a <see cref="DatabaseChangeTableAction"/>.</summary>
    public abstract string[] DatabaseChangeTable(DatabaseChangeTableAction action);

    /// <summary>Translates a <see cref="DatabaseDeleteTableAction"/>.</summary>
    public abstract string[] DatabaseDeleteTable(DatabaseDeleteTableAction action);

    /// <summary>Translates a <see cref="DatabaseRecycleTableAction"/>.</summary>
    public abstract string[] DatabaseRecycleTable(DatabaseRecycleTableAction action);

    /// <summary>Translates a <see cref="DatabaseAddViewAction"/>.</summary>
    public abstract string[] DatabaseAddView(DatabaseAddViewAction action);

    /// <summary>Translates a <see cref="DatabaseDeleteViewAction"/>.</summary>
    public abstract string[] DatabaseDeleteView(DatabaseDeleteViewAction action);

    /// <summary>Translates a <see cref="TableAddColumnAction"/>.</summary>
    public abstract string[] TableAddColumn(TableAddColumnAction action);

    /// <summary>Translates a <see cref="TableDeleteColumnAction"/>.</summary>
    public abstract string[] TableDeleteColumn(TableDeleteColumnAction action);

    /// <summary>Translates a <see cref="TableAddIndexAction"/>.</summary>
    public abstract string[] TableAddIndex(TableAddIndexAction action);

    /// <summary>Translates a <see cref="TableDeleteIndexAction"/>.</summary>
    public abstract string[] TableDeleteIndex(TableDeleteIndexAction action);

    /// <summary>Translates a <see cref="TableAddConstraintAction"/>.</summary>
    public abstract string[] TableAddConstraint(TableAddConstraintAction action);

    /// <summary>Translates a <see cref="TableDeleteConstraintAction"/>.</summary>
    public abstract string[] TableDeleteConstraint(TableDeleteConstraintAction action);

    /// <summary>Translates a <see cref="TableAddNullRowAction"/>.</summary>
    public abstract string[] TableAddNullRow(TableAddNullRowAction action);

    /// <summary>Translates a <see cref="TableDeleteNullRowAction"/>.</summary>
    public abstract string[] TableDeleteNullRow(TableDeleteNullRowAction action);

    /// <summary>Translates a <see cref="RegisterNewTypesAction"/>.</summary>
    public abstract string[] RegisterNewTypes(RegisterNewTypesAction action);

    /// <summary>Translates a <see cref="UnregisterOldTypesAction"/>.</summary>
    public abstract string[] UnregisterOldTypes(UnregisterOldTypesAction action);

    /// <summary>Translates a <see cref="FlashFastLoadDataAction"/>.</summary>
    public abstract string[] FlashFastLoadData(FlashFastLoadDataAction action);

    /// <summary>Translates a <see cref="DatabaseUpdatePropertiesAction"/>.</summary>
    public abstract string[] DatabaseUpdateProperties(DatabaseUpdatePropertiesAction action);

    /// <summary>Translates a <see cref="DatabaseFullTextEnableAction"/>.</summary>
    public abstract string[] DatabaseFullTextEnable(DatabaseFullTextEnableAction action);

    public UpdateActionTranslator(Driver driver)
      : base(driver)
    {}
  }
}
