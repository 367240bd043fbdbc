// Stand-in for Volo.Abp.Ddd.Domain (not served here): the module, entity bases, DomainService and the
// repository interfaces, with the members that this module calls.
using System.Linq.Expressions;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Guids;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Domain
{
    public class AbpDddDomainModule : AbpModule
    {
    }
}

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity
    {
        public abstract object[] GetKeys();
    }

    public abstract class Entity<TKey> : Entity
    {
        public virtual TKey Id { get; protected set; } = default!;

        protected Entity()
        {
        }

        protected Entity(TKey id)
        {
            Id = id;
        }

        public override object[] GetKeys()
        {
            return new object[] { Id! };
        }
    }
}

namespace Volo.Abp.Domain.Entities.Auditing
{
    /// <summary>
    /// Holds only the Id here, whereas ABP's FullAuditedAggregateRoot also carries creation,
    /// modification and soft-delete audit data.
    /// </summary>
    public abstract class FullAuditedAggregateRoot<TKey> : Entity<TKey>
    {
        protected FullAuditedAggregateRoot()
        {
        }

        protected FullAuditedAggregateRoot(TKey id) : base(id)
        {
        }
    }
}

namespace Volo.Abp.Domain.Services
{
    /// <summary>
    /// Registered by Volo.Abp.Core's conventions through ITransientDependency.
    /// </summary>
    public abstract class DomainService : ITransientDependency
    {
        /// <summary>
        /// Fixed to random GUIDs and the host tenant here, whereas ABP's DomainService resolves
        /// both from the container.
        /// </summary>
        protected IGuidGenerator GuidGenerator { get; } = new SimpleGuidGenerator();

        protected ICurrentTenant CurrentTenant { get; } = new HostTenant();
    }
}

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity> where TEntity : class
    {
        Task<TEntity?> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate);

        Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity> InsertAsync(TEntity entity);

        Task<TEntity> UpdateAsync(TEntity entity);

        Task UpdateManyAsync(IEnumerable<TEntity> entities);

        Task DeleteAsync(Expression<Func<TEntity, bool>> predicate);
    }

    public interface IRepository<TEntity, TKey> : IRepository<TEntity> where TEntity : Entities.Entity<TKey>
    {
    }
}

namespace Volo.Abp.Uow
{
    /// <summary>
    /// A marker only: without Autofac nothing intercepts the methods that carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class UnitOfWorkAttribute : Attribute
    {
    }
}
