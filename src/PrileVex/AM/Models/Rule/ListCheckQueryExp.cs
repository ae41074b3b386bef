using PrileVex.RIA.Base.BO;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 列表型稽核的定义: the two lists compared, how their rows are matched, and the check
    /// conditions.
    /// </summary>
    public class ListCheckQueryExp : AbstractBusinessObject
    {
        public ListCheckConditionSelect conditionSelect { get; set; } = new ListCheckConditionSelect();

        public ListCheckConditionMatch conditionMatch { get; set; } = new ListCheckConditionMatch();

        public BusinessDataSetObject<ListCheckConditionItem> checkConditionList { get; set; } = new BusinessDataSetObject<ListCheckConditionItem>();

        // names of the two lists, offered when a condition field is picked
        public BusinessDataSetObject<string> listCheckBind { get; set; } = new BusinessDataSetObject<string>();

        // fields of the list picked there
        public BusinessDataSetObject<SchemeResultField> listFieldBind { get; set; } = new BusinessDataSetObject<SchemeResultField>();
    }

    /// <summary>
    /// The two lists of a list check: list 1 (base) and list 2 (other), each a query of the kind
    /// listType* (QueryExpType) with its id and name.
    /// </summary>
    public class ListCheckConditionSelect : AbstractBusinessObject
    {
        private string _queryBaseName;
        private string _queryOtherName;

        public int listTypeBase { get; set; }

        public int listTypeOther { get; set; }

        public string queryExpIdBase { get; set; }

        public string queryExpIdOther { get; set; }

        public string queryBaseName
        {
            get { return _queryBaseName; }
            set { _queryBaseName = value; RaisePropertyChanged(nameof(queryBaseName)); }
        }

        public string queryOtherName
        {
            get { return _queryOtherName; }
            set { _queryOtherName = value; RaisePropertyChanged(nameof(queryOtherName)); }
        }
    }

    /// <summary>
    /// How the rows of the two lists are matched: the result fields of each list (listBaseBind,
    /// listOtherBind), and the matched pairs as field names (listField*) and as positions in
    /// those field lists (list*Index).
    /// </summary>
    public class ListCheckConditionMatch : AbstractBusinessObject
    {
        private BusinessDataSetObject<SchemeResultField> _listBaseBind = new BusinessDataSetObject<SchemeResultField>();
        private BusinessDataSetObject<SchemeResultField> _listOtherBind = new BusinessDataSetObject<SchemeResultField>();

        public BusinessDataSetObject<SchemeResultField> listBaseBind
        {
            get { return _listBaseBind; }
            set { _listBaseBind = value; RaisePropertyChanged(nameof(listBaseBind)); }
        }

        public BusinessDataSetObject<SchemeResultField> listOtherBind
        {
            get { return _listOtherBind; }
            set { _listOtherBind = value; RaisePropertyChanged(nameof(listOtherBind)); }
        }

        public BusinessDataSetObject<StringBO> listFieldBase { get; set; } = new BusinessDataSetObject<StringBO>();

        public BusinessDataSetObject<StringBO> listFieldOther { get; set; } = new BusinessDataSetObject<StringBO>();

        public BusinessDataSetObject<StringBO> listBaseIndex { get; set; } = new BusinessDataSetObject<StringBO>();

        public BusinessDataSetObject<StringBO> listOtherIndex { get; set; } = new BusinessDataSetObject<StringBO>();
    }
}
