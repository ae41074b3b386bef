// Stands in for the application server library's cache of rule catalogs, rules and methods, reloaded after rule writes or a data-centre switch.
using System.Linq;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.RIA.Base.BO.Generic;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.ServiceProxy.Buffer
{
    public class DataBuffer
    {
        private DataStore loadedFrom;
        private bool stale = true;
        private BusinessDataSetObject<RuleCatalog> ruleCatalogList;
        private BusinessDataSetObject<Rule> ruleList;
        private BusinessDataSetObject<RuleVerify> ruleVerifyList;

        private DataBuffer()
        {
        }

        public static DataBuffer Instance { get; } = new DataBuffer();

        public IBusinessDataSetObject<RuleCatalog> RuleCatalogList
        {
            get
            {
                Load();
                return ruleCatalogList;
            }
        }

        public IBusinessDataSetObject<Rule> RuleList
        {
            get
            {
                Load();
                return ruleList;
            }
        }

        public IBusinessDataSetObject<RuleVerify> RuleVerifyList
        {
            get
            {
                Load();
                return ruleVerifyList;
            }
        }

        /// <summary>
        /// 规则体系有改动，下次取时重新加载
        /// </summary>
        internal void Invalidate()
        {
            stale = true;
        }

        private void Load()
        {
            DataStore store = DataStore.Current;
            if (!stale && store == loadedFrom)
            {
                return;
            }
            ruleCatalogList = new BusinessDataSetObject<RuleCatalog>();
            foreach (RuleCatalogRow catalog in store.RuleCatalogs)
            {
                ruleCatalogList.list.Add(store.ReadRuleCatalog(catalog));
            }
            ruleList = new BusinessDataSetObject<Rule>();
            ruleVerifyList = new BusinessDataSetObject<RuleVerify>();
            foreach (Rule rule in store.Rules.Where(DataStore.IsVisibleRule))
            {
                Rule copy = DataStore.Copy(rule);
                copy.CatalogName = store.FindRuleCatalog(rule.ruleCatalogId)?.catalogName;
                copy.ruleVerifyList = store.ReadVerifies(rule.ruleId, false);
                ruleList.list.Add(copy);
                foreach (RuleVerify verify in store.VerifiesOfRule(rule.ruleId))
                {
                    ruleVerifyList.list.Add(store.ReadVerify(verify, false));
                }
            }
            loadedFrom = store;
            stale = false;
        }
    }
}
