/*
 * Dialog contract given an edit state, one AskData and the AskData list, with the caller notified
 * through the handler on close.
 */
using System;
using Telerik.Windows.Controls;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller;
using PrileVex.RIA.Base.BO.Generic;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IVerifyAskDataView
    {
        void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, RuleEditState ruleEditState, AskData verifyAskData, IBusinessDataSetObject<AskData> list);
    }
}
