// Stand-in for Volo.Abp.Settings, Volo.Abp.Features, Volo.Abp.Localization and Volo.Abp.Validation (not
// served here): the definition providers this module derives from, and a small feature definition
// manager that runs every registered provider and looks a feature up by name.
using Volo.Abp.DependencyInjection;
using Volo.Abp.Localization;
using Volo.Abp.Validation.StringValues;

namespace Volo.Abp.Settings
{
    public interface ISettingDefinitionContext
    {
    }

    public abstract class SettingDefinitionProvider : ITransientDependency
    {
        public abstract void Define(ISettingDefinitionContext context);
    }
}

namespace Volo.Abp.Features
{
    public interface IFeatureDefinitionContext
    {
        FeatureGroupDefinition? GetGroupOrNull(string name);

        FeatureGroupDefinition AddGroup(string name, LocalizableString? displayName = null);
    }

    /// <summary>
    /// Every subclass is also registered as FeatureDefinitionProvider, so the manager finds them all.
    /// </summary>
    [ExposeServices(typeof(FeatureDefinitionProvider), IncludeSelf = true)]
    public abstract class FeatureDefinitionProvider : ITransientDependency
    {
        public abstract void Define(IFeatureDefinitionContext context);
    }

    public class FeatureDefinition
    {
        public string Name { get; }

        public string? DefaultValue { get; }

        public LocalizableString? DisplayName { get; }

        public IStringValueType? ValueType { get; }

        public bool IsVisibleToClients { get; }

        public bool IsAvailableToHost { get; }

        public FeatureDefinition(string name, string? defaultValue, LocalizableString? displayName,
            IStringValueType? valueType, bool isVisibleToClients, bool isAvailableToHost)
        {
            Name = name;
            DefaultValue = defaultValue;
            DisplayName = displayName;
            // A null value type stays null here, whereas ABP's FeatureDefinition falls back to
            // ToggleStringValueType and sets the display name from the feature name when none is
            // given.
            ValueType = valueType;
            IsVisibleToClients = isVisibleToClients;
            IsAvailableToHost = isAvailableToHost;
        }
    }

    public class FeatureGroupDefinition
    {
        public string Name { get; }

        public LocalizableString? DisplayName { get; }

        public List<FeatureDefinition> Features { get; } = new();

        public FeatureGroupDefinition(string name, LocalizableString? displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        /// <summary>
        /// There is no description parameter here, unlike ABP's AddFeature.
        /// </summary>
        public FeatureDefinition AddFeature(string name, string? defaultValue = null, LocalizableString? displayName = null,
            IStringValueType? valueType = null, bool isVisibleToClients = true, bool isAvailableToHost = true)
        {
            var feature = new FeatureDefinition(name, defaultValue, displayName, valueType, isVisibleToClients, isAvailableToHost);
            Features.Add(feature);
            return feature;
        }
    }

    public class FeatureDefinitionContext : IFeatureDefinitionContext
    {
        public List<FeatureGroupDefinition> Groups { get; } = new();

        public FeatureGroupDefinition? GetGroupOrNull(string name)
        {
            return Groups.FirstOrDefault(x => x.Name == name);
        }

        public FeatureGroupDefinition AddGroup(string name, LocalizableString? displayName = null)
        {
            if (GetGroupOrNull(name) != null)
            {
                throw new AbpException($"There is already a feature group named {name}.");
            }
            var group = new FeatureGroupDefinition(name, displayName);
            Groups.Add(group);
            return group;
        }
    }

    /// <summary>
    /// Runs every registered FeatureDefinitionProvider once, against one context, on first use.
    /// </summary>
    public class FeatureDefinitionManager : ISingletonDependency
    {
        private readonly Lazy<FeatureDefinitionContext> _context;

        public FeatureDefinitionManager(IEnumerable<FeatureDefinitionProvider> providers)
        {
            _context = new Lazy<FeatureDefinitionContext>(() =>
            {
                var context = new FeatureDefinitionContext();
                foreach (var provider in providers)
                {
                    provider.Define(context);
                }
                return context;
            });
        }

        public IReadOnlyList<FeatureGroupDefinition> GetGroups()
        {
            return _context.Value.Groups;
        }

        public FeatureDefinition? GetOrNull(string name)
        {
            // Only features added directly to a group are searched here, whereas ABP's lookup also
            // finds child features.
            return GetGroups().SelectMany(x => x.Features).FirstOrDefault(x => x.Name == name);
        }
    }
}

namespace Volo.Abp.Localization
{
    public class LocalizableString
    {
        public Type ResourceType { get; }

        public string Name { get; }

        public LocalizableString(Type resourceType, string name)
        {
            ResourceType = resourceType;
            Name = name;
        }

        public static LocalizableString Create<TResource>(string name)
        {
            return new LocalizableString(typeof(TResource), name);
        }
    }
}

namespace Volo.Abp.Validation.StringValues
{
    public interface IStringValueType
    {
    }

    /// <summary>
    /// An on/off value: "true" or "false".
    /// </summary>
    public class ToggleStringValueType : IStringValueType
    {
    }
}
