using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.Dictionary;
using PrileVex.AM.CommonModule.View;
using PrileVex.AM.Models.External;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using PrileVex.Portal.Common.UnityModel.View;
using Telerik.Windows.Controls;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using System;
using System.Collections.Generic;
using System.Text;

namespace PrileVex.AM.Rule.View
{
	public partial class ExpFetchView : UserControl, IExpFetchView, IViewBase
	{
		#region 变量
		
		private bool isClickOk;
		private IRuleViewModel viewModel;
		private readonly IExpController controller;
		private Models.Rule.Reference selectedReference;
		private RatioFetch selectedRatioFetch;

		#endregion

		#region 构造函数
		
		public ExpFetchView(IExpController expController)
		{
			InitializeComponent();

			this.controller = expController;

			ViewModel = controller.ViewModel;
			// All editing and add buttons start disabled. They are re-enabled by list selection,
			// list load or constant text changes.
			this.DisableButtons();
			this.IsClickOk = false;
			this.DataContext = ViewModel;

			// This single instance is reused by every indicator add. See
			// BtnAddRatioToFormula_Click.
			this.selectedRatioFetch = new RatioFetch();
			this.selectCompanyMainView.Init(true);
		}

		#endregion
		
		#region 属性
	
		/// <summary>
		/// Callers read this after the window closes to tell OK from Cancel.
		/// </summary>
		public bool IsClickOk
		{
			get { return this.isClickOk; }
			set { this.isClickOk = value; }
		}
		
		public IRuleViewModel ViewModel
		{
			get { return this.viewModel; }
			set { this.viewModel = value; }
		}

		string IViewBase.Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}
		
		#endregion

		#region IExpFetchView 成员
		
		public void Refresh()
		{

		}

		public void SizeChange()
		{
		}

		#endregion
		
		#region 私有方法
        
        /// <summary>
        /// 禁用按钮
        /// </summary>
        private void DisableButtons()
        {
            this.btnMoveUp.IsEnabled = false;
            this.btnMoveDown.IsEnabled = false;
            this.btnDeleteOne.IsEnabled = false;
            this.btnDeleteAll.IsEnabled = false;
            this.btnAddRatioToFormula.IsEnabled = false;
            this.btnAddReferenceToFormula.IsEnabled = false;
            this.btnAddConstToFormula.IsEnabled = false;
        }

		/// <summary>
		/// 上移
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnMoveUp_Click(object sender, RoutedEventArgs e)
		{
			// Captures the selection before the move so it can be re-selected afterwards and stay
			// on the same item once the list is reordered.
			ExpressionItem item = (ExpressionItem)lstExpItem.SelectedItem;
			this.controller.MoveItemUp((ExpressionItem)lstExpItem.SelectedItem);
			lstExpItem.SelectedItem = item;
		}

		/// <summary>
		/// 下移
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnMoveDown_Click(object sender, RoutedEventArgs e)
		{
			ExpressionItem item = (ExpressionItem)lstExpItem.SelectedItem;
			// Moves the item captured above, then reselects it so the Up/Down button states are
			// recomputed for its new position.
			this.controller.MoveItemDown(item);
			lstExpItem.SelectedItem = item;
		}

        /// <summary>
        /// 删除一行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteOne_Click(object sender, RoutedEventArgs e)
		{
			this.controller.DeleteOneExpressionItem((ExpressionItem)lstExpItem.SelectedItem);
		}

		/// <summary>
		/// 删除所有
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnDeleteAll_Click(object sender, RoutedEventArgs e)
		{
			this.controller.DeleteAllExpressionItem();
		}

		/// <summary>
		/// 验证
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnVerify_Click(object sender, RoutedEventArgs e)
		{
			if (this.controller.CheckFormulaIsOk())
			{
				Dialogs.Prompt("表达式验证通过。");
			}
		}

		/// <summary>
		/// 确定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			if (this.controller.CheckFormulaIsOk())
			{
				// The change is applied and the window closed only after the expression passes the
				// check. The parent must be a RadWindow for the cast to succeed.
				this.controller.ApplyFormulaChange();
				this.IsClickOk = true;
				((RadWindow)this.Parent).Close();
			}
		}

		/// <summary>
		/// 取消
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Closes without applying changes. The parent must be a RadWindow.
			this.IsClickOk = false;
			((RadWindow)this.Parent).Close();
		}

		/// <summary>
		/// 添加Fmis取数
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnFmisFetch_Click(object sender, RoutedEventArgs e)
		{
			this.controller.AddFmisFetchToFormula();
		}

		/// <summary>
		/// 选择变化
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LstExpItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Delete is enabled while an item is selected, Delete All while the list has items.
			this.btnDeleteOne.IsEnabled = this.lstExpItem.SelectedItems.Count > 0;
			this.btnDeleteAll.IsEnabled = this.lstExpItem.Items.Count > 0;
			
			if (this.lstExpItem.SelectedItem == null)
			{
				this.btnMoveUp.IsEnabled = false;
				this.btnMoveDown.IsEnabled = false;
			}
			else
			{
				ExpressionItem tmpItem = (ExpressionItem)this.lstExpItem.SelectedItem;
				// The index is taken from the bound view-model list rather than the ListBox, so
				// Up/Down match the order the controller reorders.
				int tmpIndex = this.ViewModel.CurrentExpressionItemList.list.IndexOf(tmpItem);

				// The first item cannot move up and the last cannot move down. With a single item,
				// both buttons stay disabled.
				this.btnMoveUp.IsEnabled = tmpIndex > 0 ? true : false;
				this.btnMoveDown.IsEnabled = tmpIndex < this.ViewModel.CurrentExpressionItemList.list.Count - 1 ? true : false;
			}
		}

		/// <summary>
		/// 列表加载
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LstExpItem_Loaded(object sender, RoutedEventArgs e)
		{
			// On first load, Delete All depends on whether the list already holds items, since no
			// selection exists yet.
			this.btnDeleteAll.IsEnabled = this.lstExpItem.Items.Count > 0;
		}

		/// <summary>
		/// 指标添加到表达式
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnAddRatioToFormula_Click(object sender, RoutedEventArgs e)
		{
			// Both year and month combos must have a selection. A null SelectedItem makes these
			// casts fail with a NullReferenceException before any prompt is shown.
			string tmpYearString = ((KeyStringObjectPair)cmbRatioYear.SelectedItem).ValueString;
			string tmpMonthString = ((KeyStringObjectPair)cmbRatioMonth.SelectedItem).ValueString;
			// The Key values go into the fetch record, while the ValueString texts above are only
			// used for the display expression.
			this.selectedRatioFetch.year = ((KeyStringObjectPair)cmbRatioYear.SelectedItem).Key;
			this.selectedRatioFetch.month = ((KeyStringObjectPair)cmbRatioMonth.SelectedItem).Key;

			string tmpCompanyName = string.Empty;

			if (this.selectCompanyMainView.SelectedCompanys.list.Count <= 0)
			{
				Dialogs.Prompt("请先选择指标单位。");
				return;
			}
			// Only the first selected company is used, even if several are selected.
			this.selectedRatioFetch.companyId = this.selectCompanyMainView.SelectedCompanys.list[0].companyId;
			tmpCompanyName = this.selectCompanyMainView.SelectedCompanys.list[0].companyName;

			if (this.txtRatio.Text.Length <= 0)
			{
				Dialogs.Prompt("请先选择指标。");
				return;
			}

			// The display text puts a "." after the company and year and a space between the month
			// and the indicator. For example, company "C1", year "Y", month "M" and indicator "R"
			// give "C1.Y.M R".
			this.selectedRatioFetch.chnExp = new StringBuilder().Append(tmpCompanyName).Append(".").Append(tmpYearString)
				.Append(".").Append(tmpMonthString).Append(" ").Append(this.txtRatio.Text).ToString();

			// The same RatioFetch instance from the constructor is passed on every add. Its fields
			// are overwritten each click.
			this.controller.AddRatioFetchToFormula(this.selectedRatioFetch);
		}

		/// <summary>
		/// 引用到表达式
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnAddReferenceToFormula_Click(object sender, RoutedEventArgs e)
		{
			// Nothing is added until a reference has been picked.
			if (this.selectedReference != null)
			{
				this.controller.AddReferenceToFormula(this.selectedReference);
			}
		}

		/// <summary>
		/// 添加常数到表达式
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnAddConstToFormula_Click(object sender, RoutedEventArgs e)
		{
			this.controller.AddConstToFormula(this.txtConst.Text);
		}

		/// <summary>
		/// 常数内容改变事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TxtConst_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The constant can be added only while the box is not empty. The content itself is not
			// checked here.
			this.btnAddConstToFormula.IsEnabled = this.txtConst.Text.Length > 0 ? true : false;
		}

		/// <summary>
		/// 常数输入按键事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TxtConst_KeyDown(object sender, KeyEventArgs e)
		{
			// Only digits, the decimal point, minus, Backspace, Delete and the arrow keys are let
			// through. Any other key is marked handled, so the TextBox ignores it.
			List<Key> tmpKeys = new List<Key>();
			tmpKeys.Add(Key.D0);
			tmpKeys.Add(Key.D1);
			tmpKeys.Add(Key.D2);
			tmpKeys.Add(Key.D3);
			tmpKeys.Add(Key.D4);
			tmpKeys.Add(Key.D5);
			tmpKeys.Add(Key.D6);
			tmpKeys.Add(Key.D7);
			tmpKeys.Add(Key.D8);
			tmpKeys.Add(Key.D9);
			tmpKeys.Add(Key.NumPad0);
			tmpKeys.Add(Key.NumPad1);
			tmpKeys.Add(Key.NumPad2);
			tmpKeys.Add(Key.NumPad3);
			tmpKeys.Add(Key.NumPad4);
			tmpKeys.Add(Key.NumPad5);
			tmpKeys.Add(Key.NumPad6);
			tmpKeys.Add(Key.NumPad7);
			tmpKeys.Add(Key.NumPad8);
			tmpKeys.Add(Key.NumPad9);
			tmpKeys.Add(Key.Decimal);
			tmpKeys.Add(Key.Subtract);
			tmpKeys.Add(Key.OemPeriod);
			tmpKeys.Add(Key.OemMinus);
			tmpKeys.Add(Key.Back);
			tmpKeys.Add(Key.Delete);
			tmpKeys.Add(Key.Left);
			tmpKeys.Add(Key.Right);
			tmpKeys.Add(Key.Up);
			tmpKeys.Add(Key.Down);

			if (tmpKeys.IndexOf(e.Key) < 0)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// 选择指标
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnSelectRatio_Click(object sender, RoutedEventArgs e)
		{
			this.controller.ShowRatioSelect(OnRatioSelectComplete);
		}

		/// <summary>
		/// 运算符添加至表达式
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnOpera_Click(object sender, RoutedEventArgs e)
		{
			// The shared handler only reacts when the click originated on a RadButton.
			if (e.OriginalSource is RadButton)
			{
				// The operator text is read from the button's tooltip, not its content. In the
				// XAML each operator button's tooltip equals the symbol it adds.
				string tmpOperaString = (e.OriginalSource as RadButton).GetValue(ToolTipService.ToolTipProperty).ToString();
				this.controller.AddOperaToFormula(tmpOperaString);
			}
		}

		/// <summary>
		/// 选择引用数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnSelectReference_Click(object sender, RoutedEventArgs e)
		{
			this.controller.ShowReferenceSelect(OnReferenceSelectComplete);
		}
		
		/// <summary>
		/// 选中指标后：显示指标名称，备好年、月，可以添加
		/// </summary>
		/// <param name="result"></param>
		private void OnRatioSelectComplete(object result)
		{
			RatioFetch ratio = result as RatioFetch;
			if (ratio == null)
			{
				return;
			}
			this.txtRatio.Text = ratio.chnExp;
			if (this.cmbRatioYear.Items.Count == 0)
			{
				for (int year = DateTime.Today.Year; year > DateTime.Today.Year - 10; year--)
				{
					this.cmbRatioYear.Items.Add(new KeyStringObjectPair { Key = year.ToString(), ValueString = year + "年" });
				}
				for (int month = 1; month <= 12; month++)
				{
					this.cmbRatioMonth.Items.Add(new KeyStringObjectPair { Key = month.ToString(), ValueString = month + "月" });
				}
				this.cmbRatioYear.SelectedIndex = 0;
				this.cmbRatioMonth.SelectedIndex = DateTime.Today.Month - 1;
			}
			this.btnAddRatioToFormula.IsEnabled = true;
		}

		/// <summary>
		/// 选中参照项后：显示参照项名称，可以添加
		/// </summary>
		/// <param name="result"></param>
		private void OnReferenceSelectComplete(object result)
		{
			this.selectedReference = ((PrileVex.AM.Reference.View.ReferenceViewModel)result).SelectedReference;
			this.txtReference.Text = this.selectedReference.referenceName;
			this.btnAddReferenceToFormula.IsEnabled = true;
		}

		#endregion
	}
}
