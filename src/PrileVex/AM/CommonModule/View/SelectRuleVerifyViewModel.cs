/*
 * Holds selection state for a rule verification picker: a tree of TreeNodeInfo, data sets of
 * RuleVerify and Rule, lists of string IDs and dictionaries keyed by string. The constructor
 * creates empty containers for most members, so callers can add to them without null checks.
 * RuleList, SelectedRuleVerifyBak and RuleVerifyAMTreeNodeInfoList are not created there and stay
 * null until assigned. Every property setter here only swaps the field and raises nothing, so a
 * binding will not see a newly assigned collection unless other code tells it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Common.Dialog;
using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.RIA.Base.BO.Generic;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Models;
using PrileVex.AM.Common;
using PrileVex.AM.CommonModule.View.Interface;

namespace PrileVex.AM.CommonModule.View
{
    using Rule = PrileVex.AM.Models.Rule.Rule;

    public class SelectRuleVerifyViewModel : ViewModelBase, ISelectRuleVerifyViewModel
    {
        /// <summary>
        /// Fields backing the properties below, one each; the IBusinessDataSetObject fields are
        /// typed by interface.
        /// </summary>
        private IBusinessDataSetObject<TreeNodeInfo> ruleVerifyTree;
        private IBusinessDataSetObject<RuleVerify> selectedRuleVerify;
        private IBusinessDataSetObject<RuleVerify> selectedRuleVerifyBak;
        private List<string> selectedVerifyID;
        private List<string> unableSelectedVerifyID;
        private Dictionary<string, RuleVerify> selectVerifyDictionary;
        private Dictionary<string, RuleVerify> unChangeSelectVerifyDictionary;
        private IBusinessDataSetObject<Rule> selectedRule;
        private IBusinessDataSetObject<Rule> ruleList;
        private IList<string> selectedRuleID;
        private Dictionary<string, Rule> idToRule;

        /// <summary>
        /// Each container starts empty, not null, so lookups and Add calls on a new instance are
        /// valid.
        /// </summary>
        public SelectRuleVerifyViewModel()
        {
            this.RuleVerifyTree = new BusinessDataSetObject<TreeNodeInfo>();
            this.SelectedRuleVerify = new BusinessDataSetObject<RuleVerify>();
            // This fills RuleVerifyBak (the ruleVerifyBak field), not SelectedRuleVerifyBak, which
            // therefore starts null.
            this.RuleVerifyBak = new BusinessDataSetObject<RuleVerify>();

            // The two ID lists are separate instances, so changing one never changes the other.
            this.SelectedVerifyID = new List<string>();
            this.UnableSelectedVerifyID = new List<string>();
            // Both dictionaries are keyed by string and start empty; they are separate instances.
            this.SelectVerifyDictionary = new Dictionary<string, RuleVerify>();
            this.UnChangeSelectVerifyDictionary = new Dictionary<string, RuleVerify>();

            // SelectedRuleID is typed as IList but starts as a List; any IList may be assigned
            // later.
            this.SelectedRuleID = new List<string>();
            this.SelectedRule = new BusinessDataSetObject<Rule>();
            this.IDtoRule = new Dictionary<string, Rule>();
        }

        /// <summary>
        /// Returns whatever was last assigned; the constructor sets an empty data set.
        /// </summary>
        public IBusinessDataSetObject<TreeNodeInfo> RuleVerifyTree
        {
            get
            {
                return this.ruleVerifyTree;
            }
            set
            {
                this.ruleVerifyTree = value;
            }
        }

        public IBusinessDataSetObject<RuleVerify> SelectedRuleVerify
        {
            get
            {
                return this.selectedRuleVerify;
            }
            set
            {
                this.selectedRuleVerify = value;
            }
        }

        /// <summary>
        /// Backed by selectedRuleVerifyBak, a different field from ruleVerifyBak behind
        /// RuleVerifyBak, so the two never share a value.
        /// </summary>
        public IBusinessDataSetObject<RuleVerify> SelectedRuleVerifyBak
        {
            get
            {
                return this.selectedRuleVerifyBak ;
            }
            set
            {
                this.selectedRuleVerifyBak = value;
            }
        }

        public List<string> SelectedVerifyID
        {
            get
            {
                return this.selectedVerifyID;
            }
            set
            {
                this.selectedVerifyID = value;
            }
        }

        public List<string> UnableSelectedVerifyID
        {
            get
            {
                return this.unableSelectedVerifyID;
            }
            set
            {
                this.unableSelectedVerifyID = value;
            }
        }

        /// <summary>
        /// Adding a key that is already present with Add throws; assigning through the indexer
        /// replaces the entry instead.
        /// </summary>
        public Dictionary<string, RuleVerify> SelectVerifyDictionary
        {
            get
            {
                return this.selectVerifyDictionary;
            }
            set
            {
                this.selectVerifyDictionary = value;
            }
        }

        public Dictionary<string, RuleVerify> UnChangeSelectVerifyDictionary
        {
            get
            {
                return this.unChangeSelectVerifyDictionary;
            }
            set
            {
                this.unChangeSelectVerifyDictionary = value;
            }
        }

        public IBusinessDataSetObject<Rule> SelectedRule
        {
            get
            {
                return this.selectedRule;
            }
            set
            {
                this.selectedRule = value;
            }
        }

        /// <summary>
        /// Not set in the constructor, so it reads null until assigned.
        /// </summary>
        public IBusinessDataSetObject<Rule> RuleList
        {
            get
            {
                return this.ruleList;
            }
            set
            {
                this.ruleList = value;
            }
        }

        public IList<string> SelectedRuleID
        {
            get
            {
                return this.selectedRuleID;
            }
            set
            {
                this.selectedRuleID = value;
            }
        }

        /// <summary>
        /// Maps a string key to a Rule; the constructor sets an empty dictionary.
        /// </summary>
        public Dictionary<string, Rule> IDtoRule
        {
            get
            {
                return this.idToRule;
            }
            set
            {
                this.idToRule = value;
            }
        }

        /// <summary>
        /// Auto-property with no initial value, so it reads null until assigned.
        /// </summary>
        public IBusinessDataSetObject<PrileVex.AM.Models.CustomModels.AMTreeNodeInfo> RuleVerifyAMTreeNodeInfoList
        { get; set; }
        /// <summary>
        /// Concrete BusinessDataSetObject, unlike the interface-typed fields above; the constructor
        /// gives it an empty instance.
        /// </summary>
        private BusinessDataSetObject<RuleVerify> ruleVerifyBak;
        public PrileVex.RIA.Base.BO.Generic.BusinessDataSetObject<PrileVex.AM.Models.Rule.RuleVerify> RuleVerifyBak
        {
            get { return ruleVerifyBak ; }
            set { ruleVerifyBak = value; }
        }
    }
}
