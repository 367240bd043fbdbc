/*
 * Boots the AICharacter domain module with its own EF Core context and the Site context both on
 * one SQLite connection string, then rebuilds that database from empty at every application start.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Modularity;
using QuaviNia.XTime.AICharacter.EntityFrameworkCore;
using QuaviNia.XTime.Site;

namespace QuaviNia.XTime.AICharacter.Example
{
    /// <summary>
    /// 宿主的启动模块：加载数字人模块，两个数据库上下文都用配置中的 AICharacter 连接串（SQLite）。
    /// </summary>
    [DependsOn(typeof(AICharacterDomainModule))]
    public class ExampleHostModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            var connectionString = context.Services.GetConfiguration().GetConnectionString(AICharacterDbProperties.ConnectionStringName);
            context.Services.AddDbContext<AICharacterDbContext>(options => options.UseSqlite(connectionString));
            context.Services.AddDbContext<SiteDbContext>(options => options.UseSqlite(connectionString));
        }

        public override void OnApplicationInitialization(ApplicationInitializationContext context)
        {
            // 每次启动都从空库开始：删库后为两个上下文建表
            var siteDbContext = context.ServiceProvider.GetRequiredService<SiteDbContext>();
            siteDbContext.Database.EnsureDeleted();
            siteDbContext.Database.EnsureCreated();
            // EnsureCreated on this second context would find the Site tables already there and do
            // nothing, so CreateTables adds this context's tables to the database just created;
            // CreateTables fails on tables that already exist, which the EnsureDeleted above rules
            // out.
            context.ServiceProvider.GetRequiredService<AICharacterDbContext>().GetService<IRelationalDatabaseCreator>().CreateTables();
        }
    }
}
