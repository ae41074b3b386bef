// Stands in for the application server's project service contract; the module calls none of it.
namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IProjectService
    {
    }
}
