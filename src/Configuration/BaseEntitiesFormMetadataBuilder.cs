/*
 * Sets which fields the entity forms show. Each type listed starts with all fields hidden.
 * PlatformEntityBase then shows only IsNotRelevantAsContext, inside an advanced section.
 * StandardQuantity shows its descriptive fields read-only and leaves Symbol, ValueNames and
 * DisplayConfiguration editable.
 */
using FendaVia.Em2s;

using Lordetro.Em2s.Configuration.Services;

using System.Diagnostics.CodeAnalysis;

namespace Lordetro.Em2s.Application.Entities.Configuration
{
    /// <summary>
    /// Provides default configuration for base entities form.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class BaseEntitiesFormMetadataBuilder : IFormMetadataBuilder
    {
        /// <summary>
        /// Configures the service with the configuration.
        /// </summary>
        /// <param name="service">Service to configure.</param>
        public void Configure(IFormMetadataService service)
        {
            service.IsNotNull();

            service.ForType<PlatformEntityBase>(AllFieldsBehavior.AllHidden)
                .BeginAdvancedSection()
                .Show(p => p.IsNotRelevantAsContext)
                .EndAdvancedSection();

            service.ForType<TimeSeriesFolder>(AllFieldsBehavior.AllHidden);

            service.ForType<OrganizationalEntity>(AllFieldsBehavior.AllHidden);

            service.ForType<Site>(AllFieldsBehavior.AllHidden);

            service.ForType<Equipment>(AllFieldsBehavior.AllHidden);

            // Name, Description, Mnemonic, Parent, Type and Unit are read-only, so only the
            // display-related fields can change on a standard quantity; the tree folder also
            // forbids creating or deleting them.
            service.ForType<StandardQuantity>(AllFieldsBehavior.AllHidden)
                .ShowReadOnly(p => p.Name)
                .ShowReadOnly(p => p.Description)
                .ShowReadOnly(p => p.Mnemonic)
                .ShowReadOnly(p => p.Parent)
                
                .ShowReadOnly(p => p.Type)
                .ShowReadOnly(p => p.Unit)
                .Show(p => p.Symbol)
                .Show(p=>p.ValueNames)
                .Show(p => p.DisplayConfiguration);
        }

    }
}
