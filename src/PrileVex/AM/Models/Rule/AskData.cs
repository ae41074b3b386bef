/*
 * A material that a 稽核方法 asks for, linked to it by verifyId. Only dataName and isNeed raise change
 * notifications, so bound views refresh on edits to those two but not on changes to the ids.
 */
using PrileVex.RIA.Base.BO;

namespace PrileVex.AM.Models.Rule
{
    /// <summary>
    /// 稽核方法的索要资料.
    /// </summary>
    public class AskData : AbstractBusinessObject
    {
        private string _dataName;
        private bool _isNeed;

        public string askDataId { get; set; }

        public string verifyId { get; set; }

        public string dataName
        {
            get { return _dataName; }
            set { _dataName = value; RaisePropertyChanged(nameof(dataName)); }
        }

        public bool isNeed
        {
            get { return _isNeed; }
            set { _isNeed = value; RaisePropertyChanged(nameof(isNeed)); }
        }
    }
}
