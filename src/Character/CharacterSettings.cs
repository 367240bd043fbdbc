/*
 * Holds one user's voice and persona settings for a character: the chosen timbre, speech speed,
 * tone, volume, two nicknames, two prompts, status and sort. Each field is set through a chainable
 * setter that returns the entity, and the constructor runs those setters so a new instance passes
 * the same checks as later edits. A missing user id, empty nicknames and undefined status values
 * throw, while out-of-range speed, tone and volume are quietly replaced with 5. CharacterId,
 * TimbreId, ChannelId and SiteId are plain properties that the settings manager fills after it
 * looks up the referenced records.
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
    /// 数字人设置
    /// </summary>
    public class CharacterSettings : Entity<Guid>, ISoftDelete, IMultiTenant
    {
        public Guid? TenantId { get; set; }

        public Guid SiteId { get; set; }

        public Guid ChannelId { get; set; }

        /// <summary>
        /// 数字人Id
        /// </summary>
        public Guid CharacterId { get; set; }


        public Guid TimbreId { get; set; }

        /// <summary>
        /// 语速
        /// </summary>
        public int SpeedOfSpeech { get; set; }



        /// <summary>
        /// 语调
        /// </summary>
        public int Tone { get; set; }



        /// <summary>
        /// 音量
        /// </summary>
        public int Volume { get; set; }


        /// <summary>
        /// 所属用户Id
        /// </summary>
        public Guid UserId { get; set; }


        /// <summary>
        /// 用户昵称
        /// </summary>
        [MaxLength(200, ErrorMessage = "{0}长度不能超过{1}。")]
        public string UserNickName { get; set; } = default!;

        /// <summary>
        /// AI昵称
        /// </summary>
        [MaxLength(200, ErrorMessage = "{0}长度不能超过{1}。")]
        public string SystemNickName { get; set; } = default!;

        /// <summary>
        /// 用户人设
        /// </summary>
        public string? UserPrompt { get; set; }


        /// <summary>
        /// 系统人设
        /// </summary>
        public string? SystemPromt { get; set; }


        /// <summary>
        /// 状态
        /// </summary>
        public QuaviNia.XTime.Enum.Status Status { get; set; } = default!;


        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }


        /// <summary>
        /// Soft-delete flag for ISoftDelete. ABP's soft-delete handling sets it instead of removing
        /// the row.
        /// </summary>
        public bool IsDeleted { get; set; }

        protected CharacterSettings()
        {
        }

        /// <summary>
        /// Internal, so code outside this assembly cannot call it. CharacterId and TimbreId are
        /// stored here without checks, and ChannelId and SiteId keep their defaults; the manager
        /// sets all four after its lookups.
        /// </summary>
        internal CharacterSettings(
            Guid id,
            Guid? tenantId,
            Guid characterId,
            Guid timbreId,
            int speedOfSpeech,
            int tone,
            int volume,
            Guid userId,
            string? userNickName,
            string? systemNickName,
            string? userPrompt,
            string? systemPromt,
            QuaviNia.XTime.Enum.Status status,
            int sort)

        {
            Id = id;
            TenantId = tenantId;
            CharacterId = characterId;
            TimbreId = timbreId;
            // Validation runs in this order. With both an empty user id and an empty nickname, the
            // exception names userId.
            SetUserId(userId);
            SetUserNickName(userNickName);
            SetSystemNickName(systemNickName);
            SetUserPrompt(userPrompt);
            SetSystemPromt(systemPromt);
            SetStatus(status);
            SetSort(sort);
            SetSpeedOfSpeech(speedOfSpeech);
            SetTone(tone);
            SetVolume(volume);
        }
        public CharacterSettings SetUserId(Guid userId)
        {
            // Guid.Empty is rejected. Any other value is accepted without checking that the user
            // exists.
            if (userId == Guid.Empty)
            {
                throw new ParameterValueErrorException(nameof(userId));
            }
            UserId = userId;
            return this;
        }

        public CharacterSettings SetUserNickName(string? userNickName)
        {
            // Null and empty strings throw. Whitespace-only names pass, and the 200-character
            // MaxLength is not checked in this setter.
            if (string.IsNullOrEmpty(userNickName))
            {
                throw new ParameterValueErrorException(nameof(userNickName));
            }
            UserNickName = userNickName;
            return this;

        }
        public CharacterSettings SetSystemNickName(string? systemNickName)
        {
            if (string.IsNullOrEmpty(systemNickName))
            {
                throw new ParameterValueErrorException(nameof(systemNickName));
            }
            SystemNickName = systemNickName;

            return this;
        }
        /// <summary>
        /// Prompts accept any value, null included, and the property carries no MaxLength
        /// attribute.
        /// </summary>
        public CharacterSettings SetUserPrompt(string? userPrompt)
        {
            UserPrompt = userPrompt;

            return this;
        }
        public CharacterSettings SetSystemPromt(string? systemPromt)
        {
            SystemPromt = systemPromt;

            return this;
        }
        public CharacterSettings SetStatus(QuaviNia.XTime.Enum.Status status)
        {
            // IsDefined rejects an integer cast to Status that matches no member, so such a value
            // throws instead of being stored.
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
        public CharacterSettings SetSort(int sort)
        {
            Sort = sort;
            return this;
        }

        /// <summary>
        /// 语速
        /// </summary>
        /// <param name="speedOfSpeech">0-15之间</param>
        /// <returns></returns>
        public CharacterSettings SetSpeedOfSpeech(int speedOfSpeech)
        {
            // Out-of-range input is reset to 5 rather than rejected: 20 or -1 become 5, while 0
            // and 15 are kept.
            if (speedOfSpeech < 0 || speedOfSpeech > 15)
            {
                speedOfSpeech = 5;
            }
            SpeedOfSpeech = speedOfSpeech;
            return this;
        }


        /// <summary>
        /// 语调
        /// </summary>
        /// <param name="tone">0-15之间</param>
        /// <returns></returns>
        public CharacterSettings SetTone(int tone)
        {
            // Same rule as for speed: any value outside 0 to 15 becomes 5, so 16 gives 5.
            if (tone < 0 || tone > 15)
            {
                tone = 5;
            }
            Tone = tone;
            return this;
        }


        /// <summary>
        /// 音量
        /// </summary>
        /// <param name="volume">0-9之间</param> 
        /// <returns></returns>
        public CharacterSettings SetVolume(int volume)
        {
            // Volume has a narrower range: 10 is out of range and becomes 5, while 9 is kept.
            if (volume < 0 || volume > 9)
            {
                volume = 5;
            }
            Volume = volume;
            return this;
        }


    }
}
