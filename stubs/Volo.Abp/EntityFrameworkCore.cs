// Stand-in for Volo.Abp.EntityFrameworkCore (not served here): a generic repository over a DbContext
// that saves each change at once.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public abstract class EfCoreRepository<TDbContext, TEntity> : IRepository<TEntity>, ITransientDependency
        where TDbContext : DbContext
        where TEntity : class
    {
        protected TDbContext DbContext { get; }

        protected DbSet<TEntity> DbSet => DbContext.Set<TEntity>();

        /// <summary>
        /// Takes the DbContext directly, whereas ABP's repository resolves it through
        /// IDbContextProvider per unit of work.
        /// </summary>
        protected EfCoreRepository(TDbContext dbContext)
        {
            DbContext = dbContext;
        }

        public Task<TEntity?> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return DbSet.FirstOrDefaultAsync(predicate);
        }

        public Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return DbSet.Where(predicate).ToListAsync();
        }

        public async Task<TEntity> InsertAsync(TEntity entity)
        {
            DbSet.Add(entity);
            // Saves at once; ABP's InsertAsync saves only with autoSave true and otherwise leaves
            // it to the unit of work.
            await DbContext.SaveChangesAsync().ConfigureAwait(false);
            return entity;
        }

        public async Task<TEntity> UpdateAsync(TEntity entity)
        {
            await UpdateManyAsync(new[] { entity }).ConfigureAwait(false);
            return entity;
        }

        public async Task UpdateManyAsync(IEnumerable<TEntity> entities)
        {
            DbSet.UpdateRange(entities);
            await DbContext.SaveChangesAsync().ConfigureAwait(false);
        }

        public async Task DeleteAsync(Expression<Func<TEntity, bool>> predicate)
        {
            DbSet.RemoveRange(await GetListAsync(predicate).ConfigureAwait(false));
            await DbContext.SaveChangesAsync().ConfigureAwait(false);
        }
    }

    public abstract class EfCoreRepository<TDbContext, TEntity, TKey> : EfCoreRepository<TDbContext, TEntity>, IRepository<TEntity, TKey>
        where TDbContext : DbContext
        where TEntity : Entity<TKey>
    {
        protected EfCoreRepository(TDbContext dbContext) : base(dbContext)
        {
        }
    }
}
