/*
 * Lets the user tick one or more management object types in a grid inside a modal RadWindow, with
 * the grid bound through the controller's view model. Checkbox events keep selectGldxlxList in
 * step with the ticked rows, and the search box swaps the grid's source for a filtered view of
 * gldxlxList. OK closes with DialogResult true only when at least one type is ticked, and Cancel
 * closes with false. The caller reads SelectGldxlxList from the Closed handler it passed to
 * ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Models.Rule;
using PrileVex.AM.Rule.Controller.Interface;

namespace PrileVex.AM.Rule.View
{
    public partial class SelectGldxlxView : UserControl
    {
        /// <summary>
        /// 查询公式综合维护控制器
        /// </summary>
        private readonly IQueryExpController controller;

        /// <summary>
        /// 选择的管理对象类型
        /// </summary>
        private List<GLDXLXEntity> selectGldxlxList;

        /// <summary>
        /// 对话框
        /// </summary>
        private RadWindow dialogWindow;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="controller">查询公式综合维护控制器</param>
        public SelectGldxlxView(IQueryExpController controller)
        {
            this.controller = controller;
            // The list is created before InitializeComponent so it already exists if a checkbox
            // handler runs while the controls load.
            this.selectGldxlxList = new List<GLDXLXEntity>();
            this.InitializeComponent();
            this.InitView();
        }

        /// <summary>
        /// 选择的管理对象类型
        /// </summary>
        public List<GLDXLXEntity> SelectGldxlxList
        {
            // Returns the live list rather than a copy, so it reflects any later ticking or
            // unticking.
            get { return this.selectGldxlxList; }
        }

        #region public 方法

        /// <summary>
        /// 显示弹出框
        /// </summary>
        /// <param name="selectGldxlxWindow_Closed">窗口关闭事件</param>
        public void ShowDialog(EventHandler<WindowClosedEventArgs> selectGldxlxWindow_Closed)
        {
            // The window is built once and reused by later calls, so the Closed handler is
            // attached only on the first call and a handler passed on a later call is ignored.
            if (this.dialogWindow == null)
            {
                this.dialogWindow = new RadWindow();
                this.dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                this.dialogWindow.WindowState = WindowState.Normal;

                this.dialogWindow.CanClose = true;
                this.dialogWindow.ResizeMode = ResizeMode.NoResize;
                this.dialogWindow.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                this.dialogWindow.Header = "选择管理对象类型";
                this.dialogWindow.Content = this;
                if (selectGldxlxWindow_Closed != null)
                {
                    this.dialogWindow.Closed += selectGldxlxWindow_Closed;
                }
            }
            
            this.dialogWindow.ShowDialog();
        }

        #endregion

        #region 初始化

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitView()
        {
            this.DataContext = this.controller.ViewModel;            
        }

        #endregion

        #region 控件事件

        //checkbox事件
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            GLDXLXEntity entity = ((sender as CheckBox).DataContext as GLDXLXEntity);
            // Removing an entity that is not in the list leaves the list unchanged.
            this.selectGldxlxList.Remove(entity);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            GLDXLXEntity entity = ((sender as CheckBox).DataContext as GLDXLXEntity);
            // Checked can fire again for a row that is already selected, so an entity already
            // in the list is not added twice.
            if (!this.selectGldxlxList.Contains(entity))
            {
                this.selectGldxlxList.Add(entity);
            }
        }

        //取消
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close(false);
        }

        //确认
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // With nothing ticked the prompt is shown and the window stays open.
            if (this.selectGldxlxList.Count == 0)
            {
                Dialogs.Prompt("请选择管理对象类型。", null);
                return;
            }

            this.Close(true);
        }

        //关闭窗口
        private void Close(bool dialogResult)
        {
            // The window is found from the visual tree rather than from the dialogWindow field,
            // and DialogResult is set before Close so the Closed handler can read it.
            RadWindow window = RadWindow.GetParentRadWindow(this);
            window.DialogResult = dialogResult;
            window.Close();
        }

        //搜索
        private void Key_TextChanged(object sender, TextChangedEventArgs e)
        {
            IEnumerable<GLDXLXEntity> list;
            // The key is trimmed, so whitespace-only input shows the full list; a non-empty key
            // keeps entities whose dxlxName contains it as a case-sensitive substring, e.g. key "
            // 01 " becomes "01" and matches a name like "A01".
            string key = this.txtKey.Text.Trim();
            if (key == string.Empty)
            {
                list = from entity in this.controller.ViewModel.gldxlxList.list select entity;
                this.gridProject.ItemsSource = list;
            }
            else
            {
                list = from entity in this.controller.ViewModel.gldxlxList.list
                           where entity.dxlxName.Contains(key)
                           select entity;
                this.gridProject.ItemsSource = list;
            }

            // Both queries are deferred, so Rebind makes the grid enumerate the new source against
            // the current contents of gldxlxList.
            this.gridProject.Rebind();
        }

        #endregion
    }
}
