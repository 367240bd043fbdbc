/*
 * Links one character to one category within a tenant. The row is keyed by the pair of ids rather
 * than by a single Id.
 */
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;
using QuaviNia.XTime.Site.Site;


namespace QuaviNia.XTime.AICharacter.Character
{
    /// <summary>
    /// 数字人分类
    /// </summary>
    public class CharacterCategories : Entity, IMultiTenant
    {
        public Guid? TenantId { get; set; }

        public Guid CharacterId { get; set; }


        public Guid CategoryId { get; set; }


        public bool IsDeleted { get; set; }

        /// <summary>
        /// Composite key: two links with the same CharacterId and CategoryId count as the same
        /// entity.
        /// </summary>
        public override object[] GetKeys()
        {
            return new object[]
            {
                CharacterId,
                CategoryId
            };
        }

        protected CharacterCategories()
        {
        }

        public CharacterCategories(Guid characterId, Guid categoryId)
        {
            CharacterId = characterId;
            CategoryId = categoryId;
        }
    }
}
