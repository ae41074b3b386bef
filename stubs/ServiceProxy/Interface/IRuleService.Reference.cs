// Stands in for the application server's rule service contract: the reads of reference catalogs, references and apply ranges.
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy.Interface
{
    public partial interface IRuleService
    {
        IBusinessDataSetObject<ReferenceCatalog> GetReferenceCatalogList();

        IBusinessDataSetObject<Reference> GetReferenceList();

        IBusinessDataSetObject<ApplyRange> GetApplyRangeList();
    }
}
