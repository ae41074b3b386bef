/*
 * Holds the node tree that ShareView uses as its DataContext and hands to its controller, which
 * fills and updates it.
 */
using Telerik.Windows.Controls;
using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.Portal.Common.UnityModel.ViewModel;
using PrileVex.AM.ServiceProxy;
using PrileVex.AM.ServiceProxy.Helper;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View
{
    public class ShareViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 单据的树
        /// </summary>
        private IBusinessDataSetObject<TreeNodeInfo> treeNodeInfoList;
        public IBusinessDataSetObject<TreeNodeInfo> TreeNodeInfoList
        {
            get { return treeNodeInfoList; }
            // The setter only stores the list and raises no change notification of its own.
            set { treeNodeInfoList = value; }
        }
        #endregion

        #region 构造函数
        public ShareViewModel()
        {
        }
        #endregion
    }
}
