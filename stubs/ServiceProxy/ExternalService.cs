// Stands in for the application server's data-centre service, over the in-memory store.
using PrileVex.AM.Models.External;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class ExternalService : IExternalService
    {
        public IBusinessDataSetObject<DataCenter> GetDataCenterList()
        {
            return DataStore.CopyList(DataStore.Current.DataCenters);
        }
    }
}
