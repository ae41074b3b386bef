/*
 * Dialog contract that receives a list of rules and reports through the given handler when its
 * window closes.
 */
using Telerik.Windows.Controls;
using System;

using PrileVex.AM.Models.Rule;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IStopView
    {
        void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IBusinessDataSetObject<Models.Rule.Rule> ruleList);
    }
}
