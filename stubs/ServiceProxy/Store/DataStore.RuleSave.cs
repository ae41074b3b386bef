// Stands in for the application server's writes to the rule tables: each node of a submitted graph is applied by its bod.state, and copies are stored.
using System;
using System.Collections.Generic;
using System.Linq;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;
using Rule = PrileVex.AM.Models.Rule.Rule;

namespace PrileVex.AM.ServiceProxy.Store
{
    internal partial class DataStore
    {
        // 一个节点的状态：删除；写入（新增或修改，或上级已写入时随上级写入）；其余不动，只看下级
        private static bool IsDeleted(AbstractBusinessObject item)
        {
            return item.bod.state == BOState.Delete;
        }

        private static bool IsChanged(AbstractBusinessObject item)
        {
            return item.bod.state == BOState.New || item.bod.state == BOState.Update;
        }

        /// <summary>
        /// 按键替换表中的行，没有则追加
        /// </summary>
        internal static void Upsert<T>(List<T> table, T row, Func<T, string> key)
        {
            string id = key(row);
            int index = table.FindIndex(r => key(r) == id);
            if (index >= 0)
            {
                table[index] = row;
            }
            else
            {
                table.Add(row);
            }
        }

        /// <summary>
        /// 保存规则及其下级。force 为真时规则本身一定写入（保存调用的顶层对象）
        /// </summary>
        internal void ApplyRule(Rule rule, bool force)
        {
            if (IsDeleted(rule))
            {
                DeleteRuleGraph(rule.ruleId);
                return;
            }
            bool write = force || IsChanged(rule) || FindRule(rule.ruleId) == null;
            if (write)
            {
                Rule row = Copy(rule);
                row.ruleVerifyList = new BusinessDataSetObject<RuleVerify>();
                row.auditGistInfo = null;
                if (rule.auditGistInfo != null && !string.IsNullOrEmpty(rule.auditGistInfo.gistId))
                {
                    AuditGistInfo gist = Copy(rule.auditGistInfo);
                    if (gist.auditGistLobId == 0 && !string.IsNullOrEmpty(gist.auditGist))
                    {
                        gist.auditGistLobId = AuditGistInfos.Count == 0 ? 1 : AuditGistInfos.Max(g => g.auditGistLobId) + 1;
                    }
                    Upsert(AuditGistInfos, gist, g => g.gistId);
                    row.gistId = gist.gistId;
                    row.auditGistLobId = gist.auditGistLobId;
                }
                Upsert(Rules, row, r => r.ruleId);
            }
            if (rule.ruleVerifyList == null)
            {
                return;
            }
            foreach (RuleVerify verify in rule.ruleVerifyList.list)
            {
                ApplyVerify(verify, rule.ruleId, write);
            }
            if (write)
            {
                HashSet<string> kept = new HashSet<string>(rule.ruleVerifyList.list.Select(v => v.verifyId));
                foreach (RuleVerify gone in VerifiesOfRule(rule.ruleId).Where(v => !kept.Contains(v.verifyId)).ToList())
                {
                    DeleteVerifyGraph(gone.verifyId);
                }
            }
        }

        /// <summary>
        /// 保存稽核方法及其询证资料、分段和表达式；deleteExpList 中的表达式删除
        /// </summary>
        internal void ApplyVerify(RuleVerify verify, string ruleId, bool force)
        {
            if (IsDeleted(verify))
            {
                DeleteVerifyGraph(verify.verifyId);
                return;
            }
            string verifyId = verify.verifyId;
            bool write = force || IsChanged(verify) || FindVerify(verifyId) == null;
            if (write)
            {
                RuleVerify row = Copy(verify);
                row.ruleId = ruleId;
                row.AskDataList = new BusinessDataSetObject<AskData>();
                row.verifyValueSignList = new BusinessDataSetObject<VerifyValueSign>();
                row.expressionList = new BusinessDataSetObject<Expression>();
                row.deleteExpList = new BusinessDataSetObject<Expression>();
                Upsert(RuleVerifies, row, v => v.verifyId);
            }

            HashSet<string> submitted = new HashSet<string>();
            if (verify.expressionList != null)
            {
                submitted.UnionWith(verify.expressionList.list.Where(e => !IsDeleted(e)).Select(e => e.expId));
            }
            if (verify.deleteExpList != null)
            {
                foreach (Expression exp in verify.deleteExpList.list)
                {
                    if (!submitted.Contains(exp.expId))
                    {
                        DeleteExpressionGraph(exp.expId);
                    }
                }
            }
            if (verify.AskDataList != null)
            {
                ApplyRows(AskDatas, verify.AskDataList.list, a => a.askDataId, a => a.verifyId, verifyId, write,
                    a => a.verifyId = verifyId);
            }
            if (verify.verifyValueSignList != null)
            {
                ApplyRows(VerifyValueSigns, verify.verifyValueSignList.list, s => s.verifyValueId, s => s.verifyId, verifyId, write,
                    s => s.verifyId = verifyId);
            }
            if (verify.expressionList != null)
            {
                foreach (Expression exp in verify.expressionList.list)
                {
                    ApplyExpression(exp, verifyId, write);
                }
                if (write)
                {
                    foreach (Expression gone in ExpressionsOfVerify(verifyId).Where(e => !submitted.Contains(e.expId)).ToList())
                    {
                        DeleteExpressionGraph(gone.expId);
                    }
                }
            }
        }

        /// <summary>
        /// 保存表达式及其表达式项、分析项、适用公司、检索条件和清单核对的查询条件
        /// </summary>
        internal void ApplyExpression(Expression exp, string verifyId, bool force)
        {
            if (IsDeleted(exp))
            {
                DeleteExpressionGraph(exp.expId);
                return;
            }
            string expId = exp.expId;
            bool write = force || IsChanged(exp) || FindExpression(expId) == null;
            if (write)
            {
                Expression row = Copy(exp);
                row.verifyId = verifyId;
                if (exp.applyRange != null && string.IsNullOrEmpty(row.rangeId))
                {
                    row.rangeId = exp.applyRange.rangeId;
                }
                if (exp.auditGistObj != null && !string.IsNullOrEmpty(exp.auditGistObj.GistId))
                {
                    row.gistId = exp.auditGistObj.GistId;
                }
                // 清单核对的查询条件随表达式保存
                if (exp.queryOfExp != null && !IsDeleted(exp.queryOfExp))
                {
                    QueryExp queryExp = Copy(exp.queryOfExp);
                    if (string.IsNullOrEmpty(queryExp.queryExpId))
                    {
                        queryExp.queryExpId = string.IsNullOrEmpty(row.queryExpId) ? Guid.NewGuid().ToString("N") : row.queryExpId;
                    }
                    row.queryExpId = queryExp.queryExpId;
                    Upsert(QueryExps, queryExp, q => q.queryExpId);
                }
                row.expressionItemList = new BusinessDataSetObject<ExpressionItem>();
                row.expAnalyseItemList = new BusinessDataSetObject<ExpAnalyseItem>();
                row.companyList = new BusinessDataSetObject<Company>();
                row.validCompanyList = new BusinessDataSetObject<Company>();
                row.applyRange = null;
                row.queryOfExp = null;
                Upsert(Expressions, row, e => e.expId);

                ExpressionCompanies.RemoveAll(c => c.expId == expId);
                if (exp.companyList != null)
                {
                    foreach (string companyId in exp.companyList.list.Select(c => c.companyId).Distinct())
                    {
                        ExpressionCompanyRow link = new ExpressionCompanyRow();
                        link.expId = expId;
                        link.companyId = companyId;
                        ExpressionCompanies.Add(link);
                    }
                }
            }
            if (exp.expressionItemList != null)
            {
                // 只有带 id 的项是存储的项，运算符只在公式里
                IEnumerable<ExpressionItem> items = exp.expressionItemList.list.Where(i => !string.IsNullOrEmpty(i.expItemId));
                ApplyRows(ExpressionItems, items, i => i.expItemId, i => i.expId, expId, write,
                    i => { i.expId = expId; i.reference = null; });
            }
            if (exp.expAnalyseItemList != null)
            {
                ApplyRows(ExpAnalyseItems, exp.expAnalyseItemList.list, a => a.analyseItemId, a => a.expId, expId, write,
                    a => a.expId = expId);
            }
        }

        /// <summary>
        /// 没有下级的子对象：删除的删除，改过的（或随上级写入的）存副本，表里没有的补上；
        /// 上级写入时，上级名下没提交的行删除
        /// </summary>
        private static void ApplyRows<T>(List<T> table, IEnumerable<T> submitted, Func<T, string> key, Func<T, string> parentKey,
            string parentId, bool parentWritten, Action<T> prepare)
            where T : AbstractBusinessObject
        {
            HashSet<string> kept = new HashSet<string>();
            foreach (T item in submitted.ToList())
            {
                string id = key(item);
                if (IsDeleted(item))
                {
                    table.RemoveAll(r => key(r) == id);
                    continue;
                }
                kept.Add(id);
                if (parentWritten || IsChanged(item) || !table.Any(r => key(r) == id))
                {
                    T row = Copy(item);
                    prepare(row);
                    Upsert(table, row, key);
                }
            }
            if (parentWritten)
            {
                table.RemoveAll(r => parentKey(r) == parentId && !kept.Contains(key(r)));
            }
        }

        #region 删除

        internal void DeleteRuleGraph(string ruleId)
        {
            Rule rule = FindRule(ruleId);
            foreach (RuleVerify verify in VerifiesOfRule(ruleId).ToList())
            {
                DeleteVerifyGraph(verify.verifyId);
            }
            if (rule != null && !string.IsNullOrEmpty(rule.gistId))
            {
                AuditGistInfos.RemoveAll(g => g.gistId == rule.gistId);
            }
            Rules.RemoveAll(r => r.ruleId == ruleId);
        }

        internal void DeleteVerifyGraph(string verifyId)
        {
            foreach (Expression exp in ExpressionsOfVerify(verifyId).ToList())
            {
                DeleteExpressionGraph(exp.expId);
            }
            AskDatas.RemoveAll(a => a.verifyId == verifyId);
            VerifyValueSigns.RemoveAll(s => s.verifyId == verifyId);
            RuleVerifies.RemoveAll(v => v.verifyId == verifyId);
        }

        internal void DeleteExpressionGraph(string expId)
        {
            ExpressionItems.RemoveAll(i => i.expId == expId);
            ExpAnalyseItems.RemoveAll(a => a.expId == expId);
            ExpressionCompanies.RemoveAll(c => c.expId == expId);
            Expressions.RemoveAll(e => e.expId == expId);
        }

        #endregion
    }
}
