/*
 * Defines the character aggregate: title, thumbnail, synopsis, model name, type, status, sort and
 * a free-form config string, scoped to a tenant, site and channel. FullAuditedAggregateRoot adds
 * the creation, modification and deletion audit fields. The setters check the required text and
 * enum values and return the entity for chaining, and the internal constructor runs them.
 * ChannelId and SiteId are written by CharactersManager from the chosen channel, not by the entity
 * itself.
 */
using System.ComponentModel.DataAnnotations;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using QuaviNia.XTime.AICharacter.Enum.Characters;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.AICharacter.Character
{
    /// <summary>
    /// 数字人
    /// </summary>
    public class Characters : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        public Guid? TenantId { get; set; }


        public Guid SiteId { get; set; }


        public Guid ChannelId { get; set; }


        /// <summary>
        /// 标题
        /// </summary>
        [MaxLength(200, ErrorMessage = "{0}长度不能超过{1}。")]
        public string Title { get; set; } = default!;



        /// <summary>
        /// 图片
        /// </summary>
        [MaxLength(500, ErrorMessage = "{0}长度不能超过{1}。")]
        public string? Thumb { get; set; }



        /// <summary>
        /// 简介
        /// </summary>
        [MaxLength(500, ErrorMessage = "{0}长度不能超过{1}。")]
        public string? Synopsis { get; set; }


        /// <summary>
        /// 模型名称
        /// </summary>
        public string ModelName { get; set; } = default!;


        /// <summary>
        /// 上下文轮次策略
        /// </summary>
        public CharacterType Type { get; set; } = default!;


        /// <summary>
        /// 状态
        /// </summary>
        public QuaviNia.XTime.Enum.Status Status { get; set; } = default!;


        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// Opaque text stored as given. SetConfig does no parsing or validation.
        /// </summary>
        public string? Config { get; set; }

        protected Characters()
        {
        }

        /// <summary>
        /// The constructor takes the channel id but not SiteId, so SiteId stays empty until the
        /// manager copies it from the channel. TenantId is not set here.
        /// </summary>
        internal Characters(Guid id, Guid channelId, string title, string? thumb, string? synopsis, string modelName, CharacterType type, QuaviNia.XTime.Enum.Status status, int sort, string? config)
            : base(id)
        {
            ChannelId = channelId;
            // Title and model name throw on null or empty. Thumb, synopsis and config accept null.
            SetTitle(title);
            SetThumb(thumb);
            SetSynopsis(synopsis);
            SetModelName(modelName);
            SetCharacterType(type);
            SetStatus(status);
            SetConfig(config);
            SetSort(sort);
        }

        public Characters SetTitle(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                throw new ParameterValueErrorException(nameof(title));
            }
            Title = title;
            return this;
        }

        public Characters SetThumb(string? thumb)
        {
            Thumb = thumb;

            return this;
        }

        public Characters SetSynopsis(string? synopsis)
        {
            Synopsis = synopsis;

            return this;
        }
        public Characters SetModelName(string modelName)
        {
            if (string.IsNullOrEmpty(modelName))
            {
                throw new ParameterValueErrorException(nameof(modelName));
            }
            ModelName = modelName;
            return this;
        }
        public Characters SetCharacterType(CharacterType type)
        {
            // An integer cast to CharacterType that matches no member fails IsDefined and throws,
            // so Type only ever holds defined values.
            var isTypeMatch = System.Enum.IsDefined(typeof(CharacterType), type);
            if (!isTypeMatch)
            {
                throw new ParameterValueErrorException(nameof(type));
            }
            Type = type;
            return this;
        }

        public Characters SetStatus(QuaviNia.XTime.Enum.Status status)
        {
            // Same check as for the type: an undefined Status value throws.
            var isStatusMatch = System.Enum.IsDefined(typeof(QuaviNia.XTime.Enum.Status), status);
            if (!isStatusMatch)
            {
                throw new ParameterValueErrorException(nameof(status));
            }
            Status = status;
            return this;
        }
        /// <summary>
        /// 设置排序，在同级别下进行排序
        /// </summary>
        /// <param name="sort">数值越小越靠前</param>
        /// <returns></returns>
        public Characters SetSort(int sort)
        {
            Sort = sort;
            return this;
        }

        public Characters SetConfig(string? config)
        {
            Config = config;
            return this;
        }
    }
}
