namespace QuaviNia.XTime.AICharacter.Enum.Characters
{
    /// <summary>
    /// 上下文轮次策略
    /// </summary>
    public enum CharacterType
    {
        /// <summary>
        /// 单轮：不带上下文
        /// </summary>
        SingleRound = 0,

        /// <summary>
        /// 多轮：带上下文
        /// </summary>
        MultiRound = 1
    }
}
