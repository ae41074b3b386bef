// Stands in for the application server's project service; the module creates it but calls nothing.
using PrileVex.AM.ServiceProxy.Interface;

namespace PrileVex.AM.ServiceProxy
{
    public partial class ProjectService : IProjectService
    {
    }
}
