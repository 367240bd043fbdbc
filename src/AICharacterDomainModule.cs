/*
 * Declares the ABP domain module for AI characters, which depends on the DDD domain, shared and
 * site modules.
 */
using Volo.Abp.Domain;
using Volo.Abp.Modularity;
using QuaviNia.XTime.Site;

namespace QuaviNia.XTime.AICharacter
{
    [DependsOn(
       typeof(AbpDddDomainModule),
       typeof(AICharacterDomainSharedModule),
       typeof(SiteDomainModule)
    )]
    public class AICharacterDomainModule : AbpModule
    {
    }
}
