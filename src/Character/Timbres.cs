/*
 * Describes a voice timbre that a character setting can point to: a third-party app config id and
 * voice code, title, synopsis, demo sample, status, default flag and sort order, under a tenant,
 * site and channel. The public constructor stores the channel and third-party ids as given and
 * runs the title, synopsis, demo, status and sort setters. It does not set SiteId or TenantId.
 * Soft deletion goes through IsDeleted.
 */
using System.ComponentModel.DataAnnotations;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.AICharacter.Character
{
    /// <summary>
    /// 音色
    /// </summary>
    public class Timbres : Entity<Guid>, IMultiTenant, ISoftDelete
    {
        public Guid? TenantId { get; set; }

        public Guid SiteId { get; set; }

        public Guid ChannelId { get; set; }

        /// <summary>
        /// 第三方应用Id
        /// </summary>
        public Guid ThirdPartyAppConfigId { get; set; }


        /// <summary>
        /// 第三方音色识别码
        /// </summary>
        public string? ThirdPartyTimbresCode { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [MaxLength(200, ErrorMessage = "{0}长度不能超过{1}。")]
        public string Title { get; set; } = default!;




        /// <summary>
        /// 简介
        /// </summary>
        [MaxLength(500, ErrorMessage = "{0}长度不能超过{1}。")]
        public string? Synopsis { get; set; }


        /// <summary>
        /// 演示样本
        /// </summary>
        public string? Demo { get; set; }


        /// <summary>
        /// 状态
        /// </summary>
        public QuaviNia.XTime.Enum.Status Status { get; set; } = default!;

        /// <summary>
        /// 是否默认
        /// </summary>
        public bool IsDefault { get; set; } = default!;
        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }


        public bool IsDeleted { get; set; }

        protected Timbres()
        {
        }

        /// <summary>
        /// Unlike the other entities, this constructor is public. No lookup here checks that
        /// channelId or thirdPartyAppConfigId refer to existing records.
        /// </summary>
        public Timbres(Guid id,
            Guid channelId,
            Guid thirdPartyAppConfigId,
            string? thirdPartyTimbresCode,
            string title,
            string? synopsis,
            string? demo,
            QuaviNia.XTime.Enum.Status status,
            bool isDefault,
            int sort) : base(id)
        {
            ChannelId = channelId;
            ThirdPartyAppConfigId = thirdPartyAppConfigId;
            ThirdPartyTimbresCode = thirdPartyTimbresCode;
            SetTitle(title);
            SetSynopsis(synopsis);
            SetDemo(demo);
            SetStatus(status);
            // IsDefault has no setter method and is stored as passed.
            IsDefault = isDefault;
            SetSort(sort);
        }

        public Timbres SetTitle(string title)
        {
            // A null or empty title throws. Synopsis and demo accept null.
            if (string.IsNullOrEmpty(title))
            {
                throw new ParameterValueErrorException(nameof(title));
            }
            Title = title;
            return this;
        }

        public Timbres SetSynopsis(string? synopsis)
        {
            Synopsis = synopsis;
            return this;
        }

        public Timbres SetDemo(string? demo)
        {
            Demo = demo;

            return this;
        }

        public Timbres SetStatus(QuaviNia.XTime.Enum.Status status)
        {
            // Undefined Status values throw, as in the other entities.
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
        public Timbres SetSort(int sort)
        {
            Sort = sort;
            return this;
        }

    }
}
