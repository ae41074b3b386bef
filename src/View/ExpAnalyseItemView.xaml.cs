/*
 * Lets the user build the formula of an expression analysis item as an ordered list of tokens,
 * then writes that formula back to the view model. The constructor takes the view model from the
 * controller. It rebuilds the list from the item's stored key formula, fills the combo box with
 * the current expression's items and disables the list buttons. Entries come from the operator
 * buttons or the combo box, and each entry carries a ListItem in its Tag. On OK, GetExp turns
 * those tags into a display-name formula and a key formula. Only the key formula is checked by the
 * controller before both are stored and the parent RadWindow closes.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.Helper;
using PrileVex.Portal.Common.UnityModel.View;

namespace PrileVex.AM.Rule.View
{
    public partial class ExpAnalyseItemView : UserControl, Interface.IExpAnalyseItemView, IViewBase
    {
        /// <summary>
        /// Payload kept in the Tag of every list and combo entry: Key feeds the key formula (enExp)
        /// and DisplayName feeds the display formula (chnExp); operator entries use the same text
        /// for both.
        /// </summary>
        private class ListItem
        {
            /// <summary>
            /// 表达式键
            /// </summary>
            public string Key { get; set; }

            /// <summary>
            /// 显示名称
            /// </summary>
            public string DisplayName { get; set; }
        }

        private readonly IExpController controller;
        private Interface.IRuleViewModel viewModel;
        /// <summary>
        /// True only after a successful OK and false after Cancel, so the caller can read it once
        /// the window has closed.
        /// </summary>
        private bool isClickOk;

        public ExpAnalyseItemView(IExpController expController)
        {
            this.InitializeComponent();
            
            this.controller = expController;
            // The view model must be set before the two load calls below, because both read
            // CurrentExpAnalyseItem and CurrentEditExpression from it.
            this.ViewModel = this.controller.ViewModel;

            this.LoadExpAnalyseItemMemberListBox();
            this.LoadExpItemComboBox();
            // Runs after the list is filled, so every list button starts disabled; the Loaded
            // handler later re-enables delete-all if loading produced entries.
            this.DisableButtons();

            this.DataContext = this.ViewModel;
        }

        #region IExpAnalyseItemView成员

        public Interface.IRuleViewModel ViewModel
        {
            get { return this.viewModel; }
            set { this.viewModel = value; }
        }

        public bool IsClickOk
        {
            get { return isClickOk; }
            set { isClickOk = value; }
        }

        #endregion

        #region IViewBase 成员

        string IViewBase.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        void IViewBase.Refresh()
        {

        }

        void IViewBase.SizeChange()
        {

        }

        #endregion

        #region 界面事件

        #region 确定 取消

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Only a non-blank display name is required here; the name text itself is not copied
            // anywhere in this method.
            if (this.txtExpAnalyseItemName.Text.Trim().Length <= 0)
            {
                Dialogs.Prompt("请输入显示名称。");
                this.txtExpAnalyseItemName.Focus();
                return;
            }

            var chnExp = this.GetExp(true);
            var enExp = this.GetExp(false);
            // Only the key form is validated; if the check fails the dialog stays open and the
            // item is left unchanged.
            if (this.controller.CheckAnalyseItemFormulaIsOk(enExp))
            {
                this.ViewModel.CurrentExpAnalyseItem.chnExp = chnExp;
                this.ViewModel.CurrentExpAnalyseItem.enExp = enExp;
                // Called after both formula fields have been assigned.
                this.ViewModel.CurrentExpAnalyseItem.MergeChangeLog();
                // Set before Close so the result is already in place when the closing window's
                // handlers run.
                this.IsClickOk = true;
                ((RadWindow)this.Parent).Close();
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.IsClickOk = false;
            ((RadWindow)this.Parent).Close();
        }

        #endregion

        #region 移动底层列表项目按钮

        private void BtnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            // Index is captured before Remove; inserting at index - 1 in the shortened list moves
            // the item up one place, e.g. selecting c (index 2) in [a,b,c,d] gives [a,b,d] and
            // then [a,c,b,d]. This relies on the button being enabled only when the index is above
            // 0.
            var selectedItem = this.lstExpAnalyseItemMember.SelectedItem;
            var index = this.lstExpAnalyseItemMember.SelectedIndex;
            this.lstExpAnalyseItemMember.Items.Remove(selectedItem);
            this.lstExpAnalyseItemMember.Items.Insert(index - 1, selectedItem);
            // Reselecting the moved entry fires SelectionChanged again, which recomputes the move
            // buttons for its new position.
            this.lstExpAnalyseItemMember.SelectedItem = selectedItem;
        }

        private void BtnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of move up: selecting b (index 1) in [a,b,c,d] gives [a,c,d] after removal,
            // and inserting at 2 gives [a,c,b,d]. This relies on the button being enabled only
            // when b is not the last entry.
            var selectedItem = this.lstExpAnalyseItemMember.SelectedItem;
            var index = this.lstExpAnalyseItemMember.SelectedIndex;
            this.lstExpAnalyseItemMember.Items.Remove(selectedItem);
            this.lstExpAnalyseItemMember.Items.Insert(index + 1, selectedItem);
            this.lstExpAnalyseItemMember.SelectedItem = selectedItem;
        }

        private void BtnDeleteOne_Click(object sender, RoutedEventArgs e)
        {
            this.lstExpAnalyseItemMember.Items.Remove(this.lstExpAnalyseItemMember.SelectedItem);
        }

        private void BtnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            this.lstExpAnalyseItemMember.Items.Clear();
        }

        private void LstExpAnalyseItemMember_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete needs a selection; delete all only needs the list to be non-empty.
            this.btnDeleteOne.IsEnabled = this.lstExpAnalyseItemMember.SelectedItems.Count > 0;
            this.btnDeleteAll.IsEnabled = this.lstExpAnalyseItemMember.Items.Count > 0;

            if (this.lstExpAnalyseItemMember.SelectedItem == null)
            {
                this.btnMoveUp.IsEnabled = false;
                this.btnMoveDown.IsEnabled = false;
            }
            else
            {
                // With three entries, index 0 enables only move down, index 2 enables only move
                // up, and index 1 enables both.
                var index = this.lstExpAnalyseItemMember.SelectedIndex;
                this.btnMoveUp.IsEnabled = index > 0;
                this.btnMoveDown.IsEnabled = index < this.lstExpAnalyseItemMember.Items.Count - 1;
            }
        }

        #endregion

        private void LstExpAnalyseItemMember_Loaded(object sender, RoutedEventArgs e)
        {
           // Re-enables delete-all after the constructor's DisableButtons if the stored formula
           // produced entries.
           this.btnDeleteAll.IsEnabled = this.lstExpAnalyseItemMember.Items.Count > 0;
        }

        private void BtnOpera_Click(object sender, RoutedEventArgs e)
        {
            // The operator symbol is read from the clicked button's tooltip and used as the key,
            // the display name and the shown text alike.
            if (e.OriginalSource is RadButton)
            {
                var btn = e.OriginalSource as RadButton;
                var text = btn.GetValue(ToolTipService.ToolTipProperty).ToString();
                System.Windows.Controls.ItemCollection items = this.lstExpAnalyseItemMember.Items;
                ListBoxItem item = new ListBoxItem();
                item.Content = text;
                item.Tag = new ListItem()
                {
                    Key = text,
                    DisplayName=text
                };
                items.Add(item);
            }
        }

        private void CmbExpressionItem_DropDownClosed(object sender, EventArgs e)
        {
            // Adds the selected item every time the drop-down closes with an entry selected, so
            // closing it again without a change adds the same item twice. The list entry shares
            // the combo entry's ListItem instance.
            if (this.cmbExpressionItem.SelectedItem is ComboBoxItem)
            {
                var listItem = (ListItem)(this.cmbExpressionItem.SelectedItem as ComboBoxItem).Tag;
                System.Windows.Controls.ItemCollection items = this.lstExpAnalyseItemMember.Items;
                ListBoxItem item = new ListBoxItem();
                item.Content = listItem.Key + " " + listItem.DisplayName;
                item.Tag = listItem;
                items.Add(item);
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Walks the entries in list order and appends the chosen field plus a space, then trims
        /// the trailing space. For example, entries with keys A, +, B and display names X, +, Y
        /// give "A + B" and "X + Y". An empty list gives an empty string. Every entry is assumed to
        /// be a ListBoxItem holding a ListItem.
        /// </summary>
        private string GetExp(bool isGetChnExp)
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < this.lstExpAnalyseItemMember.Items.Count; i++)
            {
                ListItem listItem = (ListItem)(Object)(this.lstExpAnalyseItemMember.Items[i] as ListBoxItem).Tag;
                if (isGetChnExp)
                {
                    strBuilder.Append(listItem.DisplayName).Append(" ");
                }
                else
                {
                    strBuilder.Append(listItem.Key).Append(" ");
                }
            }
            return strBuilder.ToString().Trim();
        }

        private void LoadExpAnalyseItemMemberListBox()
        {
            var enExp = this.ViewModel.CurrentExpAnalyseItem.enExp;

            var expArry = FormulaParser.ParseFormula(enExp);
            var flag = false;//有表达式项已经不存在
            for (var i = 0; i < expArry.Count; i++)
            {
                // Tokens found in the operator string are added as they are; every other token is
                // looked up by name in the current expression's items.
                if ("+-*/()".IndexOf(expArry[i]) < 0)
                {
                    var exsit = false;
                    foreach (var item in this.ViewModel.CurrentEditExpression.expressionItemList.list)
                    {
                        // The loop does not stop at a match, so an item name listed twice would
                        // add two entries.
                        if (item.expItemName.Equals(expArry[i]))
                        {
                            exsit = true;
                            // The display name comes from the current item list, not from the
                            // stored chnExp, so renamed items show their new name.
                            var str = item.expItemName + " " + item.expItemShowName;
                            System.Windows.Controls.ItemCollection items = this.lstExpAnalyseItemMember.Items;
                            ListBoxItem newItem = new ListBoxItem();
                            newItem.Content = str;
                            newItem.Tag = new ListItem()
                            {
                                Key = item.expItemName,
                                DisplayName = item.expItemShowName
                            };
                            items.Add(newItem);
                        }
                    }
                    // Tokens with no matching item are dropped from the list; one prompt is shown
                    // after the loop, however many tokens were dropped.
                    if (!exsit)//不存在表达式项
                    {
                        flag = true;
                    }
                }
                else
                {
                    System.Windows.Controls.ItemCollection items = this.lstExpAnalyseItemMember.Items;
                    ListBoxItem newItem = new ListBoxItem();
                    newItem.Content = expArry[i];
                    newItem.Tag = new ListItem()
                    {
                        Key = expArry[i],
                        DisplayName = expArry[i]
                    };
                    items.Add(newItem);
                }
            }
            if (flag)
            {
                Dialogs.Prompt("由于表达式修改过，当前稽核分析项的设置需要调整。");
            }
        }
        private void LoadExpItemComboBox()
        {
            // Rebuilt from the same item list used to resolve tokens, so combo entries and loaded
            // list entries have the same form.
            this.cmbExpressionItem.Items.Clear();
            foreach (var item in this.ViewModel.CurrentEditExpression.expressionItemList.list)
            {
                var str = item.expItemName + " " + item.expItemShowName;
                System.Windows.Controls.ItemCollection items = this.cmbExpressionItem.Items;
                ComboBoxItem newItem = new ComboBoxItem();
                newItem.Content = str;
                newItem.Tag = new ListItem()
                {
                    Key = item.expItemName,
                    DisplayName = item.expItemShowName
                };
                items.Add(newItem);
            }
            if (this.cmbExpressionItem.Items.Count == 0)
            {
                // With no items the combo is disabled, leaving the operator buttons as the only
                // way to add entries.
                this.cmbExpressionItem.IsEnabled = false;
            }
        }
        private void DisableButtons()
        {
            this.btnMoveUp.IsEnabled = false;
            this.btnMoveDown.IsEnabled = false;
            this.btnDeleteOne.IsEnabled = false;
            this.btnDeleteAll.IsEnabled = false;
        }

        #endregion
    }
}
