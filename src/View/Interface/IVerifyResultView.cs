/*
 * Dialog contract opened with a rule controller that calls the given handler when its window
 * closes.
 */
using Telerik.Windows.Controls;
using System;

using PrileVex.AM.Rule.Controller.Interface;

namespace PrileVex.AM.Rule.View.Interface
{
    public interface IVerifyResultView
    {
        void ShowDialog(EventHandler<WindowClosedEventArgs> window_Closed, IRuleController ruleController);
    }
}
