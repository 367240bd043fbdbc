/*
 * Maps the four AICharacter entities to tables named table prefix plus class name in the
 * configured schema. The host picks the provider, and the example host runs this context beside
 * SiteDbContext on one SQLite file.
 */
using Microsoft.EntityFrameworkCore;
using QuaviNia.XTime.AICharacter.Character;

namespace QuaviNia.XTime.AICharacter.EntityFrameworkCore
{
    /// <summary>
    /// 数字人 数据库上下文。数据库提供程序由宿主选择；表名为 表名前缀 + 实体类名，架构取 AICharacterDbProperties。
    /// </summary>
    public class AICharacterDbContext : DbContext
    {
        public DbSet<Characters> Characters => Set<Characters>();

        public DbSet<CharacterCategories> CharacterCategories => Set<CharacterCategories>();

        public DbSet<CharacterSettings> CharacterSettings => Set<CharacterSettings>();

        public DbSet<Timbres> Timbres => Set<Timbres>();

        public AICharacterDbContext(DbContextOptions<AICharacterDbContext> options) : base(options)
        {
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Keeps whatever configuration the EF Core base applies before the table mappings
            // below.
            base.OnModelCreating(builder);

            // With a prefix P the tables become PCharacters, PCharacterCategories,
            // PCharacterSettings and PTimbres; nameof keeps each name tied to the entity class.
            builder.Entity<Characters>().ToTable(AICharacterDbProperties.DbTablePrefix + nameof(Characters), AICharacterDbProperties.DbSchema);
            // 主键与 GetKeys() 一致：数字人Id + 分类Id
            builder.Entity<CharacterCategories>().ToTable(AICharacterDbProperties.DbTablePrefix + nameof(CharacterCategories), AICharacterDbProperties.DbSchema)
                .HasKey(x => new { x.CharacterId, x.CategoryId });
            builder.Entity<CharacterSettings>().ToTable(AICharacterDbProperties.DbTablePrefix + nameof(CharacterSettings), AICharacterDbProperties.DbSchema);
            builder.Entity<Timbres>().ToTable(AICharacterDbProperties.DbTablePrefix + nameof(Timbres), AICharacterDbProperties.DbSchema);
        }
    }
}
