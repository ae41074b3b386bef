// Stands in for the application server's reads of reference catalogs, references and apply ranges, answered from the in-memory store.
using System.Linq;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.ServiceProxy
{
    public partial class RuleService
    {
        /// <summary>
        /// 参照分类，按级次码排序
        /// </summary>
        public IBusinessDataSetObject<ReferenceCatalog> GetReferenceCatalogList()
        {
            return DataStore.CopyList(Store.ReferenceCatalogs.OrderBy(c => c.levelCode));
        }

        /// <summary>
        /// 全部参照，不带参照值
        /// </summary>
        public IBusinessDataSetObject<Reference> GetReferenceList()
        {
            DataStore store = Store;
            BusinessDataSetObject<Reference> list = new BusinessDataSetObject<Reference>();
            foreach (ReferenceRow row in store.References)
            {
                list.list.Add(store.ReadReference(row));
            }
            return list;
        }

        public IBusinessDataSetObject<ApplyRange> GetApplyRangeList()
        {
            return DataStore.CopyList(Store.ApplyRanges);
        }
    }
}
