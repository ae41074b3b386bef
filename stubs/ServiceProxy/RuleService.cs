// Stands in for the application server's rule service (稽核规则服务), answered from the in-memory store of the connected or named data centre.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Project;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.ServiceProxy.Buffer;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy.Store;
using PrileVex.Portal.Services.AppServices;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.ServiceProxy
{
    public partial class RuleService : IRuleService
    {
        private static readonly Regex RefSuffix = new Regex(@"\(引用(\d+)\)$");

        private static DataStore Store
        {
            get { return DataStore.Current; }
        }

        #region 树和分类

        public IBusinessDataSetObject<TreeNodeInfo> GetRuleVerifyFullTree()
        {
            return FullTree(Store);
        }

        public IBusinessDataSetObject<TreeNodeInfo> GetRuleVerifyFullTree(string serverUrl)
        {
            return FullTree(DataStore.Get(serverUrl));
        }

        public IBusinessDataSetObject<TreeNodeInfo> GetBatchDownTree()
        {
            return Store.ReadCatalogTree(DataStore.RuleTreeKind.BatchDown);
        }

        public IBusinessDataSetObject<TreeNodeInfo> GetShareTree()
        {
            return Store.ReadCatalogTree(DataStore.RuleTreeKind.Share);
        }

        public string GetCatalogNameById(string catalogId)
        {
            RuleCatalogRow catalog = Store.FindRuleCatalog(catalogId);
            return catalog == null ? string.Empty : catalog.catalogName;
        }

        public ReferenceCatalog GetReferenceCatalogByName(string name)
        {
            ReferenceCatalog catalog = Store.ReferenceCatalogs.FirstOrDefault(c => c.catalogName == name);
            // 没有时给一个空 id 的分类，由调用方新建
            return catalog == null ? new ReferenceCatalog() : DataStore.Copy(catalog);
        }

        public void SaveReferenceCatalog(ReferenceCatalog catalog)
        {
            SaveRow(Store.ReferenceCatalogs, catalog, c => c.catalogId);
        }

        public void SaveSchemeCatalog(SchemeCatalog catalog)
        {
            SaveRow(Store.SchemeCatalogs, catalog, c => c.catalogId);
        }

        /// <summary>
        /// 每个规则分类都能沿上级走到顶级分类（没有断开的上级，没有环）
        /// </summary>
        public bool CastCatalogLevel()
        {
            DataStore store = Store;
            foreach (RuleCatalogRow catalog in store.RuleCatalogs)
            {
                HashSet<string> passed = new HashSet<string>();
                RuleCatalogRow current = catalog;
                while (!string.IsNullOrEmpty(current.parentId))
                {
                    if (!passed.Add(current.catalogId))
                    {
                        return false;
                    }
                    current = store.FindRuleCatalog(current.parentId);
                    if (current == null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 替身没有 BillQuery 表
        /// </summary>
        public bool CastBillQuery()
        {
            return false;
        }

        #endregion

        #region 稽核规则

        public IBusinessDataSetObject<Rule> GetRuleList(string catalogId)
        {
            DataStore store = Store;
            BusinessDataSetObject<Rule> list = new BusinessDataSetObject<Rule>();
            foreach (Rule rule in store.RulesOfCatalog(catalogId).Where(DataStore.IsVisibleRule))
            {
                list.list.Add(store.ReadRule(rule));
            }
            return list;
        }

        public IBusinessDataSetObject<Rule> GetRuleList(RuleCatalog catalog)
        {
            return GetRuleList(catalog.catalogId);
        }

        public Rule GetRule(string ruleId)
        {
            return ReadRule(Store, ruleId);
        }

        public Rule GetRuleDetail(string serverUrl, string ruleId)
        {
            return ReadRule(DataStore.Get(serverUrl), ruleId);
        }

        /// <summary>
        /// 下一个规则编号：数字编号中最大的加一
        /// </summary>
        public string GetMaxRuleNO()
        {
            long max = 0;
            foreach (Rule rule in Store.Rules)
            {
                long number;
                if (long.TryParse((rule.ruleNo ?? string.Empty).Trim(), out number) && number > max)
                {
                    max = number;
                }
            }
            return (max + 1).ToString();
        }

        /// <summary>
        /// 0 通过，1 编号已存在，2 名称已存在，3 都已存在；规则自己（同 ruleId）不算
        /// </summary>
        public int ValidatetimeRuleNOAndName(Rule rule, int mode)
        {
            int code = 0;
            foreach (Rule other in Store.Rules)
            {
                if (other.ruleId == rule.ruleId)
                {
                    continue;
                }
                if (SameText(other.ruleNo, rule.ruleNo))
                {
                    code |= 1;
                }
                if (SameText(other.ruleName, rule.ruleName))
                {
                    code |= 2;
                }
            }
            return code;
        }

        public bool CanModifyRule(Rule rule)
        {
            Rule stored = Store.FindRule(rule.ruleId) ?? rule;
            if (stored.isStop || stored.isNeedDown || stored.isAlreadyDown)
            {
                return false;
            }
            return SystemContextProxy.Instance.IsFirstDataCenter
                || stored.xtdwId == AppServices.Instance.SystemContext.GetUnitCode();
        }

        public void SaveRule(Rule rule)
        {
            Store.ApplyRule(rule, true);
            Saved();
        }

        /// <summary>
        /// 删除规则及其方法、表达式；不能删除时返回原因
        /// </summary>
        public string DeleteRule(Rule rule)
        {
            DataStore store = Store;
            Rule stored = store.FindRule(rule.ruleId);
            if (stored == null)
            {
                return "稽核规则不存在，可能已被删除。";
            }
            if (stored.isNeedDown || stored.isAlreadyDown)
            {
                return "稽核规则“" + stored.ruleName + "”已下发或待下发。";
            }
            if (!SystemContextProxy.Instance.IsFirstDataCenter
                && stored.xtdwId != AppServices.Instance.SystemContext.GetUnitCode())
            {
                return "稽核规则“" + stored.ruleName + "”不是本单位建立的。";
            }
            foreach (RuleVerify verify in store.VerifiesOfRule(stored.ruleId))
            {
                VerifyUseRow use = store.VerifyProjectUses.FirstOrDefault(u => u.verifyId == verify.verifyId);
                if (use != null)
                {
                    return "稽核方法“" + verify.verifyName + "”被项目“" + use.projectName + "”引用。";
                }
                if (verify.isNeedDown || verify.isAlreadyDown)
                {
                    return "稽核方法“" + verify.verifyName + "”已下发或待下发。";
                }
                Expression down = store.ExpressionsOfVerify(verify.verifyId).FirstOrDefault(e => e.isNeedDown || e.isAlreadyDown);
                if (down != null)
                {
                    return "稽核方法“" + verify.verifyName + "”的表达式“" + ExpLabel(down) + "”已下发或待下发。";
                }
            }
            store.DeleteRuleGraph(stored.ruleId);
            Saved();
            return string.Empty;
        }

        /// <summary>
        /// 停用规则，规则下未停用的方法一起停用
        /// </summary>
        public void DisableRule(string ruleId, DateTime stopDate)
        {
            DataStore store = Store;
            Rule rule = store.FindRule(ruleId);
            if (rule == null)
            {
                return;
            }
            rule.isStop = true;
            rule.stopDate = stopDate;
            foreach (RuleVerify verify in store.VerifiesOfRule(ruleId).Where(v => !v.isStop))
            {
                verify.isStop = true;
                verify.stopDate = stopDate;
            }
            Saved();
        }

        public void EnableRule(string ruleId)
        {
            Rule rule = Store.FindRule(ruleId);
            if (rule != null)
            {
                rule.isStop = false;
                Saved();
            }
        }

        public void StopRule(Rule rule)
        {
            Rule stored = Store.FindRule(rule.ruleId);
            if (stored != null)
            {
                stored.isStop = true;
                stored.stopDate = rule.stopDate == default(DateTime) ? DateTime.Today : rule.stopDate;
                Saved();
            }
        }

        public void StartRule(Rule rule)
        {
            EnableRule(rule.ruleId);
        }

        /// <summary>
        /// 下发规则：规则、它的方法和方法下已验证（且不引用未验证参照）的表达式标为待下发
        /// </summary>
        public void DownRule(Rule rule)
        {
            DataStore store = Store;
            Rule stored = store.FindRule(rule.ruleId);
            if (stored == null)
            {
                return;
            }
            stored.isNeedDown = true;
            foreach (RuleVerify verify in store.VerifiesOfRule(stored.ruleId))
            {
                DownVerify(store, verify);
            }
            Saved();
        }

        /// <summary>
        /// 关键字（勾选的名称、要点、编号任一包含）、数据中心、有效标志和停用日期过滤
        /// </summary>
        public IBusinessDataSetObject<Rule> QueryRule(RuleQuery ruleQuery)
        {
            DataStore store = Store;
            List<KeyValuePair<string, Func<Rule, string>>> keys = new List<KeyValuePair<string, Func<Rule, string>>>();
            AddKey(keys, ruleQuery.ruleName, r => r.ruleName);
            AddKey(keys, ruleQuery.auditAim, r => r.auditAim);
            AddKey(keys, ruleQuery.ruleNO, r => r.ruleNo);

            BusinessDataSetObject<Rule> list = new BusinessDataSetObject<Rule>();
            foreach (Rule rule in store.Rules.Where(DataStore.IsVisibleRule))
            {
                if (keys.Count > 0 && !keys.Any(k => (k.Value(rule) ?? string.Empty).Contains(k.Key)))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(ruleQuery.dataCenterCode)
                    && (rule.compId == null || !rule.compId.Contains(ruleQuery.dataCenterCode)))
                {
                    continue;
                }
                if ((ruleQuery.validsign == 0 && rule.validSign) || (ruleQuery.validsign == 1 && !rule.validSign))
                {
                    continue;
                }
                if (rule.isStop && ruleQuery.beginDate != DateTime.MinValue && rule.stopDate < ruleQuery.beginDate)
                {
                    continue;
                }
                list.list.Add(store.ReadRule(rule));
            }
            return list;
        }

        #endregion

        #region 稽核方法

        public IBusinessDataSetObject<RuleVerify> GetRuleVerifyList(string ruleId)
        {
            return Store.ReadVerifies(ruleId, true);
        }

        public IBusinessDataSetObject<RuleVerify> GetRuleVerifyList(Rule rule)
        {
            return Store.ReadVerifies(rule.ruleId, true);
        }

        public IBusinessDataSetObject<RuleVerify> GetRuleVerifyList(string serverUrl, Rule rule, bool flag)
        {
            return DataStore.Get(serverUrl).ReadVerifies(rule.ruleId, true);
        }

        public RuleVerify GetRuleVerify(string verifyId)
        {
            DataStore store = Store;
            RuleVerify verify = store.FindVerify(verifyId);
            return verify == null ? null : store.ReadVerify(verify, true);
        }

        public void SaveRuleVerify(RuleVerify ruleVerify)
        {
            Store.ApplyVerify(ruleVerify, ruleVerify.ruleId, true);
            Saved();
        }

        public void DeleteRuleVerify(RuleVerify ruleVerify)
        {
            Store.DeleteVerifyGraph(ruleVerify.verifyId);
            Saved();
        }

        /// <summary>
        /// 被项目或项目类型引用的方法不能删除
        /// </summary>
        public bool CanDeleteRuleVerify(string verifyId)
        {
            return !Store.VerifyProjectUses.Any(u => u.verifyId == verifyId);
        }

        public void DisableRuleVerify(string verifyId, DateTime stopDate)
        {
            RuleVerify verify = Store.FindVerify(verifyId);
            if (verify != null)
            {
                verify.isStop = true;
                verify.stopDate = stopDate;
                Saved();
            }
        }

        public void EnableRuleVerify(string verifyId)
        {
            RuleVerify verify = Store.FindVerify(verifyId);
            if (verify != null)
            {
                verify.isStop = false;
                Saved();
            }
        }

        public void DownRuleVerify(RuleVerify ruleVerify)
        {
            DataStore store = Store;
            RuleVerify stored = store.FindVerify(ruleVerify.verifyId);
            if (stored != null)
            {
                DownVerify(store, stored);
                Saved();
            }
        }

        public void DownVerifyList(BusinessDataSetObject<RuleVerify> verifyList)
        {
            foreach (RuleVerify verify in verifyList.list)
            {
                DownRuleVerify(verify);
            }
        }

        public IBusinessDataSetObject<AskData> GetAskDataListByVerifyID(string verifyId)
        {
            return Store.ReadAskData(verifyId);
        }

        public IBusinessDataSetObject<AskData> GetAskDataListByVerifyID(string serverUrl, string verifyId)
        {
            return DataStore.Get(serverUrl).ReadAskData(verifyId);
        }

        public IBusinessDataSetObject<VerifyValueSign> GetVerifyValueSignList(RuleVerify ruleVerify)
        {
            return Store.ReadValueSigns(ruleVerify.verifyId);
        }

        public IBusinessDataSetObject<VerifyValueSign> GetVerifyValueSignList(string serverUrl, RuleVerify ruleVerify)
        {
            return DataStore.Get(serverUrl).ReadValueSigns(ruleVerify.verifyId);
        }

        #endregion

        #region 稽核表达式

        public IBusinessDataSetObject<Expression> GetExpressionList(string verifyId, bool flag)
        {
            return Store.ReadExpressions(verifyId);
        }

        public IBusinessDataSetObject<Expression> GetExpressionList(string serverUrl, RuleVerify ruleVerify, bool flag)
        {
            return DataStore.Get(serverUrl).ReadExpressions(ruleVerify.verifyId);
        }

        public Expression GetExpression(string serverUrl, string expId)
        {
            DataStore store = DataStore.Get(serverUrl);
            Expression exp = store.FindExpression(expId);
            return exp == null ? null : store.ReadExpression(exp);
        }

        public IBusinessDataSetObject<ExpressionItem> GetExpressionItemListByExpId(string expId)
        {
            return Store.ReadExpressionItems(expId);
        }

        public void SaveExpression(Expression expression)
        {
            Store.ApplyExpression(expression, expression.verifyId, true);
            Saved();
        }

        public void SaveExpressionList(IBusinessDataSetObject<Expression> expressionList)
        {
            DataStore store = Store;
            foreach (Expression exp in expressionList.list)
            {
                store.ApplyExpression(exp, exp.verifyId, false);
            }
            Saved();
        }

        public void DeleteExpression(Expression expression)
        {
            Store.DeleteExpressionGraph(expression.expId);
            Saved();
        }

        /// <summary>
        /// 已下发（或待下发）的表达式、所属方法被引用的表达式不能删除
        /// </summary>
        public bool CanDeleteExp(Expression expression)
        {
            DataStore store = Store;
            Expression stored = store.FindExpression(expression.expId) ?? expression;
            if (stored.isNeedDown || stored.isAlreadyDown)
            {
                return false;
            }
            return CanDeleteRuleVerify(stored.verifyId);
        }

        public void StopExpression(Expression expression)
        {
            Expression stored = Store.FindExpression(expression.expId);
            if (stored == null)
            {
                return;
            }
            if (expression.stopDate != default(DateTime))
            {
                stored.stopDate = expression.stopDate;
            }
            else if (!stored.isStop)
            {
                stored.stopDate = DateTime.Today;
            }
            stored.isStop = true;
            Saved();
        }

        /// <summary>
        /// 启用表达式，所属方法和规则一起启用
        /// </summary>
        public void EnableExpression(string expId)
        {
            DataStore store = Store;
            Expression exp = store.FindExpression(expId);
            if (exp == null)
            {
                return;
            }
            exp.isStop = false;
            RuleVerify verify = store.FindVerify(exp.verifyId);
            if (verify != null)
            {
                verify.isStop = false;
                Rule rule = store.FindRule(verify.ruleId);
                if (rule != null)
                {
                    rule.isStop = false;
                }
            }
            Saved();
        }

        public void DownExpList(BusinessDataSetObject<Expression> expressionList)
        {
            DataStore store = Store;
            foreach (Expression exp in expressionList.list)
            {
                Expression stored = store.FindExpression(exp.expId);
                if (stored != null)
                {
                    stored.isNeedDown = true;
                }
            }
            Saved();
        }

        /// <summary>
        /// 传入列表中适用全部单位且启用日期不早于该日期的表达式（传入的对象本身）
        /// </summary>
        public IBusinessDataSetObject<Expression> GetExpByApplyDate(IBusinessDataSetObject<Expression> curExpList, string applyBeginDate)
        {
            DateTime day = ParseDay(applyBeginDate);
            BusinessDataSetObject<Expression> list = new BusinessDataSetObject<Expression>(curExpList);
            foreach (Expression exp in curExpList.list)
            {
                if (exp.bod.state != BOState.Delete && exp.isApplyAllComp && exp.applyBeginDate.Date >= day)
                {
                    list.list.Add(exp);
                }
            }
            return list;
        }

        /// <summary>
        /// 传入列表中同一启用日期、适用特定单位且单位有重叠的表达式（传入的对象本身）
        /// </summary>
        public IBusinessDataSetObject<Expression> GetExpByApplyCompanyList(IBusinessDataSetObject<Expression> curExpList, string applyBeginDate, IBusinessDataSetObject<Company> companyList)
        {
            DateTime day = ParseDay(applyBeginDate);
            HashSet<string> companyIds = new HashSet<string>(companyList == null ? new string[0] : companyList.list.Select(c => c.companyId));
            BusinessDataSetObject<Expression> list = new BusinessDataSetObject<Expression>(curExpList);
            foreach (Expression exp in curExpList.list)
            {
                if (exp.bod.state != BOState.Delete
                    && exp.isApplySpecialCompany
                    && exp.applyBeginDate.Date == day
                    && exp.companyList != null
                    && exp.companyList.list.Any(c => companyIds.Contains(c.companyId)))
                {
                    list.list.Add(exp);
                }
            }
            return list;
        }

        /// <summary>
        /// 传入列表中同一启用日期、适用同一特定范围的表达式（传入的对象本身）
        /// </summary>
        public IBusinessDataSetObject<Expression> GetExpByApplyRange(IBusinessDataSetObject<Expression> curExpList, string applyBeginDate, string rangeId)
        {
            DateTime day = ParseDay(applyBeginDate);
            BusinessDataSetObject<Expression> list = new BusinessDataSetObject<Expression>(curExpList);
            foreach (Expression exp in curExpList.list)
            {
                if (exp.bod.state != BOState.Delete
                    && exp.isApplySpecialRange
                    && exp.applyBeginDate.Date == day
                    && !string.IsNullOrEmpty(rangeId)
                    && exp.rangeId == rangeId)
                {
                    list.list.Add(exp);
                }
            }
            return list;
        }

        /// <summary>
        /// 已保存的表达式适用特定范围时，该范围须存在；未保存的表达式算通过
        /// </summary>
        public bool ValidateApplyRangeByExp(string expId)
        {
            DataStore store = Store;
            Expression exp = store.FindExpression(expId);
            if (exp == null || !exp.isApplySpecialRange || string.IsNullOrEmpty(exp.rangeId))
            {
                return true;
            }
            return store.FindApplyRange(exp.rangeId) != null;
        }

        /// <summary>
        /// 同一稽核方法下没有同名的其他表达式
        /// </summary>
        public bool ValidateExpName(Expression expression)
        {
            return !Store.ExpressionsOfVerify(expression.verifyId)
                .Any(e => e.expId != expression.expId && SameText(e.ExpName, expression.ExpName));
        }

        public string CheckFormula(string formula, int expType)
        {
            return FormulaCheck.Check(formula, expType);
        }

        /// <summary>
        /// 表达式项是否引用了未验证的参照
        /// </summary>
        public bool CheckReferenceOfExpItem(Expression expression)
        {
            DataStore store = Store;
            IEnumerable<ExpressionItem> items = expression.expressionItemList != null && expression.expressionItemList.list.Count > 0
                ? expression.expressionItemList.list
                : store.ExpressionItems.Where(i => i.expId == expression.expId);
            return store.UsesUnvalidatedReference(items);
        }

        /// <summary>
        /// 替身不保存稽核结果
        /// </summary>
        public bool HasAuditResultByExpId(string expId)
        {
            return false;
        }

        /// <summary>
        /// 使用该查询条件的表达式：直接引用的，和清单核对中选作列表一或列表二的
        /// </summary>
        public IBusinessDataSetObject<Expression> GetExpressionListByQueryExp(QueryExp queryExp)
        {
            DataStore store = Store;
            BusinessDataSetObject<Expression> list = new BusinessDataSetObject<Expression>();
            string id = queryExp == null ? null : queryExp.queryExpId;
            if (string.IsNullOrEmpty(id))
            {
                return list;
            }
            foreach (Expression exp in store.ExpressionsUsingQueryExp(id).ToList())
            {
                list.list.Add(store.ReadExpression(exp));
            }
            return list;
        }

        #endregion

        #region 引用：参照和适用范围

        public int IsExistReference(string referenceId)
        {
            return Store.FindReference(referenceId) == null ? 0 : 1;
        }

        /// <summary>
        /// 下一个“(引用n)”的 n
        /// </summary>
        public int GetMaxRefVal()
        {
            return NextSuffix(Store.References.Select(r => r.referenceName));
        }

        public Reference GetReferenceById(string serverUrl, string referenceId)
        {
            DataStore store = DataStore.Get(serverUrl);
            ReferenceRow reference = store.FindReference(referenceId);
            return reference == null ? null : store.ReadReference(reference);
        }

        public IBusinessDataSetObject<ReferenceValue> GetReferenceValueList(Reference reference)
        {
            return Store.ReadReferenceValues(reference.referenceId);
        }

        public IBusinessDataSetObject<ReferenceValue> GetReferenceValueList(string serverUrl, Reference reference)
        {
            return DataStore.Get(serverUrl).ReadReferenceValues(reference.referenceId);
        }

        /// <summary>
        /// 保存参照；新参照或带参照值提交时，参照值整体替换
        /// </summary>
        public void SaveReference(Reference reference)
        {
            DataStore store = Store;
            string id = reference.referenceId;
            if (reference.bod.state == BOState.Delete)
            {
                store.References.RemoveAll(r => r.referenceId == id);
                store.ReferenceValues.RemoveAll(v => v.referenceId == id);
                Saved();
                return;
            }
            ReferenceRow old = store.FindReference(id);
            ReferenceRow row = new ReferenceRow();
            row.referenceId = id;
            row.referenceName = reference.referenceName;
            row.refCatalogId = reference.refCatalogId;
            row.IsValidate = reference.IsValidate;
            row.isNeedDown = old != null && old.isNeedDown;
            DataStore.Upsert(store.References, row, r => r.referenceId);

            IEnumerable<ReferenceValue> values = reference.referenceValueList == null
                ? new ReferenceValue[0]
                : reference.referenceValueList.list.Where(v => v.bod.state != BOState.Delete);
            if (old == null || values.Any())
            {
                store.ReferenceValues.RemoveAll(v => v.referenceId == id);
                foreach (ReferenceValue value in values)
                {
                    ReferenceValueRow valueRow = new ReferenceValueRow();
                    valueRow.referenceId = id;
                    valueRow.companyIds = value.companyList == null ? new List<string>() : value.companyList.list.Select(c => c.companyId).ToList();
                    valueRow.rangeId = value.applyRange == null ? null : value.applyRange.rangeId;
                    store.ReferenceValues.Add(valueRow);
                }
            }
            Saved();
        }

        public bool IsExistApplyRange(string rangeId)
        {
            return Store.FindApplyRange(rangeId) != null;
        }

        public int GetMaxApplyRangeValue()
        {
            return NextSuffix(Store.ApplyRanges.Select(r => r.rangeDes));
        }

        public ApplyRange GetApplyRangeById(string serverUrl, string rangeId)
        {
            return DataStore.Copy(DataStore.Get(serverUrl).FindApplyRange(rangeId));
        }

        public void SaveApplyRange(ApplyRange applyRange)
        {
            SaveRow(Store.ApplyRanges, applyRange, r => r.rangeId);
        }

        #endregion

        #region 下发和共享

        /// <summary>
        /// 勾选的规则、方法、表达式和参照标为待下发
        /// </summary>
        public void BatchDown(IBusinessDataSetObject<Rule> ruleList, IBusinessDataSetObject<RuleVerify> verifyList, IBusinessDataSetObject<Expression> expressionList, IBusinessDataSetObject<Reference> referenceList)
        {
            DataStore store = Store;
            foreach (Rule rule in ruleList.list.Select(r => store.FindRule(r.ruleId)).Where(r => r != null))
            {
                rule.isNeedDown = true;
            }
            foreach (RuleVerify verify in verifyList.list.Select(v => store.FindVerify(v.verifyId)).Where(v => v != null))
            {
                verify.isNeedDown = true;
            }
            foreach (Expression exp in expressionList.list.Select(e => store.FindExpression(e.expId)).Where(e => e != null))
            {
                exp.isNeedDown = true;
            }
            foreach (ReferenceRow reference in referenceList.list.Select(r => store.FindReference(r.referenceId)).Where(r => r != null))
            {
                reference.isNeedDown = true;
            }
            Saved();
        }

        /// <summary>
        /// 按位置区分的四组 id：分类、规则、方法、表达式，标为共享
        /// </summary>
        public void ShareSelection(IBusinessDataSetObject<AuditID> catalogIds, IBusinessDataSetObject<AuditID> ruleIds, IBusinessDataSetObject<AuditID> verifyIds, IBusinessDataSetObject<AuditID> expIds)
        {
            DataStore store = Store;
            foreach (RuleCatalogRow catalog in catalogIds.list.Select(a => store.FindRuleCatalog(a.id)).Where(c => c != null))
            {
                catalog.isShare = true;
            }
            foreach (Rule rule in ruleIds.list.Select(a => store.FindRule(a.id)).Where(r => r != null))
            {
                rule.isShare = true;
            }
            foreach (RuleVerify verify in verifyIds.list.Select(a => store.FindVerify(a.id)).Where(v => v != null))
            {
                verify.isShare = true;
            }
            foreach (Expression exp in expIds.list.Select(a => store.FindExpression(a.id)).Where(e => e != null))
            {
                exp.isShare = true;
            }
            Saved();
        }

        #endregion

        #region 私有方法

        private static void Saved()
        {
            DataBuffer.Instance.Invalidate();
        }

        private static IBusinessDataSetObject<TreeNodeInfo> FullTree(DataStore store)
        {
            TreeNodeInfo root = new TreeNodeInfo();
            root.id = "-1";
            root.name = "稽核内容";
            root.childNodeList = store.ReadCatalogTree(DataStore.RuleTreeKind.Full);
            foreach (TreeNodeInfo node in root.childNodeList.list)
            {
                node.Parent = root;
            }
            BusinessDataSetObject<TreeNodeInfo> tree = new BusinessDataSetObject<TreeNodeInfo>();
            tree.list.Add(root);
            return tree;
        }

        private static Rule ReadRule(DataStore store, string ruleId)
        {
            Rule rule = store.FindRule(ruleId);
            return rule == null ? null : store.ReadRule(rule);
        }

        /// <summary>
        /// 方法及其已验证、不引用未验证参照的表达式标为待下发
        /// </summary>
        private static void DownVerify(DataStore store, RuleVerify verify)
        {
            verify.isNeedDown = true;
            foreach (Expression exp in store.ExpressionsOfVerify(verify.verifyId))
            {
                if (exp.IsValidate && !store.UsesUnvalidatedReference(store.ExpressionItems.Where(i => i.expId == exp.expId)))
                {
                    exp.isNeedDown = true;
                }
            }
        }

        private static void SaveRow<T>(List<T> table, T item, Func<T, string> key) where T : AbstractBusinessObject
        {
            if (item.bod.state == BOState.Delete)
            {
                string id = key(item);
                table.RemoveAll(r => key(r) == id);
            }
            else
            {
                DataStore.Upsert(table, DataStore.Copy(item), key);
            }
            Saved();
        }

        private static void AddKey(List<KeyValuePair<string, Func<Rule, string>>> keys, string keyword, Func<Rule, string> field)
        {
            if (keyword != null && keyword.Trim().Length > 0)
            {
                keys.Add(new KeyValuePair<string, Func<Rule, string>>(keyword.Trim(), field));
            }
        }

        private static int NextSuffix(IEnumerable<string> names)
        {
            int max = 0;
            foreach (string name in names)
            {
                Match match = RefSuffix.Match(name ?? string.Empty);
                int number;
                if (match.Success && int.TryParse(match.Groups[1].Value, out number) && number > max)
                {
                    max = number;
                }
            }
            return max + 1;
        }

        private static DateTime ParseDay(string day)
        {
            return DateTime.ParseExact(day, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static bool SameText(string a, string b)
        {
            return (a ?? string.Empty).Trim() == (b ?? string.Empty).Trim();
        }

        private static string ExpLabel(Expression exp)
        {
            return string.IsNullOrEmpty(exp.ExpName) ? exp.expContent ?? exp.formula : exp.ExpName;
        }

        #endregion
    }
}
