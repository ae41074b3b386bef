/*
 * Defines the controller for the share screen. It holds a concrete ShareViewModel, sets a tree
 * node's selection state and runs ShareSelection, which returns a bool.
 */
using System.Windows;
using System.Windows.Controls;

using PrileVex.AM.Models.CustomModels;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.AM.Rule.View;

namespace PrileVex.AM.Rule.Controller.Interface
{
    public interface IShareController : IControlBase
    {
        /// <summary>
        /// 界面的ViewModel
        /// </summary>
        ShareViewModel ViewModel { get; set; }
        /// <summary>
        /// 设置节点状态
        /// </summary>
        /// <param name="node"></param>
        /// <param name="state"></param>
        void SetNodeState(TreeNodeInfo node, SelectStateType state);

        bool ShareSelection();
        
    }
}
