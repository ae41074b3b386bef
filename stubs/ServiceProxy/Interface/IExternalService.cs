// Stands in for the application server's data-centre service contract.
using PrileVex.AM.Models.External;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IExternalService
    {
        IBusinessDataSetObject<DataCenter> GetDataCenterList();
    }
}
