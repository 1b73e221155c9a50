// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace Lordetro.Em2s.Configuration.Services: the configurator's forms, bulk-edit table and icons.
using System.Linq.Expressions;
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

/// <summary>Maps entity types to icon CSS classes.</summary>
public interface IEntitiesIconCssClassContainer
{
    void RegisterIconCssClass(Type entityType, string cssClass);
}

public sealed class EntitiesIconCssClassContainer : IEntitiesIconCssClassContainer
{
    public Dictionary<Type, string> IconCssClasses { get; } = [];

    public void RegisterIconCssClass(Type entityType, string cssClass) => IconCssClasses[entityType] = cssClass;
}

public enum AllFieldsBehavior
{
    AllHidden
}

public interface IFormMetadataBuilder
{
    void Configure(IFormMetadataService service);
}

public interface IFormMetadataService
{
    FormTypeMetadataBuilder<T> ForType<T>(AllFieldsBehavior behavior);
}

/// <summary>A field that a form shows.</summary>
public sealed record FormField(string Name, bool ReadOnly, bool Advanced);

/// <summary>The form of one type.</summary>
public class FormTypeMetadata
{
    internal FormTypeMetadata(AllFieldsBehavior behavior) => Behavior = behavior;

    public AllFieldsBehavior Behavior { get; }

    public List<FormField> Fields { get; } = [];
}

public sealed class FormTypeMetadataBuilder<T> : FormTypeMetadata
{
    private bool advanced;

    internal FormTypeMetadataBuilder(AllFieldsBehavior behavior) : base(behavior)
    {
    }

    public FormTypeMetadataBuilder<T> BeginAdvancedSection()
    {
        advanced = true;
        return this;
    }

    public FormTypeMetadataBuilder<T> EndAdvancedSection()
    {
        advanced = false;
        return this;
    }

    public FormTypeMetadataBuilder<T> Show(Expression<Func<T, object?>> field) => Add(field, false);

    public FormTypeMetadataBuilder<T> ShowReadOnly(Expression<Func<T, object?>> field) => Add(field, true);

    private FormTypeMetadataBuilder<T> Add(Expression<Func<T, object?>> field, bool readOnly)
    {
        Fields.Add(new FormField(ReflectionHelper.GetProperty(field).Name, readOnly, advanced));
        return this;
    }
}

/// <summary>Keeps the form of each type it is told.</summary>
public sealed class FormMetadataService : IFormMetadataService
{
    public Dictionary<Type, FormTypeMetadata> Forms { get; } = [];

    public FormTypeMetadataBuilder<T> ForType<T>(AllFieldsBehavior behavior)
    {
        var form = new FormTypeMetadataBuilder<T>(behavior);
        Forms[typeof(T)] = form;
        return form;
    }
}

public interface IMassEditTableMetadataBuilder
{
    void Configure(IMassEditionBuilderContext service);
}

public interface IMassEditionBuilderContext
{
    ObjectColumnConverterBuilder<T> AddObjectColumnConverter<T>();

    EntityViewBuilder<T> AddEntityView<T>();

    void AddParentTypeFilter<T>();
}

/// <summary>A column that an object property becomes in the bulk-edit table.</summary>
public sealed record ConverterColumn(string Name, bool Editable, bool TargetType, LocalizableString? Title);

/// <summary>A column of an entity view.</summary>
public sealed record EntityViewColumn(string Name, bool IsRequired, bool IsReadOnly);

public sealed class ObjectColumnConverterBuilder<T>
{
    public List<ConverterColumn> Columns { get; } = [];

    public ObjectColumnConverterBuilder<T> Add(Expression<Func<T, object?>> property, bool editable = true,
        bool targetType = false, LocalizableString? title = null)
    {
        Columns.Add(new ConverterColumn(ReflectionHelper.GetProperty(property).Name, editable, targetType, title));
        return this;
    }
}

public sealed class EntityViewBuilder<T>
{
    public List<EntityViewColumn> Columns { get; } = [];

    public EntityViewBuilder<T> Add(Expression<Func<T, object?>> property, bool isRequired = false, bool isReadOnly = false)
    {
        Columns.Add(new EntityViewColumn(ReflectionHelper.GetProperty(property).Name, isRequired, isReadOnly));
        return this;
    }
}

/// <summary>Keeps the bulk-edit column converters, entity views and parent type filters it is told.</summary>
public sealed class MassEditionBuilderContext : IMassEditionBuilderContext
{
    public Dictionary<Type, List<ConverterColumn>> ColumnConverters { get; } = [];

    public Dictionary<Type, List<EntityViewColumn>> EntityViews { get; } = [];

    public List<Type> ParentTypeFilters { get; } = [];

    public ObjectColumnConverterBuilder<T> AddObjectColumnConverter<T>()
    {
        var converter = new ObjectColumnConverterBuilder<T>();
        ColumnConverters[typeof(T)] = converter.Columns;
        return converter;
    }

    public EntityViewBuilder<T> AddEntityView<T>()
    {
        var view = new EntityViewBuilder<T>();
        EntityViews[typeof(T)] = view.Columns;
        return view;
    }

    public void AddParentTypeFilter<T>() => ParentTypeFilters.Add(typeof(T));
}
