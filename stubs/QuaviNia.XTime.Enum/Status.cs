// Stand-in for the product's shared enum (not available here).
namespace QuaviNia.XTime.Enum
{
    /// <summary>
    /// 状态，0正常，1禁用
    /// </summary>
    public enum Status
    {
        Normal = 0,
        Disabled = 1
    }
}
