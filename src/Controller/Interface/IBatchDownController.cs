/*
 * Defines the controller for the batch-down screen. It holds an IBatchDownViewModel, sets a tree
 * node's selection state and runs BatchDown, which reports the outcome as a bool.
 */
using System.Windows;
using System.Windows.Controls;

using PrileVex.AM.Models.CustomModels;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.AM.Rule.View;
using PrileVex.RIA.Base;

namespace PrileVex.AM.Rule.Controller.Interface
{
    public interface IBatchDownController : IControlBase
    {

        /// <summary>
        /// 界面的ViewModel
        /// </summary>
        IBatchDownViewModel ViewModel { get; set; }
        /// <summary>
        /// 设置节点状态
        /// </summary>
        /// <param name="node"></param>
        /// <param name="state"></param>
        void SetNodeState(TreeNodeInfo node, SelectStateType state);

        bool BatchDown();
        
    }
}
