/*
 * Checks the feature that the module's provider contributes. One test goes through the started
 * application's FeatureDefinitionManager, and the other runs every registered provider by hand
 * against a context that already holds a Module group.
 */
using Volo.Abp.Features;
using Volo.Abp.Validation.StringValues;

namespace QuaviNia.XTime.AICharacter.Tests;

public class FeatureTests : HostTestBase
{
    [Fact]
    public void Started_module_defines_the_feature_in_the_Module_group()
    {
        var manager = Get<FeatureDefinitionManager>();
        var feature = manager.GetOrNull("XTime.AICharacter");

        Assert.NotNull(feature);
        Assert.Equal("Module", Assert.Single(manager.GetGroups(), x => x.Features.Contains(feature)).Name);
        Assert.Equal("true", feature.DefaultValue);
        Assert.IsType<ToggleStringValueType>(feature.ValueType);
        Assert.True(feature.IsVisibleToClients);
        Assert.True(feature.IsAvailableToHost);
    }

    [Fact]
    public void Feature_joins_a_Module_group_that_another_provider_added()
    {
        // AddGroup throws on a repeated name, so this test passes only if the module's provider
        // looks up an existing Module group before adding one; Assert.Same then proves the feature
        // landed in this very group.
        var context = new FeatureDefinitionContext();
        var group = context.AddGroup("Module");

        foreach (var provider in Get<IEnumerable<FeatureDefinitionProvider>>())
        {
            provider.Define(context);
        }

        Assert.Same(group, Assert.Single(context.Groups));
        Assert.Contains(group.Features, x => x.Name == "XTime.AICharacter" && x.DefaultValue == "true");
    }
}
