/*
 * Dialog contract, not based on IViewBase, whose single method opens the window with a closed
 * handler, the IRuleController to use and an OnComplete callback.
 */
using System;
using System.Windows;
using PrileVex.AM.Models.CustomModels;
using Telerik.Windows.Controls;
using PrileVex.AM.CommonModule.Model;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.Portal.Common.UnityModel.Control;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IRuleLookupView
    {
        void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IRuleController ruleController, OnComplete completed);
    }
}
