// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespaces Lordetro.Em2s.Configuration.Services.ConfigurationTree(.Abstraction): the configuration tree.
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction
{
    public interface IConfigurationTreeServiceBuilder
    {
        void Configure(IConfigurationTreeService service);
    }

    /// <summary>The configuration tree and the hierarchy rules.</summary>
    public interface IConfigurationTreeService
    {
        void AddNode(ConfigurationTreeNode node, Guid? parentId, int? position = null);

        IEnumerable<T> SearchNode<T>(Func<T, bool> predicate) where T : ConfigurationTreeNode;

        HierarchyBuilder HierarchyForType<T>();
    }
}

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree
{
    using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;

    /// <summary>A node of the configuration tree.</summary>
    public abstract class ConfigurationTreeNode
    {
        public Guid Id { get; internal set; } = Guid.NewGuid();
        public string Name { get; internal set; } = string.Empty;
        public LocalizableString DisplayName { get; internal set; } = LocalizableString.FromString(string.Empty);
        public List<ConfigurationTreeNode> Children { get; } = [];
    }

    /// <summary>A node that holds entities of its types.</summary>
    public sealed class EntityContainerNode : ConfigurationTreeNode
    {
        public List<Type> EntityTypes { get; } = [];
        public string? ChildrenCommandIdentifier { get; internal set; }
        public bool AllowEntityCreation { get; internal set; } = true;
        public bool AllowEntityDeletion { get; internal set; } = true;

        public static EntityContainerNodeBuilder Create<T>() => new(typeof(T));
    }

    /// <summary>A node that only groups other nodes.</summary>
    public sealed class NodeContainerNode : ConfigurationTreeNode
    {
        public static NodeContainerNodeBuilder Create() => new();
    }

    /// <summary>What both node builders set: name and display name.</summary>
    public abstract class ConfigurationTreeNodeBuilder<TNode, TBuilder>
        where TNode : ConfigurationTreeNode, new()
        where TBuilder : ConfigurationTreeNodeBuilder<TNode, TBuilder>
    {
        protected TNode Node { get; } = new();

        public TBuilder WithName(string name)
        {
            Node.Name = name;
            return (TBuilder)this;
        }

        public TBuilder WithDisplayName(LocalizableString displayName)
        {
            Node.DisplayName = displayName;
            return (TBuilder)this;
        }

        public TNode Build() => Node;
    }

    public sealed class EntityContainerNodeBuilder : ConfigurationTreeNodeBuilder<EntityContainerNode, EntityContainerNodeBuilder>
    {
        public EntityContainerNodeBuilder(Type? entityType)
        {
            if (entityType != null) Node.EntityTypes.Add(entityType);
        }

        public EntityContainerNodeBuilder WithEntityType(Type entityType) => WithEntityTypes([entityType]);

        /// <summary>Sets the node's entity types, replacing those it had.</summary>
        public EntityContainerNodeBuilder WithEntityTypes(IEnumerable<Type> entityTypes)
        {
            Node.EntityTypes.Clear();
            Node.EntityTypes.AddRange(entityTypes);
            return this;
        }

        public EntityContainerNodeBuilder WithChildrenCommandIdentifier(string commandIdentifier)
        {
            Node.ChildrenCommandIdentifier = commandIdentifier;
            return this;
        }

        public EntityContainerNodeBuilder AllowEntityCreation(bool allow)
        {
            Node.AllowEntityCreation = allow;
            return this;
        }

        public EntityContainerNodeBuilder AllowEntityDeletion(bool allow)
        {
            Node.AllowEntityDeletion = allow;
            return this;
        }
    }

    public sealed class NodeContainerNodeBuilder : ConfigurationTreeNodeBuilder<NodeContainerNode, NodeContainerNodeBuilder>
    {
        public NodeContainerNodeBuilder WithId(Guid id)
        {
            Node.Id = id;
            return this;
        }

        public NodeContainerNodeBuilder WithChildren(IEnumerable<ConfigurationTreeNode> children)
        {
            Node.Children.AddRange(children);
            return this;
        }
    }

    /// <summary>The types that may be children of one type in the hierarchy.</summary>
    public sealed class HierarchyBuilder
    {
        public List<Type> Children { get; } = [];

        public HierarchyBuilder AddChildInHierarchy<T>()
        {
            Children.Add(typeof(T));
            return this;
        }
    }

    /// <summary>A root or child entry of the tree: the node, its parent and its position.</summary>
    public sealed record TreeEntry(ConfigurationTreeNode Node, Guid? ParentId, int? Position);

    /// <summary>Keeps the nodes and hierarchy rules it is told.</summary>
    public sealed class ConfigurationTreeService : IConfigurationTreeService
    {
        public List<TreeEntry> Entries { get; } = [];

        public Dictionary<Type, HierarchyBuilder> Hierarchy { get; } = [];

        public void AddNode(ConfigurationTreeNode node, Guid? parentId, int? position = null) =>
            Entries.Add(new TreeEntry(node, parentId, position));

        public IEnumerable<T> SearchNode<T>(Func<T, bool> predicate) where T : ConfigurationTreeNode =>
            Entries.SelectMany(e => Flatten(e.Node)).OfType<T>().Where(predicate);

        public HierarchyBuilder HierarchyForType<T>()
        {
            if (!Hierarchy.TryGetValue(typeof(T), out var builder))
                Hierarchy[typeof(T)] = builder = new HierarchyBuilder();
            return builder;
        }

        /// <summary>The root nodes by position, or a node's own children and then those added under it.</summary>
        public IEnumerable<ConfigurationTreeNode> ChildrenOf(ConfigurationTreeNode? parent) =>
            parent is null
                ? Entries.Where(e => e.ParentId is null).OrderBy(e => e.Position ?? int.MaxValue).Select(e => e.Node)
                : parent.Children.Concat(Entries.Where(e => e.ParentId == parent.Id).Select(e => e.Node));

        private static IEnumerable<ConfigurationTreeNode> Flatten(ConfigurationTreeNode node) =>
            node.Children.SelectMany(Flatten).Prepend(node);
    }
}
