/*
 * View model for the batch-down screen, implementing IBatchDownViewModel with a single list of
 * TreeNodeInfo items.
 */
using System.Windows;
using PrileVex.AM.Rule.View.Interface;

using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.RIA.Base;
using PrileVex.RIA.Base.BO.Generic;
using Telerik.Windows.Controls;
using PrileVex.AM.Models.CustomModels;

namespace PrileVex.AM.Rule.View
{
    /// <summary>
    /// 批量下发ViewModel
    /// </summary>
    public class BatchDownViewModel : ViewModelBase, IBatchDownViewModel
    {

        #region Public Properties

        /// <summary>
        /// 结点集合
        /// </summary>
        private IBusinessDataSetObject<TreeNodeInfo> _treeNodeInfoList = null;
        /// <summary>
        /// Starts as null until assigned. The setter only stores the reference and raises no change
        /// notification itself.
        /// </summary>
        public IBusinessDataSetObject<TreeNodeInfo> TreeNodeInfoList
        {
            get { return this._treeNodeInfoList; }
            set { this._treeNodeInfoList = value; }
        }
        
        #endregion
    }
}
