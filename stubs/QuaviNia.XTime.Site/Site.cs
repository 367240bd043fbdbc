// Stand-in for the Site module of the same product (not available here): channels, categories and
// third-party app configs with their repositories, CategoriesManager, the exceptions and the
// localization resource that this module uses.
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.Domain;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.Domain.Services;
using Volo.Abp.Modularity;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.Site
{
    [DependsOn(typeof(AbpDddDomainModule))]
    public class SiteDomainModule : AbpModule
    {
    }

    /// <summary>
    /// 站点数据库上下文：栏目、分类、第三方应用配置
    /// </summary>
    public class SiteDbContext : DbContext
    {
        public DbSet<Channels> Channels => Set<Channels>();

        public DbSet<Categories> Categories => Set<Categories>();

        public DbSet<ThirdPartyAppConfigs> ThirdPartyAppConfigs => Set<ThirdPartyAppConfigs>();

        public SiteDbContext(DbContextOptions<SiteDbContext> options) : base(options)
        {
        }
    }
}

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 栏目
    /// </summary>
    public class Channels : Entity<Guid>
    {
        public Guid SiteId { get; set; }

        protected Channels()
        {
        }

        public Channels(Guid id, Guid siteId) : base(id)
        {
            SiteId = siteId;
        }
    }

    /// <summary>
    /// 分类，ParentId 为空时是顶级分类
    /// </summary>
    public class Categories : Entity<Guid>
    {
        public Guid? ParentId { get; set; }

        protected Categories()
        {
        }

        public Categories(Guid id, Guid? parentId) : base(id)
        {
            ParentId = parentId;
        }
    }

    public interface IChannelsRepository : IRepository<Channels, Guid>
    {
    }

    public interface ICategoriesRepository : IRepository<Categories, Guid>
    {
    }

    public class ChannelsRepository : EfCoreRepository<SiteDbContext, Channels, Guid>, IChannelsRepository
    {
        public ChannelsRepository(SiteDbContext dbContext) : base(dbContext)
        {
        }
    }

    public class CategoriesRepository : EfCoreRepository<SiteDbContext, Categories, Guid>, ICategoriesRepository
    {
        public CategoriesRepository(SiteDbContext dbContext) : base(dbContext)
        {
        }
    }
}

namespace QuaviNia.XTime.Site.Site.Manager
{
    /// <summary>
    /// 分类 管理器
    /// </summary>
    public class CategoriesManager : DomainService
    {
        private readonly ICategoriesRepository _categoriesRepository;

        public CategoriesManager(ICategoriesRepository categoriesRepository)
        {
            _categoriesRepository = categoriesRepository;
        }

        /// <summary>
        /// 所选分类及其全部上级分类，每个分类只出现一次
        /// </summary>
        public async Task<List<Categories>> GetCategoryParents(List<Guid> categoryIdList)
        {
            List<Categories> categories = new();
            var ids = categoryIdList.Distinct().ToList();
            while (ids.Any())
            {
                var found = await _categoriesRepository.GetListAsync(x => ids.Contains(x.Id)).ConfigureAwait(false);
                categories.AddRange(found);
                // 下一轮查询尚未取到的上级
                ids = found.Where(x => x.ParentId.HasValue).Select(x => x.ParentId!.Value)
                    .Where(id => categories.All(x => x.Id != id)).Distinct().ToList();
            }
            return categories;
        }
    }
}

namespace QuaviNia.XTime.Site.Common
{
    /// <summary>
    /// 第三方应用配置
    /// </summary>
    public class ThirdPartyAppConfigs : Entity<Guid>
    {
        protected ThirdPartyAppConfigs()
        {
        }

        public ThirdPartyAppConfigs(Guid id) : base(id)
        {
        }
    }

    public interface IThirdPartyAppConfigsRepository : IRepository<ThirdPartyAppConfigs, Guid>
    {
    }

    public class ThirdPartyAppConfigsRepository : EfCoreRepository<SiteDbContext, ThirdPartyAppConfigs, Guid>, IThirdPartyAppConfigsRepository
    {
        public ThirdPartyAppConfigsRepository(SiteDbContext dbContext) : base(dbContext)
        {
        }
    }
}

namespace QuaviNia.XTime.Site.Exceptions
{
    /// <summary>
    /// 参数值错误，Data["name"] 为参数名
    /// </summary>
    public class ParameterValueErrorException : BusinessException
    {
        public ParameterValueErrorException(string name) : base("XTime:ParameterValueError", $"{name}参数值错误。")
        {
            WithData(nameof(name), name);
        }
    }

    /// <summary>
    /// 数据不存在，Data["name"] 为参数名
    /// </summary>
    public class DataNotExistsErrorException : BusinessException
    {
        public DataNotExistsErrorException(string name) : base("XTime:DataNotExistsError", $"{name}不存在。")
        {
            WithData(nameof(name), name);
        }
    }

    /// <summary>
    /// 识别码已存在，Data["code"] 为识别码
    /// </summary>
    public class CodeAlreadyExistsErrorException : BusinessException
    {
        public CodeAlreadyExistsErrorException(string code) : base("XTime:CodeAlreadyExistsError", $"{code}已存在。")
        {
            WithData(nameof(code), code);
        }
    }
}

namespace QuaviNia.XTime.Site.Localization
{
    /// <summary>
    /// 站点本地化资源，功能名称以它为资源类型
    /// </summary>
    public class SiteResource
    {
    }
}
