/*
 * Registers OrganizationalEntity and Site with a publication web service when Configure receives a
 * builder context. For each type it describes the published properties, taking every description
 * from the model metadata's display name for the bound member. It then publishes a data source
 * over the shared entity store, looked up by Id, whose responses use that described type. Site's
 * Location property is described by a nested builder callback.
 */
using FendaVia.Em2s;
using FendaVia.Em2s.Execution;
using FendaVia.Em2s.Metadata;
using FendaVia.Em2s.ServiceModel.Publication;
using FendaVia.Em2s.ServiceModel.Publication.Fluent;
using Lordetro.Em2s.Application.Publication;

namespace Lordetro.Em2s.Application.Entities.Configuration;

internal class BaseEntitiesPublicationWebServiceConfigurator : IPublicationWebServiceConfigurator
{
    /// <summary>
    /// Each data source created in Configure wraps this same store instance.
    /// </summary>
    private readonly IEntityStore entityStore;

    /// <summary>
    /// Supplies the display names used as property descriptions.
    /// </summary>
    private readonly IModelMetadata metadata;

    public BaseEntitiesPublicationWebServiceConfigurator(IEntityStore entityStore, IModelMetadata metadata)
    {
        this.entityStore = entityStore;
        this.metadata = metadata;
    }

    /// <summary>
    /// Both helpers add to the same context and share nothing but the injected store and metadata.
    /// </summary>
    public void Configure(IPublicationWebServiceBuilderContext context)
    {
        this.ConfigureOrganizationalEntity(context);

        this.ConfigureSite(context);
    }

    private void ConfigureOrganizationalEntity(IPublicationWebServiceBuilderContext context)
    {
        #region OrganizationalEntity

        // The type name and property names are string literals, so renaming a C# member leaves the
        // published names unchanged; only the BindTo lambdas follow the member.
        TypeDescriptionBuilder<OrganizationalEntity> organizationalEntityBuilder =
            context.WebService.TypeFrom<OrganizationalEntity>("OrganizationalEntity");

        // Each chain resolves the display name through ReflectionHelper on the same member it
        // binds, so the description and the value come from one property; WithExample supplies a
        // sample value.
        organizationalEntityBuilder.Property("Description")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<OrganizationalEntity>(e =>
                e.Description)))
            .BindTo(e => e.Description)
            .WithExample("Description");

        organizationalEntityBuilder.Property("ExternalId")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<OrganizationalEntity>(e =>
                e.ExternalId)))
            .BindTo(e => e.ExternalId)
            .WithExample("External ID");

        // This example is Guid.Empty, not a string like the other examples.
        organizationalEntityBuilder.Property("Id")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<OrganizationalEntity>(e =>
                e.Id)))
            .BindTo(e => e.Id)
            .WithExample(Guid.Empty);

        organizationalEntityBuilder.Property("Mnemonic")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<OrganizationalEntity>(e =>
                e.Mnemonic)))
            .BindTo(e => e.Mnemonic)
            .WithExample("Mnemonic");

        organizationalEntityBuilder.Property("Name")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<OrganizationalEntity>(e =>
                e.Name)))
            .BindTo(e => e.Name)
            .WithExample("Name");

        // One instance is passed to both Publish and WithIdentifiableDataSource, so lookups by Id
        // go through the same object.
        PublicationEntityDataSource<OrganizationalEntity> organizationalEntityDataSource = new(this.entityStore);
        // The service is named "OrganizationalEntity", its identifier is named "Id" and keys are
        // read with e => e.Id; Returns uses the type described above.
        context.WebService.Publish(organizationalEntityDataSource, "OrganizationalEntity")
            .WithDescription(LocalizableString.FromString("OrganizationalEntity service"))
            .WithIdentifiableDataSource(organizationalEntityDataSource, "Id", e => e.Id, identifiableDataSourceOptions =>
            {
                identifiableDataSourceOptions.WithSummary(LocalizableString.FromString("OrganizationalEntity"));
                identifiableDataSourceOptions.WithIdentifierDescription(LocalizableString.FromString("Id"));
                identifiableDataSourceOptions.WithDescription(LocalizableString.FromString("OrganizationalEntity"));
            }).Returns(organizationalEntityBuilder);

        #endregion
    }

    private void ConfigureSite(IPublicationWebServiceBuilderContext context)
    {
        #region Site

        TypeDescriptionBuilder<Site> siteBuilder =
            context.WebService.TypeFrom<Site>("Site");

        siteBuilder.Property("Description")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<Site>(e =>
                e.Description)))
            .BindTo(e => e.Description)
            .WithExample("Description");

        siteBuilder.Property("ExternalId")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<Site>(e =>
                e.ExternalId)))
            .BindTo(e => e.ExternalId)
            .WithExample("External ID");

        siteBuilder.Property("Id")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<Site>(e =>
                e.Id)))
            .BindTo(e => e.Id)
            .WithExample(Guid.Empty);

        // Location is a nested object, so it passes ConfigureLocation instead of an example value.
        siteBuilder.Property("Location")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<Site>(e =>
                e.Location)))
            .BindTo(e => e.Location)
            .Returns(this.ConfigureLocation);

        siteBuilder.Property("Mnemonic")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<Site>(e =>
                e.Mnemonic)))
            .BindTo(e => e.Mnemonic)
            .WithExample("Mnemonic");

        siteBuilder.Property("Name")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<Site>(e =>
                e.Name)))
            .BindTo(e => e.Name)
            .WithExample("Name");

        // Follows the OrganizationalEntity pattern, keyed on Site's Id and returning siteBuilder.
        PublicationEntityDataSource<Site> siteDataSource = new(this.entityStore);
        context.WebService.Publish(siteDataSource, "Site")
            .WithDescription(LocalizableString.FromString("Site service"))
            .WithIdentifiableDataSource(siteDataSource, "Id", e => e.Id, identifiableDataSourceOptions =>
            {
                identifiableDataSourceOptions.WithSummary(LocalizableString.FromString("Site"));
                identifiableDataSourceOptions.WithIdentifierDescription(LocalizableString.FromString("Id"));
                identifiableDataSourceOptions.WithDescription(LocalizableString.FromString("Site"));
            }).Returns(siteBuilder);

        #endregion
    }
    /// <summary>
    /// Called through the Location property's Returns; it describes Latitude and Longitude with the
    /// same display-name lookup and numeric examples.
    /// </summary>
    private void ConfigureLocation(TypeDescriptionBuilder<Location> builder)
    {
        builder.Property("Latitude")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<Location>(e => e.Latitude)))
            .BindTo(l => l.Latitude)
            .WithExample(10.2566);
        builder.Property("Longitude")
            .WithDescription(this.metadata.GetDisplayName(ReflectionHelper.GetProperty<Location>(e => e.Longitude)))
            .BindTo(l => l.Longitude)
            .WithExample(12.6558);
    }
}
