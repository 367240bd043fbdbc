// Stand-in for Volo.Abp.MultiTenancy and Volo.Abp.Guids (not served here): what DomainService hands to
// the managers.
namespace Volo.Abp.MultiTenancy
{
    public interface IMultiTenant
    {
        Guid? TenantId { get; }
    }

    public interface ICurrentTenant
    {
        Guid? Id { get; }
    }

    /// <summary>
    /// No tenant is resolved here, so the current tenant is always the host side.
    /// </summary>
    public class HostTenant : ICurrentTenant
    {
        public Guid? Id => null;
    }
}

namespace Volo.Abp.Guids
{
    public interface IGuidGenerator
    {
        Guid Create();
    }

    public class SimpleGuidGenerator : IGuidGenerator
    {
        public Guid Create()
        {
            return Guid.NewGuid();
        }
    }
}
