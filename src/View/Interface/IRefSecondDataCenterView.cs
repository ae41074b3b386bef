/*
 * Dialog contract, not based on IViewBase, whose single method opens the window with the caller's
 * closed handler and the IRuleController to use.
 */
using System;
using System.Windows;
using Telerik.Windows.Controls;

using PrileVex.AM.Models.CustomModels;
using PrileVex.AM.CommonModule.Model;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.Portal.Common.UnityModel.Control;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IRefSecondDataCenterView
    {
        void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IRuleController ruleController);
    }
}
