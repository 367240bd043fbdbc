/*
 * Holds the connection string name, plus a table prefix and a schema that can be reassigned and
 * that default to "AICharacter" and null.
 */
namespace QuaviNia.XTime.AICharacter
{
    public static class AICharacterDbProperties
    {
        public const string ConnectionStringName = "AICharacter";

        /// <summary>
        /// 表名前缀
        /// </summary>
        public static string DbTablePrefix { get; set; } = "AICharacter";

        /// <summary>
        /// 架构
        /// </summary>
        public static string DbSchema { get; set; } = null;
    }
}
