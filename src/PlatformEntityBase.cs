using System.Linq.Expressions;
using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;

namespace Lordetro.Em2s.Application.Entities
{
    /// <summary>
    ///     Base class for entities that are part of the platform
    /// </summary>
    [DataContract(Name = nameof(PlatformEntityBase), Namespace = Constants.XmlNamespace)]
    [LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.PlatformEntityBase))]
    public abstract class PlatformEntityBase : EntityBase, IRelevantContext
    {
        /// <summary>
        ///     Value indicating if the platform should be evaluated as context element
        /// </summary>
        [ConfigurationPersistable]
        [DataMember]
        [LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.IsNotRelevantAsContext))]
        public bool IsNotRelevantAsContext { get; set; }

        /// <summary>
        ///     Occurs when an entity is being saved
        /// </summary>
        /// <param name="context">Context of save operation</param>
        protected override void OnSave(IEntitySavingContext context)
        {
            // Base save runs first, then embedded instances are created before data types are
            // filled, since filling needs those instances.
            base.OnSave(context);
            this.FillEmbeddedEntities();
            this.FillDefaultDataTypes(context: context);
        }

        /// <summary>
        ///     Occurs when an entity is being validated
        /// </summary>
        /// <param name="context">Context of validation</param>
        protected override void OnValidate(IConfigurationVersionObjectValidationContext context)
        {
            base.OnValidate(context);
            // A root entity, having no parent, must stay relevant as context; the flag is rejected
            // only there.
            if (Parent == null && IsNotRelevantAsContext)
            {
                context.AddPropertyError(() => IsNotRelevantAsContext,
                                         EntitiesResource.RootNodeCannotBeIrrelevantAsAContext);
            }
        }
    }
}
