/*
 * Registers the on/off feature XTime.AICharacter under the shared Module group. It is enabled by
 * default, visible to clients and available to the host.
 */
using Volo.Abp.Features;
using Volo.Abp.Localization;
using Volo.Abp.Validation.StringValues;
using QuaviNia.XTime.Site.Localization;

namespace QuaviNia.XTime.AICharacter.Settings
{
    class FeaturesDefinitionProvider : FeatureDefinitionProvider
    {
        public override void Define(IFeatureDefinitionContext context)
        {
            // Another provider may already have added the Module group, so the group is looked up
            // first and created only when it is missing.
            var featureGroup = context.GetGroupOrNull("Module");
            if (featureGroup == null)
            {
                featureGroup = context.AddGroup("Module", LocalizableString.Create<SiteResource>("XTime.Module"));
                featureGroup.AddFeature(
                 name: "XTime.AICharacter",//功能名称
                 defaultValue: "true",
                 displayName: LocalizableString.Create<SiteResource>("XTime.AICharacter"),
                 valueType: new ToggleStringValueType(),
                 isVisibleToClients: true,
                 isAvailableToHost: true);
            }
            else
            {
                // Same feature definition as in the branch above, added to the existing group.
                featureGroup.AddFeature(
               name: "XTime.AICharacter",//功能名称
               defaultValue: "true",
               displayName: LocalizableString.Create<SiteResource>("XTime.AICharacter"),
               valueType: new ToggleStringValueType(),
               isVisibleToClients: true,
               isAvailableToHost: true);
            }
        }
    }
}
