/*
 * Code-behind for a dialog that edits a list-check expression: the user picks two query lists,
 * each of one of four kinds, pairs up to six fields to match rows between them, and builds a
 * formula from list fields, constants and operators. Which constructor is used sets the mode. The
 * expID one loads a stored list-check query as a condition and hides the verify, expression,
 * list-select and apply-range parts. The controller one edits the controller's current expression
 * together with its apply range. Picked queries go straight into ViewModel.CurListCheckQueryExp,
 * but list kinds and match rows are read back from the controls only when OK is pressed, and then
 * the input, condition and apply-range checks run before the hosting RadWindow closes. isInitState
 * keeps the selection-changed handlers quiet while a constructor sets the controls up.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using PrileVex.AM.Common.Dialog;
using PrileVex.AM.Common.Context;
using PrileVex.AM.Common.Enum;
using PrileVex.AM.CommonModule.Controller;
using PrileVex.AM.CommonModule.View;
using PrileVex.AM.Models;
using PrileVex.AM.Models.Common;
using PrileVex.AM.Models.Misc;
using PrileVex.AM.Models.Project.Audit;
using PrileVex.AM.Models.Rule;
using Expression = PrileVex.AM.Models.Rule.Expression;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Common.UnityModel.Control;
using System.Collections.Generic;
using System.Windows.Input;
using PrileVex.AM.ServiceProxy.Interface;
using PrileVex.AM.ServiceProxy;
using System.Xml.Linq;

namespace PrileVex.AM.Rule.View
{
    public partial class ExpListCheckEditView : UserControl
    {
        /// <summary>
        /// Element and attribute names used when parsing field-structure XML: each "field" element
        /// yields a name and a caption, and GetBindSource also reads dataType from it.
        /// </summary>
        private const string QueryResultStructureXMLColumn = "field";
        private const string QueryResultStructureXMLField = "name";
        private const string QueryResultStructureXMLCaption = "caption";
        private const string QueryResultStructureXMLDataType = "dataType";

        private const string QueryResultStructureXMLFields = "Fields";
        private const string QueryResultStructureXMLItem = "item";
        private const string QueryResultStructureXMLText = "text";

        /// <summary>
        /// All validation, item moves, the range dialog and rule-verify lookups go through this
        /// controller, which works on the same ViewModel instance as this view.
        /// </summary>
        private readonly IExpController controller;
        /// <summary>
        /// Loads a query expression by its expression id in condition mode, and the field-structure
        /// XML of a picked query in GetBindSource.
        /// </summary>
        private readonly IQueryExpService queryExpService;
        /// <summary>
        /// Supplies the layout XML of a query scheme, which GetSchemeBindSource turns into a field
        /// list.
        /// </summary>
        private readonly IQuerySchemeSetService schemeService;
        /// <summary>
        /// True while a constructor runs; the selection-changed handlers test it so that setting
        /// SelectedIndex during setup does not clear the restored query ids or rebind the list-type
        /// combos.
        /// </summary>
        private bool isInitState;

        /// <summary>
        /// In the expID constructor a new RuleViewModel is created and assigned to the controller;
        /// in the other it is taken from the passed controller, so in both modes the view and the
        /// controller share one instance.
        /// </summary>
        public IRuleViewModel ViewModel { get; set; }

        /// <summary>
        /// Set true only by the expID constructor; InitView hides the expression-level parts for
        /// it, and CheckInput and BtnOk_Click skip the expression and apply-range checks when it is
        /// true.
        /// </summary>
        private bool fIsForCondition;
        private ExpEditorView.ExpEditorViewWindowType windowType;
        /// <summary>
        /// The setter adjusts controls as well as storing the value: See disables the apply-range
        /// inputs and hides OK and the verify button, SaveAs shows the verify button, and Manager
        /// or any other value hides it. The stored value also makes child dialogs open read-only in
        /// See and decides in CheckRange whether the SaveAs checks run.
        /// </summary>
        public ExpEditorView.ExpEditorViewWindowType WindowType
        {
            get { return windowType; }
            set
            {
                windowType = value;
                switch (windowType)
                {
                    case ExpEditorView.ExpEditorViewWindowType.See:
                        this.rbApplayAll.IsEnabled = false;
                        this.rbApplaySpecial.IsEnabled = false;
                        this.chkApplySpecialCompany.IsEnabled = false;
                        this.chkApplySpecialRange.IsEnabled = false;
                        this.txtSpecialRange.IsEnabled = false;
                        this.dateStart.IsEnabled = false;
                        this.btnOk.Visibility = Visibility.Collapsed;
                        this.btnSelectVerify.Visibility = Visibility.Collapsed;
                        break;
                    case ExpEditorView.ExpEditorViewWindowType.SaveAs:
                        this.btnSelectVerify.Visibility = Visibility.Visible;
                        break;
                    case ExpEditorView.ExpEditorViewWindowType.Manager:
                    default:
                        this.btnSelectVerify.Visibility = Visibility.Collapsed;
                        break;
                }
            }
        }

        /// <summary>
        /// BtnBase_Click sets it true and BtnOther_Click false just before opening a dialog, and
        /// the close callback in ShowMgrView reads it to decide which side receives the picked
        /// query.
        /// </summary>
        bool isClickOnBase;//判断是第一个列表点击还是第二个列表点击

        /// <summary>
        /// Condition mode: loads the stored query expression by id and edits only its
        /// listCheckQueryExp. The formula list is replaced by a new empty one, and only the two
        /// list kinds are restored into the combos; match rows are not restored here, and the match
        /// tab is selected first.
        /// </summary>
        public ExpListCheckEditView(string expID)
        {
            isInitState = true;
            InitializeComponent();
            fIsForCondition = true;

            controller = new ExpController();
            ViewModel = new RuleViewModel();
            controller.ViewModel = ViewModel;
            queryExpService = new QueryExpService();
            schemeService = new QuerySchemeSetService();

            // The object returned here becomes the one the whole dialog edits, so every later
            // change lands on it.
            ViewModel.CurListCheckQueryExp = queryExpService.GetQueryExpByExpId(expID).listCheckQueryExp;
            ViewModel.CurListCheckQueryExp.checkConditionList = new PrileVex.RIA.Base.BO.Generic.BusinessDataSetObject<ListCheckConditionItem>();
            // A list constructed here rather than loaded from the service gets its listItemClass
            // assigned by hand.
            ViewModel.CurListCheckQueryExp.checkConditionList.listItemClass = "prilevex.ba.am.bo.rule.ListCheckConditionItem";
            // Setting the property runs its setter, so Manager hides the verify button before
            // InitView hides the other parts.
            WindowType = ExpEditorView.ExpEditorViewWindowType.Manager;
            InitView();

            // Runs while isInitState is still true, so setting the list-type combos does not fire
            // the handlers that would clear the query ids being restored.
            SetConditionSelect();
            tabListMatch.IsSelected = true;
            // DataContext is assigned after the ViewModel is fully prepared, so the bindings first
            // see the loaded values.
            this.DataContext = ViewModel;
            isInitState = false;
        }

        /// <summary>
        /// Expression mode: the controller and its ViewModel come from the caller.
        /// InitListCheckQueryExp either starts a new query or pushes a saved one into the controls,
        /// and the company picker is then filled from the current expression's company list.
        /// </summary>
        public ExpListCheckEditView(IExpController expController)
        {
            isInitState = true;
            InitializeComponent();
            fIsForCondition = false;
            InitView();


            controller = expController;
            ViewModel = controller.ViewModel;

            // Passing false leaves both special-range checkboxes disabled at first;
            // RbApplaySpecial_Checked enables them when the special option is picked.
            DisableSpecialRange(false);

            InitListCheckQueryExp();

            this.selectCompanyMainView.IsViewReadOnly = ViewModel.IsViewReadOnly;
            selectCompanyMainView.Init(CompanyDataSourceType.ShieldCompany, null, false, ViewModel.CurrentEditExpression.companyList, null);

            WindowType = ExpEditorView.ExpEditorViewWindowType.Manager;
            this.DataContext = ViewModel;
            // Starts on the base side until one of the list buttons sets it.
            isClickOnBase = false;
            // The services are created after InitListCheckQueryExp, which does not call them.
            queryExpService = new QueryExpService();
            schemeService = new QuerySchemeSetService();

            // The notice is shown when the expression carries companies but the picker reports
            // none selected after Init; SelectCompanyMainView_SelectionChanged hides it again on
            // the next selection change.
            if (this.selectCompanyMainView.SelectedCompanyNames.Count == 0 && ViewModel.CurrentEditExpression.companyList.list.Count > 0)
            {
                this.txtInfo.Visibility = Visibility.Visible;
            }
            isInitState = false;
        }

        /// <summary>
        /// Shows or hides the verify grid, expression grid, list-select tab and apply-range tab
        /// together according to fIsForCondition; it touches only controls, so it needs
        /// InitializeComponent to have run but not the controller.
        /// </summary>
        private void InitView()
        {
            if (fIsForCondition)
            {
                gridVerify.Visibility = Visibility.Collapsed;
                gridExp.Visibility = Visibility.Collapsed;
                tabListSelect.Visibility = Visibility.Collapsed;
                tabApplyRange.Visibility = Visibility.Collapsed;
            }
            else
            {
                gridVerify.Visibility = Visibility.Visible;
                gridExp.Visibility = Visibility.Visible;
                tabListSelect.Visibility = Visibility.Visible;
                tabApplyRange.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// A null queryExp means a new expression: a fresh QueryExp is created and its
        /// listCheckQueryExp becomes the edited object. The else branch does not assign
        /// CurListCheckQueryExp; it uses it as it stands and restores list kinds and match rows
        /// from it.
        /// </summary>
        private void InitListCheckQueryExp()
        {
            if (ViewModel.queryExp == null)
            {
                ViewModel.queryExp = new QueryExp();
                ViewModel.CurListCheckQueryExp = ViewModel.queryExp.listCheckQueryExp;
            }

            else
            {
                SetConditionSelect();
                SetConditionMatch();               
            }
        }

        /// <summary>
        /// Restores both list-kind combos from the stored type codes; GetConditionSelect does the
        /// reverse when OK is pressed.
        /// </summary>
        private void SetConditionSelect()
        {
            SetConditionSelectBase();
            SetConditionSelectOther();
        }

        /// <summary>
        /// Maps a QueryExpType code to a combo position: SchemeExp 0, VoucherExp 1, KMHZExp 2,
        /// MXZQueryExp 3. Any other code leaves the combo's selection unchanged.
        /// </summary>
        private void SetConditionSelectBase()
        {
            switch (ViewModel.CurListCheckQueryExp.conditionSelect.listTypeBase)
            {
                case (int)QueryExpType.SchemeExp:
                    this.cmbListTypeBase.SelectedIndex = 0;
                    break;
                case (int)QueryExpType.VoucherExp:
                    this.cmbListTypeBase.SelectedIndex = 1;
                    break;
                case (int)QueryExpType.KMHZExp:
                    this.cmbListTypeBase.SelectedIndex = 2;
                    break;
                case (int)QueryExpType.MXZQueryExp:
                    this.cmbListTypeBase.SelectedIndex = 3;
                    break;
            }
        }

        /// <summary>
        /// Same mapping as SetConditionSelectBase, applied to the second list's combo.
        /// </summary>
        private void SetConditionSelectOther()
        {
            switch (ViewModel.CurListCheckQueryExp.conditionSelect.listTypeOther)
            {
                case (int)QueryExpType.SchemeExp:
                    this.cmbListTypeOther.SelectedIndex = 0;
                    break;
                case (int)QueryExpType.VoucherExp:
                    this.cmbListTypeOther.SelectedIndex = 1;
                    break;
                case (int)QueryExpType.KMHZExp:
                    this.cmbListTypeOther.SelectedIndex = 2;
                    break;
                case (int)QueryExpType.MXZQueryExp:
                    this.cmbListTypeOther.SelectedIndex = 3;
                    break;
            }
        }

        /// <summary>
        /// Restores saved match rows: for row i, counting from 1, it checks chkBox i, binds cmbBase
        /// i and cmbOther i to the saved field lists and selects the saved indexes, which are
        /// stored as strings. With two saved indexes rows 1 and 2 are restored and rows 3 to 6 are
        /// left as they are.
        /// </summary>
        private void SetConditionMatch()
        {
            for (int i = 1; i < ViewModel.CurListCheckQueryExp.conditionMatch.listBaseIndex.list.Count + 1; i++)
            {
                CheckBox curChkChild = FindControlByName("chkBox" + i) as CheckBox;
                // Checking fires the row's handler, which enables the combos and selects index 0,
                // so the saved indexes have to be written after this line and after the
                // ItemsSource.
                curChkChild.IsChecked = true;

                RadComboBox curCmbParent = FindControlByName("cmbBase" + i) as RadComboBox;
                curCmbParent.ItemsSource = ViewModel.CurListCheckQueryExp.conditionMatch.listBaseBind.list;
                curCmbParent.SelectedIndex = Convert.ToInt32(ViewModel.CurListCheckQueryExp.conditionMatch.listBaseIndex.list[i - 1].value);

                RadComboBox curCmbChild = FindControlByName("cmbOther" + i) as RadComboBox;
                curCmbChild.ItemsSource = ViewModel.CurListCheckQueryExp.conditionMatch.listOtherBind.list;
                curCmbChild.SelectedIndex = Convert.ToInt32(ViewModel.CurListCheckQueryExp.conditionMatch.listOtherIndex.list[i - 1].value);
            }
        }

        /// <summary>
        /// The range text box stays disabled here because its text comes only from the range
        /// dialog. In a read-only view both checkboxes are disabled and the picker and range button
        /// are enabled only when the expression is not apply-all; otherwise the checkboxes follow
        /// isEnabled and the picker and range button follow their own checkbox, a null IsChecked
        /// counting as false.
        /// </summary>
        private void DisableSpecialRange(bool isEnabled)
        {
            this.txtSpecialRange.IsEnabled = false;

            if (ViewModel.IsViewReadOnly)
            {
                this.chkApplySpecialCompany.IsEnabled = false;
                this.chkApplySpecialRange.IsEnabled = false;
                this.selectCompanyMainView.IsEnabled = !ViewModel.CurrentEditExpression.isApplyAllComp;
                this.btnSelectRange.IsEnabled = !ViewModel.CurrentEditExpression.isApplyAllComp;
            }
            else
            {
                this.chkApplySpecialCompany.IsEnabled = isEnabled;
                this.selectCompanyMainView.IsEnabled = (bool)(this.chkApplySpecialCompany.IsChecked == true);
                this.chkApplySpecialRange.IsEnabled = isEnabled;
                this.btnSelectRange.IsEnabled = (bool)(this.chkApplySpecialRange.IsChecked == true);
            }
        }

        /// <summary>
        /// When the special option is not checked, both checkboxes are unchecked and the company
        /// list and range text are cleared, so GetApplyRange and ValidateSpecial find nothing left
        /// over from an earlier special setup.
        /// </summary>
        private void RbApplaySpecial_Checked(object sender, RoutedEventArgs e)
        {
            DisableSpecialRange((bool)this.rbApplaySpecial.IsChecked);
            if ((bool)this.rbApplaySpecial.IsChecked==false)
            {
                 this.chkApplySpecialCompany.IsChecked=false;
                ViewModel.CurrentEditExpression.companyList.list.Clear();
                 this.chkApplySpecialRange.IsChecked=false;
                 this.txtSpecialRange.Text = string.Empty;
            }
        }
   
        /// <summary>
        /// The company picker can be used only while its checkbox is checked.
        /// </summary>
        private void ChkApplySpecialCompany_Checked(object sender, RoutedEventArgs e)
        {
                selectCompanyMainView.IsEnabled = (bool)chkApplySpecialCompany.IsChecked;
        }
        
        /// <summary>
        /// The range button can be used only while the range checkbox is checked.
        /// </summary>
        private void ChkApplySpecialRange_Checked(object sender, RoutedEventArgs e)
        {
            btnSelectRange.IsEnabled = (bool)this.chkApplySpecialRange.IsChecked;    
        }
       
        /// <summary>
        /// Opens the controller's range dialog, read-only in See mode. The callback shows rangeDes
        /// only when the result is an ApplyRange; any other result leaves the text as it was, and
        /// ValidateSpecial treats empty text as no range set.
        /// </summary>
        private void BtnSelectRange_Click(object sender, RoutedEventArgs e)
        {
            bool isReadOnly = this.windowType == ExpEditorView.ExpEditorViewWindowType.See;
            controller.SetApplyRange(delegate(object arg)
                {
                    if (arg != null && arg is ApplyRange)
                    {
                        this.txtSpecialRange.Text = (arg as ApplyRange).rangeDes;
                    }
                }, isReadOnly);
        }

        /// <summary>
        /// 上移一项按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            //获取当前选中项
            ListCheckConditionItem curItem = (ListCheckConditionItem)this.lstCheckCondition.SelectedItem;

            // The reorder itself happens in the controller on the shared ViewModel; this handler
            // only keeps the same item selected afterwards.
            controller.MoveCheckItemUp((ListCheckConditionItem)this.lstCheckCondition.SelectedItem);

            //重新选中当前项
            this.lstCheckCondition.SelectedItem = curItem;
        }
        /// <summary>
        /// 下移一项按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            //获取当前选中项
            ListCheckConditionItem curItem = (ListCheckConditionItem)this.lstCheckCondition.SelectedItem;

            // Same as BtnMoveUp_Click with the controller moving the item one place down.
            controller.MoveCheckItemDown((ListCheckConditionItem)this.lstCheckCondition.SelectedItem);

            //重新选中当前项
            this.lstCheckCondition.SelectedItem = curItem;
        }
        /// <summary>
        /// 删除选中项按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteOne_Click(object sender, RoutedEventArgs e)
        {
            // Removal goes by the position that IndexOf finds, so a result of -1, meaning the item
            // is not in the list, removes nothing.
            ListCheckConditionItem tmpItem = (ListCheckConditionItem)this.lstCheckCondition.SelectedItem;
            int i = ViewModel.CurListCheckQueryExp.checkConditionList.list.IndexOf(tmpItem);
            if (i > -1)
            {
                ViewModel.CurListCheckQueryExp.checkConditionList.list.RemoveAt(i);
            }
        }
        /// <summary>
        /// 全部删除按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the formula items; the chosen lists and the match rows are not touched.
            ViewModel.CurListCheckQueryExp.checkConditionList.list.Clear();
        }

        /// <summary>
        /// 确定点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Control values are copied into the ViewModel first, because the checks that follow
            // read the ViewModel and not the controls. Any failed check returns and leaves the
            // dialog open.
            GetConditionSelect();
            GetConditionMatch();

            if (!CheckInput())
            {
                return;
            }

            //如果是定义为稽核表式，则赋值凭证稽核式的描述和公式
            if (!fIsForCondition)
            {
                // The apply range is gathered before it is validated, so the range checks read the
                // company list as picked now.
                GetApplyRange();

                // ValidateSpecial runs first; CheckRange can close the window itself through the
                // callback it hands to the controller.
                if (!ValidateSpecial() || !CheckRange(this.windowType))
                {
                    return;
                }
                // On success formula and expContent both take the expression name, the same values
                // FillExpContent writes on the callback path.
                ViewModel.CurrentEditExpression.formula = ViewModel.CurrentEditExpression.ExpName;
                ViewModel.CurrentEditExpression.expContent = ViewModel.CurrentEditExpression.ExpName;
                ViewModel.CurrentEditExpression.IsValidate = true;
            }
            (this.Parent as RadWindow).DialogResult = true;
            (this.Parent as RadWindow).Close();
        }

        /// <summary>
        /// Used by the callbacks in CheckRange and CheckApplyAllCompany, which close the window
        /// themselves and so never reach the end of BtnOk_Click.
        /// </summary>
        private void FillExpContent()
        {
            ViewModel.CurrentEditExpression.formula = ViewModel.CurrentEditExpression.ExpName;
            ViewModel.CurrentEditExpression.expContent = ViewModel.CurrentEditExpression.ExpName;
        }

        /// <summary>
        /// With special companies, the expression's companyList is rebuilt from clones of the
        /// picker's selection. With apply-all, the company list, applyRange and rangeId are
        /// cleared. When special is picked without the company checkbox, neither branch runs and
        /// the stored values stay as they are.
        /// </summary>
        private void GetApplyRange()
        {
            if ((bool)chkApplySpecialCompany.IsChecked)
            {
                ViewModel.CurrentEditExpression.companyList.list.Clear();
                foreach (Company curCompany in selectCompanyMainView.SelectedCompanys.list)
                {
                    ViewModel.CurrentEditExpression.companyList.list.Add((Company)curCompany.Clone());
                }
            }
            else if ((bool)rbApplayAll.IsChecked)
            {
                controller.ViewModel.CurrentEditExpression.companyList.list.Clear();
                controller.ViewModel.CurrentEditExpression.applyRange = null;
                controller.ViewModel.CurrentEditExpression.rangeId = string.Empty;
            }
        }

        /// <summary>
        /// 获取选择项
        /// </summary>
        private void GetConditionSelect()
        {
            GetConditionSelectBase();
            GetConditionSelectOther();
        }

        /// <summary>
        /// Reverse of SetConditionSelectBase: positions 0 to 3 map to SchemeExp, VoucherExp,
        /// KMHZExp and MXZQueryExp, and a position of -1 leaves the stored type unchanged.
        /// </summary>
        private void GetConditionSelectBase()
        {
            switch (this.cmbListTypeBase.SelectedIndex)
            {
                case 0:
                    ViewModel.CurListCheckQueryExp.conditionSelect.listTypeBase = (int)QueryExpType.SchemeExp;
                    break;
                case 1:
                    ViewModel.CurListCheckQueryExp.conditionSelect.listTypeBase = (int)QueryExpType.VoucherExp;
                    break;
                case 2:
                    ViewModel.CurListCheckQueryExp.conditionSelect.listTypeBase = (int)QueryExpType.KMHZExp;
                    break;
                case 3:
                    ViewModel.CurListCheckQueryExp.conditionSelect.listTypeBase = (int)QueryExpType.MXZQueryExp;
                    break;
            }
        }

        /// <summary>
        /// Same mapping for the second list's combo.
        /// </summary>
        private void GetConditionSelectOther()
        {
            switch (this.cmbListTypeOther.SelectedIndex)
            {
                case 0:
                    ViewModel.CurListCheckQueryExp.conditionSelect.listTypeOther = (int)QueryExpType.SchemeExp;
                    break;
                case 1:
                    ViewModel.CurListCheckQueryExp.conditionSelect.listTypeOther = (int)QueryExpType.VoucherExp;
                    break;
                case 2:
                    ViewModel.CurListCheckQueryExp.conditionSelect.listTypeOther = (int)QueryExpType.KMHZExp;
                    break;
                case 3:
                    ViewModel.CurListCheckQueryExp.conditionSelect.listTypeOther = (int)QueryExpType.MXZQueryExp;
                    break;
            }
        }


        /// <summary>
        /// 获取匹配条件
        /// </summary>
        private void GetConditionMatch()
        {
            // All four lists are cleared and rebuilt together so they stay parallel: entry k of
            // each belongs to the k-th checked row. Unchecked rows are skipped, so with rows 1 and
            // 3 checked each list holds two entries, taken from rows 1 and 3.
            ViewModel.CurListCheckQueryExp.conditionMatch.listFieldBase.list.Clear();
            ViewModel.CurListCheckQueryExp.conditionMatch.listFieldOther.list.Clear();
            ViewModel.CurListCheckQueryExp.conditionMatch.listBaseIndex.list.Clear();
            ViewModel.CurListCheckQueryExp.conditionMatch.listOtherIndex.list.Clear();

            // The six match rows are chkBox1 to chkBox6 with their combos, hence the bounds 1 to
            // 6.
            for (int i = 1; i < 7; i++)
            {
                CheckBox curChkChild = FindControlByName("chkBox" + i) as CheckBox;
                if (curChkChild.IsChecked == true)
                {
                    RadComboBox curCmbParent = FindControlByName("cmbBase" + i) as RadComboBox;
                    RadComboBox curCmbChild = FindControlByName("cmbOther" + i) as RadComboBox;

                    // The field names are what the expression matches on; the selected indexes are
                    // also kept, as strings, so that SetConditionMatch can restore the combos
                    // later.
                    StringBO s1 = new StringBO();
                    s1.value = (curCmbParent.SelectedItem as SchemeResultField).name;
                    ViewModel.CurListCheckQueryExp.conditionMatch.listFieldBase.list.Add(s1);

                    StringBO s2 = new StringBO();
                    s2.value = (curCmbChild.SelectedItem as SchemeResultField).name;
                    ViewModel.CurListCheckQueryExp.conditionMatch.listFieldOther.list.Add(s2); 

                    StringBO cache = new StringBO();
                    cache.value = curCmbParent.SelectedIndex.ToString();
                    ViewModel.CurListCheckQueryExp.conditionMatch.listBaseIndex.list.Add(cache);

                    StringBO cache2 = new StringBO();
                    cache2.value = curCmbChild.SelectedIndex.ToString();
                    ViewModel.CurListCheckQueryExp.conditionMatch.listOtherIndex.list.Add(cache2);
                }
            }
        }

        /// <summary>
        /// Scans only the direct children of gridConditionMatch and stops at the first CheckBox or
        /// RadComboBox whose Name equals the argument. The match-row controls therefore have to sit
        /// directly in that grid, and callers cast the result with "as".
        /// </summary>
        private DependencyObject FindControlByName(string aName)
        {
            int iCount = VisualTreeHelper.GetChildrenCount(this.gridConditionMatch);
            DependencyObject dpResult = null;
            for (int i = 0; i < iCount; i++)
            {
                dpResult = VisualTreeHelper.GetChild(this.gridConditionMatch, i);
                if (dpResult is CheckBox)
                {
                    if ((dpResult as CheckBox).Name == aName)
                    {
                        break;
                    }
                    continue;
                }
                if (dpResult is RadComboBox)
                {
                    if ((dpResult as RadComboBox).Name == aName)
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            return dpResult;
        }

        /// <summary>
        /// First runs the Manager-level checks. Only when those pass in SaveAs mode does it go
        /// further: a target verify must be chosen, that verify's expressions are fetched through
        /// the controller, and the special range and company checks, then the all-company date
        /// check, run against them.
        /// </summary>
        private bool CheckRange(ExpEditorView.ExpEditorViewWindowType expEditorViewWindowType)
        {
            bool result = true;
            if (!CheckRangeForManager(expEditorViewWindowType))
            {
                result = false;
            }
            else
            {
                if (expEditorViewWindowType == ExpEditorView.ExpEditorViewWindowType.SaveAs)
                {
                    if (string.IsNullOrEmpty(ViewModel.CurrentEditExpression.verifyId))
                    {
                        Dialogs.Prompt("请选择复制到其他非上级下发的稽核方法下。");
                        return false;
                    }
                    Expression curExp = ViewModel.CurrentEditExpression;
                    // The begin date goes to the controller as text in the yyyy-MM-dd pattern, as
                    // in every other date check in this view.
                    string strWiseDate = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                    RuleVerify rv = controller.GetRuleVerify(curExp.verifyId);

                    PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Expression> curExpList = controller.GetExpressionList(rv);

                    // CheckSpecialRangeOrCompany returns true when either check fails, so true
                    // here means stop.
                    if (CheckSpecialRangeOrCompany(curExp, curExpList))
                    {
                        result = false;
                    }
                    else
                    {
                        result = controller.CheckExpApplyDateByAllCompany(curExpList, strWiseDate,
                           delegate(object isClick)
                           {
                               FillExpContent();
                               ViewModel.CurrentEditExpression.IsValidate = true;
                               (this.Parent as RadWindow).DialogResult = true;
                               (this.Parent as RadWindow).Close();
                           });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// CheckApply and CheckApplyAllCompany run in Manager mode, or in any mode when the
        /// expression belongs to the verify selected in the tree. Otherwise, for example in SaveAs
        /// into another verify, this passes and the SaveAs branch of CheckRange does the checking.
        /// </summary>
        private bool CheckRangeForManager(ExpEditorView.ExpEditorViewWindowType expEditorViewWindowType)
        {
            if (expEditorViewWindowType == ExpEditorView.ExpEditorViewWindowType.Manager
                || ViewModel.CurrentEditExpression.verifyId == ViewModel.CurrentTreeNodeRuleVerify.verifyId)
            {
                //适用特定情况检查

                //适用特定范围检查

                //适用特定单位检查
                if (!CheckApply()
                        || !CheckApplyAllCompany())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when at least one of the range and company checks fails.
        /// </summary>
        private bool CheckSpecialRangeOrCompany(Expression curExp, PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Expression> curCheckExpList)
        {
            return (!CheckApplySpecialRange(curExp, curCheckExpList) || !CheckApplySpecialCompany(curExp, curCheckExpList));
        }

        /// <summary>
        /// Compares against the ViewModel's ExpressionList when editing in the main form, otherwise
        /// against CurrentEditRuleVerify's expressions. It passes at once when the expression is
        /// not apply-all, the list is null or empty, or the expression is Unchanged. A Modified
        /// expression is checked locally by CheckApplyAllComp; any other state, such as New, goes
        /// to the controller's date check with a callback that fills the content and closes the
        /// window.
        /// </summary>
        private bool CheckApplyAllCompany()
        {
            Expression curExp = ViewModel.CurrentEditExpression;
            PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Expression> curExpList = null;
            if (controller.IsEditInMainForm())
            {
                curExpList = ViewModel.ExpressionList;
            }
            else //是保存到其他非上级下发的稽核方法下
            {
                curExpList = ViewModel.CurrentEditRuleVerify.expressionList;
            }
            int curState = curExp.bod.state;
            if (!curExp.isApplyAllComp || (curExpList == null || curExpList.list.Count == 0) || (curState == (int)PrileVex.RIA.Base.BO.BOState.Unchanged))
            {
                return true;
            }
            else
            {
                if (curState == (int)PrileVex.RIA.Base.BO.BOState.Modified)
                {
                    return CheckApplyAllComp(curExp, curExpList);
                }
                else
                {
                    string strWiseDate = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                    return controller.CheckExpApplyDateByAllCompany(curExpList, strWiseDate,
                        delegate(object isClick)
                        {
                            FillExpContent();
                            ViewModel.CurrentEditExpression.IsValidate = true;
                            (this.Parent as RadWindow).DialogResult = true;
                            (this.Parent as RadWindow).Close();
                        });
                }
            }
        }

        /// <summary>
        /// Skips the expression itself by expId and fails on the first other expression with the
        /// same begin date and the same apply-all flag, prompting with that expression's content.
        /// Two expressions with the same flag and begin date conflict; a different begin day passes
        /// here.
        /// </summary>
        private bool CheckApplyAllComp(Expression curExp, PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Expression> curExpList)
        {
            foreach (Expression exp in curExpList.list)
            {
                if (exp.expId.Equals(curExp.expId))
                {
                    continue;
                }
                else if(exp.applyBeginDate == curExp.applyBeginDate && exp.isApplyAllComp == curExp.isApplyAllComp)
                {
                    string dateStr = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                    Dialogs.Prompt("该适用范围下已经存在启用时间大于等于[" + dateStr + "]的表达式" + exp.expContent);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies only to special-apply expressions with a non-empty list to compare against.
        /// curCheckExpList is constructed with curExpList as its argument; then for a New
        /// expression every listed expression is added, for a Modified one every expression except
        /// itself, and for other states none. The range and company checks then run against that
        /// list.
        /// </summary>
        private bool CheckApply()
        {
            Expression curExp = ViewModel.CurrentEditExpression;
            PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Expression> curExpList = null;
            if (controller.IsEditInMainForm())
            {
                curExpList = ViewModel.ExpressionList;
            }
            else//是保存到其他非上级下发的稽核方法下
            {
                curExpList = ViewModel.CurrentEditRuleVerify.expressionList;
            }

            bool isExpListEmpty = (curExpList == null || curExpList.list.Count == 0);
            if (!curExp.isApplySpecial || isExpListEmpty)
            {
                return true;
            }
            else
            {
                int curState = curExp.bod.state;
                PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Expression> curCheckExpList = new PrileVex.RIA.Base.BO.Generic.BusinessDataSetObject<Expression>(curExpList);
                foreach (Expression exp in curExpList.list)
                {
                    if (curState == (int)PrileVex.RIA.Base.BO.BOState.New
                        || (curState == (int)PrileVex.RIA.Base.BO.BOState.Modified && !exp.expId.Equals(curExp.expId)))//新增或者修改但是不是当前修改的自己
                    {
                        curCheckExpList.list.Add(exp);
                    }
                }
                return CheckApplySpecialRange(curExp, curCheckExpList) && CheckApplySpecialCompany(curExp, curCheckExpList);
            }
        }

        /// <summary>
        /// Passes unless isApplySpecialCompany is set; then the controller checks the formatted
        /// begin date against the given expressions for the expression's companies.
        /// </summary>
        private bool CheckApplySpecialCompany(Expression curExp, PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Expression> curExpList)
        {
            if (curExp.isApplySpecialCompany)
            {
                string strWiseDate = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Company> comanyList = curExp.companyList;
                return controller.CheckExpApplyDateByCompany(curExpList, strWiseDate, comanyList);
            }
            return true;
        }

        /// <summary>
        /// Passes unless isApplySpecialRange is set; then the controller checks the given
        /// expressions by rangeId and the formatted begin date.
        /// </summary>
        private bool CheckApplySpecialRange(Expression curExp, PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Expression> curExpList)
        {
            PrileVex.RIA.Base.BO.Generic.IBusinessDataSetObject<Company> comList = ViewModel.CurrentEditExpression.companyList;
            if (curExp.isApplySpecialRange)
            {
                string strWiseDate = curExp.applyBeginDate.ToString("yyyy-MM-dd");
                string rangeId = curExp.rangeId;
                return controller.CheckExpApplyRangeByRangeId(curExpList, strWiseDate, rangeId);
            }
            return true;
        }

      

        //创建特定范围 特定情况 特定单位
        private bool ValidateSpecial()
        {
            // Applies only when the special option is picked. The three checks are not chained, so
            // several prompts can appear in a row and any failure makes the result false. The
            // company check also copies the picker's selection into companyList, and picking
            // special with neither checkbox checked fails.
            bool result = true;
            if ((bool)this.rbApplaySpecial.IsChecked == true)
            {
                if ((bool)chkApplySpecialCompany.IsChecked == true)
                {
                    result = CheckSpecialCompany();
                }
                //条件范围
                if ((bool)chkApplySpecialRange.IsChecked == true)
                {
                    if (txtSpecialRange.Text == string.Empty)
                    {
                        Dialogs.Prompt("请设置适用特定范围。");
                        result = false;
                    }
                }
                if (chkApplySpecialCompany.IsChecked == false && chkApplySpecialRange.IsChecked == false)
                {
                    Dialogs.Prompt("至少设置一项适用特定情况。");
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds companyList from clones of the picker's selection, the same way GetApplyRange
        /// does, and fails with a prompt when the result is empty.
        /// </summary>
        private bool CheckSpecialCompany()
        {
            ViewModel.CurrentEditExpression.companyList.list.Clear();
            foreach (Company curCompany in selectCompanyMainView.SelectedCompanys.list)
            {
                ViewModel.CurrentEditExpression.companyList.list.Add((Company)curCompany.Clone());
            }
            if (ViewModel.CurrentEditExpression.companyList.list.Count == 0)
            {
                Dialogs.Prompt("请设置适用特定单位。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// In expression mode the checks form an else-if chain, so only the first failing one
        /// prompts: verify, name, missing start date, duplicate name, then date validity. The
        /// condition checks run only when these pass, because of the short-circuit &amp;&amp;
        /// below; in condition mode they are the only checks.
        /// </summary>
        private bool CheckInput()
        {
            bool isPass = true;
            if (!fIsForCondition)
            {
                Expression curExp = ViewModel.CurrentEditExpression;
                if (!ValidateCurVerify(curExp))
                {
                    isPass = false;
                }
                else if (String.IsNullOrWhiteSpace(ViewModel.CurrentEditExpression.ExpName))
                {
                    Dialogs.Prompt("请输入表达式名称。");
                    isPass = false;
                }
                else if (this.dateStart.DateTimeText == null)
                {
                    Dialogs.Prompt("启用日期不能为空！");
                    isPass = false;
                }
                //表达式名称合法性
                else if (!controller.ValidateExpName(curExp) || !controller.ValidateExpNameInModifyForm(curExp))
                {
                    Dialogs.Prompt("已存在同名表达式，请重新设置表达式名。");
                    isPass = false;
                }
                //启用日期
                else if (!this.isTimeValid)
                {
                    Dialogs.Prompt("请设置有效的启用时间");
                    this.dateStart.Focus();
                    isPass = false;
                }
            }

            isPass = isPass && ValidConditionSet();
            return isPass;
        }

        /// <summary>
        /// Checks in this order: both query ids set, then ValidConditionSelect, then the match
        /// rows, then the controller's formula check, which runs only when the formula has items.
        /// The first failure prompts and the rest are skipped.
        /// </summary>
        private bool ValidConditionSet()
        {
            bool result = true;
            if (string.IsNullOrEmpty(ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdBase)
                        || string.IsNullOrEmpty(ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdOther))
            {
                // The prompt's close callback selects the list-select tab, where the missing query
                // is picked.
                Dialogs.Prompt("请选择参与核对的列表。", (object e, WindowClosedEventArgs o) => { this.tabListSelect.IsSelected = true; });
                result = false;
            }
            else if (!ValidConditionSelect())
            {
                result = false;
            }
            else if (!ValidConditionMatch())
            {
                result = false;
            }
            else if (ViewModel.CurListCheckQueryExp.checkConditionList.list.Count > 0)
            {
                if (!controller.CheckFormulaOfListCheck())
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Besides the empty check, rejects the same query id on both sides; the ids are compared
        /// as strings.
        /// </summary>
        private bool ValidConditionSelect()
        {
            if (string.IsNullOrEmpty(ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdBase)
                        || string.IsNullOrEmpty(ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdOther))
            {
                Dialogs.Prompt("请选择参与核对的列表。", (object e, WindowClosedEventArgs o) => { this.tabListSelect.IsSelected = true; });
                return false;
            }

            else if (ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdBase
                == ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdOther)
            {
                Dialogs.Prompt("列表一与列表二的查询条件不可相同。", (object e, WindowClosedEventArgs o) => { this.tabListSelect.IsSelected = true; });
                return false;
            }
            return true;
        }
        /// <summary>
        /// A formula with items needs at least one match row. The checked states of rows 1 to 6 are
        /// then read into positions 0 to 5, and a checked row after an unchecked one fails. No
        /// checked rows together with an empty formula passes.
        /// </summary>
        private bool ValidConditionMatch()
        {
            if (ViewModel.CurListCheckQueryExp.conditionMatch.listFieldBase.list.Count == 0
                && ViewModel.CurListCheckQueryExp.checkConditionList.list.Count > 0)
            {
                Dialogs.Prompt("请设置列表匹配条件。", (object e, WindowClosedEventArgs o) => { this.tabListMatch.IsSelected = true; });
                return false;
            }

            List<bool> lstValid = new List<bool>();
            for (int i = 1; i < 7; i++)
            {
                lstValid.Add((bool)(FindControlByName("chkBox" + i) as CheckBox).IsChecked);
            }

            // Walks back from the last row: with rows 1, 2 and 4 checked, i = 3 finds lstValid[3]
            // true and lstValid[2] false and fails.
            for (int i = 5; i > 0; i--)
            {
                if (lstValid[i] && !lstValid[i - 1])
                {
                    Dialogs.Prompt("匹配条件必须从第一个开始，且连续设置。请重新设置。", (object e, WindowClosedEventArgs o) => { this.tabListMatch.IsSelected = true; });
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 判断当前稽核表式是否可以修改稽核方式
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        private bool ValidateCurVerify(Expression exp)
        {
            // When IsFirstDataCenter is true this always passes; otherwise an empty verifyName
            // fails with a prompt, and BtnSelectVerify is the handler that fills it.
            bool result = true;
            if (!SystemContextProxy.Instance.IsFirstDataCenter)
            {
                if (exp.verifyName.Equals(string.Empty))
                {
                    Dialogs.Prompt("请选择复制到其他非上级下发的稽核方法下。");
                    result = false;
                }

            }
            return result;
        }

        /// <summary>
        /// Closes the hosting RadWindow with DialogResult false; changes already written directly
        /// to the ViewModel, such as picked queries or formula items, are not rolled back here.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as RadWindow).DialogResult = false;
            (this.Parent as RadWindow).Close();
        }

        /// <summary>
        /// Starts true, so a start date that never lost focus is accepted by CheckInput as long as
        /// its text is not null.
        /// </summary>
        bool isTimeValid = true;
        private void DateStart_LostFocus(object sender, RoutedEventArgs e)
        {
            // StringUtil.IsValidDate decides, and CheckInput reads the flag on OK.
            if (!StringUtil.IsValidDate(this.dateStart.DateTimeText))
            {
                isTimeValid = false;
            }
            else
            {
                isTimeValid = true;
            }
        }

        /// <summary>
        /// 按钮运算符点击时运算符读取到双亲界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpera_Click(object sender, RoutedEventArgs e)
        {
            // Reads e.OriginalSource, so it serves any RadButton inside the element it is attached
            // to; clicks from other sources are ignored. The operator text is taken from the
            // clicked button's tooltip.
            if (e.OriginalSource is RadButton)
            {
                string strConditionOpera = ((e.OriginalSource as RadButton).GetValue(ToolTipService.ToolTipProperty)).ToString();
                ListCheckConditionItem condition = new ListCheckConditionItem();
                // Formula item types used in this view: 1 a field of list one, 2 a field of list
                // two, 3 a constant, 4 an operator.
                condition.fieldType = 4;
                condition.fieldCaption = strConditionOpera;
                condition.fieldComment = strConditionOpera;

                ViewModel.CurListCheckQueryExp.checkConditionList.list.Add(condition);
            }
        }

        #region 新增条件方法
        
        /// <summary>
        /// 获取查询方案绑定资源
        /// </summary>
        /// <param name="schemeId"></param>
        private PrileVex.RIA.Base.BO.Generic.BusinessDataSetObject<SchemeResultField> GetSchemeBindSource(string schemeId)
        {
            // Loads the scheme's layout XML and turns each "field" element, at any depth, into a
            // SchemeResultField with name and caption. An empty XML gives an empty list. A parse
            // error or a field missing either attribute is caught and prompted, and the fields
            // read before it stay in the result.
            var tempMatch = new PrileVex.RIA.Base.BO.Generic.BusinessDataSetObject<SchemeResultField>();
            string xmlStr = schemeService.GetQueryLayoutXMLBySchemeID(schemeId); 

            try
            {
                if (!string.IsNullOrEmpty(xmlStr))
                {
                    XDocument doc = XDocument.Parse(xmlStr);
                    XElement element;
                    foreach (var xn in doc.Descendants(QueryResultStructureXMLColumn))
                    {
                        element = xn;
                        SchemeResultField item = new SchemeResultField();
                        item.name = element.Attribute(QueryResultStructureXMLField).Value;
                        item.caption = element.Attribute(QueryResultStructureXMLCaption).Value;
                        tempMatch.list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // The prompt includes the raw XML text to show what was being parsed.
                Dialogs.Prompt("列表型稽核结果列头解析出错。" + ex.Message + "参数：" + xmlStr);
            }
            return tempMatch;
        }

        /// <summary>
        /// 打开添加条件界面对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnBase_Click(object sender, RoutedEventArgs e)
        {
            // Opens the picker that fits the base list kind: scheme conditions at 0, a voucher
            // query at 1, and the shared manager view for KMHZ at 2 and MXZ at 3; a combo at -1
            // opens nothing. On OK the chosen id and name go to the base side and its field list
            // is rebuilt, and RefreshConMatchBind resets all match rows and the formula.
            isClickOnBase = true;
            switch (this.cmbListTypeBase.SelectedIndex)
            {
                case 0:
                    {
                        QueryConditionSetView view = new QueryConditionSetView(windowType == ExpEditorView.ExpEditorViewWindowType.See);
                        Dialogs.ShowModelDialog(view, "稽核查询条件",
                        delegate(object senderx, WindowClosedEventArgs ex)
                        {
                            if (ex.DialogResult == true)
                            {
                                ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdBase = view.SelectedSchemeCondition.querySchemeId;
                                ViewModel.CurListCheckQueryExp.conditionSelect.queryBaseName = view.SelectedSchemeCondition.schemeName;
                                // Scheme lists take their fields from the scheme layout, and
                                // voucher lists from the fixed list in GetPZBindSource.
                                ViewModel.CurListCheckQueryExp.conditionMatch.listBaseBind = GetSchemeBindSource(view.SelectedSchemeCondition.querySchemeId);
                                this.RefreshConMatchBind();
                            }
                        });
                        break;
                    }

                case 1:
                    {
                        QueryExpView viewPZQuery = new QueryExpView(windowType == ExpEditorView.ExpEditorViewWindowType.See);
                        Dialogs.ShowModelDialog(viewPZQuery, "凭证查询条件",
                            delegate(object senderx, WindowClosedEventArgs ex)
                            {
                                if (ex.DialogResult == true)
                                {
                                    ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdBase = viewPZQuery.SelectedQueryExp.queryExpId;
                                    ViewModel.CurListCheckQueryExp.conditionSelect.queryBaseName = viewPZQuery.SelectedQueryExp.queryExpName;
                                    ViewModel.CurListCheckQueryExp.conditionMatch.listBaseBind = GetPZBindSource();
                                    this.RefreshConMatchBind();
                                }
                            }); 
                        break;
                    }

                case 2:
                    {
                        ShowMgrView("科目汇总查询条件", new KMHZCatalogHandler(), new KMHZQueryHandler());
                        break;
                    }

                case 3:
                    {
                        ShowMgrView("明细帐查询条件", new MXZCatalogHandler(), new MXZQueryHandler());
                        break;
                    }
            }
        }
        /// <summary>
        /// 加载匹配条件绑定资源
        /// </summary>
        private void RefreshConMatchBind()
        {
            // Unchecking each row fires its handler, which sets both combos to -1 and disables
            // them; the combos then offer the fields of the lists now picked. The formula list is
            // cleared as well, because its items name fields of the list that was just replaced.
            for (int i = 1; i < 7; i++)
            {
                CheckBox curChkChild = FindControlByName("chkBox" + i) as CheckBox;
                curChkChild.IsChecked = false;
                (FindControlByName("cmbBase" + i) as RadComboBox).ItemsSource = ViewModel.CurListCheckQueryExp.conditionMatch.listBaseBind.list;
                (FindControlByName("cmbOther" + i) as RadComboBox).ItemsSource = ViewModel.CurListCheckQueryExp.conditionMatch.listOtherBind.list;
            }
            ViewModel.CurListCheckQueryExp.checkConditionList.list.Clear();
        }

        /// <summary>
        /// One manager dialog serves both sides; isClickOnBase, set by the button handler just
        /// before, decides whether the result fills the base or the other id, name and field list.
        /// </summary>
        private void ShowMgrView(string title,
            PrileVex.AM.CommonModule.Controller.Interface.ICatalogHandler catalogHandler,
            PrileVex.AM.CommonModule.Controller.Interface.IQueryHandler queryHandler)
        {
            QueryExpMgrView view = new QueryExpMgrView(catalogHandler, queryHandler, windowType == ExpEditorView.ExpEditorViewWindowType.See);
            Dialogs.ShowModelDialog(view, title,
                delegate(object sender, WindowClosedEventArgs e)
                {
                    if (e.DialogResult == true)
                    {
                        if (isClickOnBase)
                        {
                            ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdBase = view.SelectedQueryExp.queryExpId;
                            ViewModel.CurListCheckQueryExp.conditionSelect.queryBaseName = view.SelectedQueryExp.queryExpName;
                            ViewModel.CurListCheckQueryExp.conditionMatch.listBaseBind = GetBindSource(view.SelectedQueryExp.queryExpId);
                            this.RefreshConMatchBind();
                        }
                        else
                        {
                            ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdOther = view.SelectedQueryExp.queryExpId;
                            ViewModel.CurListCheckQueryExp.conditionSelect.queryOtherName = view.SelectedQueryExp.queryExpName;
                            ViewModel.CurListCheckQueryExp.conditionMatch.listOtherBind = GetBindSource(view.SelectedQueryExp.queryExpId);
                            this.RefreshConMatchBind();
                        }
                    }
                });
        }

        /// <summary>
        /// 获取查询绑定资源
        /// </summary>
        /// <param name="queryExpId"></param>
        private PrileVex.RIA.Base.BO.Generic.BusinessDataSetObject<SchemeResultField> GetBindSource(string queryExpId)
        {
            // Unlike GetSchemeBindSource, it reads the XML stored on the query expression, also
            // copies dataType, and catches nothing, so a parse error or a missing name, caption or
            // dataType attribute ends in an exception thrown from this method.
            var tempMatch = new PrileVex.RIA.Base.BO.Generic.BusinessDataSetObject<SchemeResultField>();
            string xmlStr = queryExpService.GetQueryExpById(queryExpId).fieldStructureXml;
            if (!string.IsNullOrEmpty(xmlStr))
            {
                XDocument doc = XDocument.Parse(xmlStr);
                XElement element;
                foreach (var xn in doc.Descendants(QueryResultStructureXMLColumn))
                {
                    element = xn;
                    SchemeResultField item = new SchemeResultField();
                    item.name = element.Attribute(QueryResultStructureXMLField).Value;
                    item.caption = element.Attribute(QueryResultStructureXMLCaption).Value;
                    item.FieldDataType = element.Attribute(QueryResultStructureXMLDataType).Value;
                    tempMatch.list.Add(item);
                }
            }
            return tempMatch;
        }
        /// <summary>
        /// 添加条件单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOther_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of BtnBase_Click for the second list: the same four kinds, with results going
            // to the Other id, name and field list.
            isClickOnBase = false;
            switch (this.cmbListTypeOther.SelectedIndex)
            {
                case 0:
                    {
                        QueryConditionSetView view = new QueryConditionSetView(windowType == ExpEditorView.ExpEditorViewWindowType.See);
                        Dialogs.ShowModelDialog(view, "稽核查询条件",
                        delegate(object senderx, WindowClosedEventArgs ex)
                        {
                            if (ex.DialogResult == true)
                            {
                                ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdOther = view.SelectedSchemeCondition.querySchemeId;
                                ViewModel.CurListCheckQueryExp.conditionSelect.queryOtherName = view.SelectedSchemeCondition.schemeName;
                                ViewModel.CurListCheckQueryExp.conditionMatch.listOtherBind = GetSchemeBindSource(view.SelectedSchemeCondition.querySchemeId);
                                this.RefreshConMatchBind();
                            }
                        });
                        break;
                    }

                case 1:
                    {
                        QueryExpView viewPZQuery = new QueryExpView(windowType == ExpEditorView.ExpEditorViewWindowType.See);
                        Dialogs.ShowModelDialog(viewPZQuery, "凭证查询条件",
                        delegate(object senderx, WindowClosedEventArgs ex)
                            {
                                if (ex.DialogResult == true)
                                {
                                    ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdOther = viewPZQuery.SelectedQueryExp.queryExpId;
                                    ViewModel.CurListCheckQueryExp.conditionSelect.queryOtherName = viewPZQuery.SelectedQueryExp.queryExpName;
                                    ViewModel.CurListCheckQueryExp.conditionMatch.listOtherBind = GetPZBindSource();
                                    this.RefreshConMatchBind();
                                }
                            });
                        break;
                    }

                case 2:
                    {
                        ShowMgrView("科目汇总查询条件", new KMHZCatalogHandler(), new KMHZQueryHandler());
                        break;
                    }

                case 3:
                    {
                        ShowMgrView("明细帐查询条件", new MXZCatalogHandler(), new MXZQueryHandler());
                        break;
                    }
            }
        }

        /// <summary>
        /// The voucher field list is fixed: the XML is built in code and parsed like the others,
        /// giving thirteen fields in the order written.
        /// </summary>
        private PrileVex.RIA.Base.BO.Generic.BusinessDataSetObject<SchemeResultField> GetPZBindSource()
        {
            var tempMatch = new PrileVex.RIA.Base.BO.Generic.BusinessDataSetObject<SchemeResultField>();
            string xmlStr =
                new StringBuilder()
                .Append("<dataColumn>")
                .Append("<field name=\"billYear\" caption=\"凭证年\"/><field name=\"billDate\" caption=\"凭证日期\"/>")
                .Append("<field name=\"groupNo\" caption=\"集团编号\"/><field name=\"mainFlag\" caption=\"主辅标志\"/>")
                .Append("<field name=\"summary\" caption=\"摘要\"/><field name=\"kmName\" caption=\"科目名称\"/>")
                .Append("<field name=\"gldxName\" caption=\"管理对象\"/><field name=\"fltxName\" caption=\"业务分类体系\"/>")
                .Append("<field name=\"jfMoney\" caption=\"借方金额\"/><field name=\"dfMoney\" caption=\"货方金额\"/>")
                .Append("<field name=\"billUserName\" caption=\"制证人\"/><field name=\"compId\" caption=\"机构ID\"/>")
                .Append("<field name=\"userCode\" caption=\"用户代码\"/></dataColumn>").ToString();
            if (!string.IsNullOrEmpty(xmlStr))
            {
                XDocument doc = XDocument.Parse(xmlStr);
                XElement element;
                // Descendants finds "field" at any depth; here the fields sit directly under
                // dataColumn.
                foreach (var xn in doc.Descendants(QueryResultStructureXMLColumn))
                {
                    element = xn;
                    SchemeResultField item = new SchemeResultField();
                    item.name = element.Attribute(QueryResultStructureXMLField).Value;
                    item.caption = element.Attribute(QueryResultStructureXMLCaption).Value;
                    tempMatch.list.Add(item);
                }
            }

            return tempMatch;
        }
        /// <summary>
        /// 切换列表选择选项时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rtcExp_PreviewSelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Outside construction, leaving the list-select tab is blocked while either query id
            // is empty or both ids are equal, by marking the event handled. Moves away from other
            // tabs are not checked.
            if (!isInitState)
            {
                if (e.RemovedItems[0] as RadTabItem == this.tabListSelect)
                {
                    if (string.IsNullOrEmpty(ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdBase)
                        || string.IsNullOrEmpty(ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdOther))
                    {
                        Dialogs.Prompt("请设置列表选择条件。");
                        e.Handled = true;
                    }
                    else if (ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdBase == ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdOther)
                    {
                        Dialogs.Prompt("列表一与列表二的查询条件不可相同。");
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Changing the list kind drops the chosen base query, so ValidConditionSet fails until a
        /// query of the new kind is picked; the base field list and match rows stay until then.
        /// </summary>
        private void cmbListTypeBase_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!isInitState)
            {
                ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdBase = string.Empty;
                ViewModel.CurListCheckQueryExp.conditionSelect.queryBaseName = string.Empty;
            }
        }

        /// <summary>
        /// Same as the base handler for the second list's id and name.
        /// </summary>
        private void cmbListTypeOther_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!isInitState)
            {
                ViewModel.CurListCheckQueryExp.conditionSelect.queryExpIdOther = string.Empty;
                ViewModel.CurListCheckQueryExp.conditionSelect.queryOtherName = string.Empty;
            }
        }

        /// <summary>
        /// Builds one formula item from the inputs and appends it. In list mode cmbListType 0 gives
        /// fieldType 1 and 1 gives fieldType 2, with the field's name and caption. In constant mode
        /// the trimmed text must parse as a decimal: "12.5" passes and becomes a fieldType 3 item,
        /// while "abc" prompts and adds nothing.
        /// </summary>
        private void BtnAddConditionItem_Click(object sender, RoutedEventArgs e)
        {
            ListCheckConditionItem condition = new ListCheckConditionItem();
            decimal d;
            if ((bool)this.rbList.IsChecked)
            {
                if (this.cmbListType.SelectedIndex == 0)
                {
                    condition.fieldType = 1;
                    condition.fieldName = (this.cmbListField.SelectedItem as SchemeResultField).name;
                    condition.fieldCaption = (this.cmbListField.SelectedItem as SchemeResultField).caption;
                    // The comment pairs the list name with the field caption, so fields of the two
                    // lists with the same caption read differently in the formula.
                    condition.fieldComment = ViewModel.CurListCheckQueryExp.conditionSelect.queryBaseName + ":" + (this.cmbListField.SelectedItem as SchemeResultField).caption;
                }
                else if (this.cmbListType.SelectedIndex == 1)
                {
                    condition.fieldType = 2;
                    condition.fieldName = (this.cmbListField.SelectedItem as SchemeResultField).name;
                    condition.fieldCaption = (this.cmbListField.SelectedItem as SchemeResultField).caption;
                    condition.fieldComment = ViewModel.CurListCheckQueryExp.conditionSelect.queryOtherName + ":" + (this.cmbListField.SelectedItem as SchemeResultField).caption;
                }
            }
            else if ((bool)this.rbConst.IsChecked)
            {
                if (string.IsNullOrWhiteSpace(txtConst.Text))
                {
                    Dialogs.Prompt("请输入常数。");
                    return;
                }
                else
                {
                    string strD = txtConst.Text.Trim();
                    txtConst.Text = strD;
                    try
                    {
                        // The parsed value is used only as a check; the item keeps the trimmed
                        // text. decimal.Parse follows the current culture's number format.
                        d = decimal.Parse(strD);
                    }
                    catch
                    {
                        Dialogs.Prompt(strD + " 不是一个有效的常数。");
                        return;
                    }
                    condition.fieldType = 3;
                    condition.fieldCaption = txtConst.Text;
                    condition.fieldComment = "常数:" + txtConst.Text;
                }
            }
            ViewModel.CurListCheckQueryExp.checkConditionList.list.Add(condition);
        }

        /// <summary>
        /// Row pattern shared by rows 1 to 6: checking enables both combos and selects their first
        /// field, unchecking disables them and sets the selection to -1. GetConditionMatch reads
        /// SelectedItem only for checked rows.
        /// </summary>
        private void chkBox1_Checked(object sender, RoutedEventArgs e)
        {
            cmbBase1.IsEnabled = (bool)chkBox1.IsChecked;
            cmbOther1.IsEnabled = (bool)chkBox1.IsChecked;

            if ((bool)chkBox1.IsChecked)
            {
                cmbBase1.SelectedIndex = 0;
                cmbOther1.SelectedIndex = 0;
            }
            else
            {
                cmbBase1.SelectedIndex = -1;
                cmbOther1.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Row 2 of the pattern in chkBox1_Checked.
        /// </summary>
        private void chkBox2_Checked(object sender, RoutedEventArgs e)
        {
            cmbBase2.IsEnabled = (bool)chkBox2.IsChecked;
            cmbOther2.IsEnabled = (bool)chkBox2.IsChecked;

            if ((bool)chkBox2.IsChecked)
            {
                cmbBase2.SelectedIndex = 0;
                cmbOther2.SelectedIndex = 0;
            }
            else
            {
                cmbBase2.SelectedIndex = -1;
                cmbOther2.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Row 3 of the pattern in chkBox1_Checked.
        /// </summary>
        private void chkBox3_Checked(object sender, RoutedEventArgs e)
        {
            cmbBase3.IsEnabled = (bool)chkBox3.IsChecked;
            cmbOther3.IsEnabled = (bool)chkBox3.IsChecked;

            if ((bool)chkBox3.IsChecked)
            {
                cmbBase3.SelectedIndex = 0;
                cmbOther3.SelectedIndex = 0;
            }
            else
            {
                cmbBase3.SelectedIndex = -1;
                cmbOther3.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Row 4 of the pattern in chkBox1_Checked.
        /// </summary>
        private void chkBox4_Checked(object sender, RoutedEventArgs e)
        {
            cmbBase4.IsEnabled = (bool)chkBox4.IsChecked;
            cmbOther4.IsEnabled = (bool)chkBox4.IsChecked;

            if ((bool)chkBox4.IsChecked)
            {
                cmbBase4.SelectedIndex = 0;
                cmbOther4.SelectedIndex = 0;
            }
            else
            {
                cmbBase4.SelectedIndex = -1;
                cmbOther4.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Row 5 of the pattern in chkBox1_Checked.
        /// </summary>
        private void chkBox5_Checked(object sender, RoutedEventArgs e)
        {
            cmbBase5.IsEnabled = (bool)chkBox5.IsChecked;
            cmbOther5.IsEnabled = (bool)chkBox5.IsChecked;

            if ((bool)chkBox5.IsChecked)
            {
                cmbBase5.SelectedIndex = 0;
                cmbOther5.SelectedIndex = 0;
            }
            else
            {
                cmbBase5.SelectedIndex = -1;
                cmbOther5.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Row 6 of the pattern in chkBox1_Checked.
        /// </summary>
        private void chkBox6_Checked(object sender, RoutedEventArgs e)
        {
            cmbBase6.IsEnabled = (bool)chkBox6.IsChecked;
            cmbOther6.IsEnabled = (bool)chkBox6.IsChecked;

            if ((bool)chkBox6.IsChecked)
            {
                cmbBase6.SelectedIndex = 0;
                cmbOther6.SelectedIndex = 0;
            }
            else
            {
                cmbBase6.SelectedIndex = -1;
                cmbOther6.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// On entering the list-check tab, listCheckBind is rebuilt with the two chosen list names,
        /// base first, so index 0 means list one and 1 means list two, which
        /// BtnAddConditionItem_Click relies on.
        /// </summary>
        private void rtcExp_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!isInitState && this.tabListCheck.IsSelected)
            {
                ViewModel.CurListCheckQueryExp.listCheckBind.list.Clear();
                ViewModel.CurListCheckQueryExp.listCheckBind.list.Add(ViewModel.CurListCheckQueryExp.conditionSelect.queryBaseName);
                ViewModel.CurListCheckQueryExp.listCheckBind.list.Add(ViewModel.CurListCheckQueryExp.conditionSelect.queryOtherName);
                // ItemsSource is cleared first so the combo re-reads the same list instance;
                // setting index 0 afterwards fires cmbListType_SelectionChanged, which loads the
                // base fields.
                this.cmbListType.ItemsSource = null;
                this.cmbListType.ItemsSource = ViewModel.CurListCheckQueryExp.listCheckBind.list;
                this.cmbListType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Points listFieldBind at the base or the other field list by index, then rebinds
        /// cmbListField the same way and selects its first field.
        /// </summary>
        private void cmbListType_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!isInitState)
            {
                if (this.cmbListType.SelectedIndex == 0)
                {
                    ViewModel.CurListCheckQueryExp.listFieldBind = ViewModel.CurListCheckQueryExp.conditionMatch.listBaseBind;
                }
                else if (this.cmbListType.SelectedIndex == 1)
                {
                    ViewModel.CurListCheckQueryExp.listFieldBind = ViewModel.CurListCheckQueryExp.conditionMatch.listOtherBind;
                }
                this.cmbListField.ItemsSource = null;
                this.cmbListField.ItemsSource = ViewModel.CurListCheckQueryExp.listFieldBind.list;
                this.cmbListField.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sets delete-all when the list box first loads; after that
        /// LstCheckCondition_SelectionChanged keeps it up to date.
        /// </summary>
        private void LstCheckCondition_Loaded(object sender, RoutedEventArgs e)
        {
            this.btnDeleteAll.IsEnabled = this.lstCheckCondition.Items.Count > 0;
        }

        private void LstCheckCondition_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Delete-one follows the selection, delete-all whether the list has items.
            this.btnDeleteOne.IsEnabled = this.lstCheckCondition.SelectedItems.Count > 0;
            this.btnDeleteAll.IsEnabled = this.lstCheckCondition.Items.Count > 0;
            if (this.lstCheckCondition.SelectedItem == null)
            {
                this.btnMoveUp.IsEnabled = false;
                this.btnMoveDown.IsEnabled = false;
            }
            else
            {
                // Up needs an index above 0 and down an index below the last: in a list of three,
                // index 0 allows only down, index 2 only up, and index 1 both.
                ListCheckConditionItem curItem = (ListCheckConditionItem)this.lstCheckCondition.SelectedItem;
                int curIndex = ViewModel.CurListCheckQueryExp.checkConditionList.list.IndexOf(curItem);
                this.btnMoveUp.IsEnabled = curIndex > 0;
                this.btnMoveDown.IsEnabled = curIndex < ViewModel.CurListCheckQueryExp.checkConditionList.list.Count - 1;
            }
        }

        #endregion

        /// <summary>
        /// The button is visible in SaveAs mode. It picks a target verify of the tree node's
        /// expType, and on OK its name and id go on the expression, where ValidateCurVerify and the
        /// SaveAs branch of CheckRange read them.
        /// </summary>
        private void BtnSelectVerify(object sender, RoutedEventArgs e)
        {
            SelectSingleAMRuleVerifyView verifyView = new SelectSingleAMRuleVerifyView();
            verifyView.ShowDialog(ViewModel.CurrentTreeNodeRuleVerify.expType, delegate(object obj, WindowClosedEventArgs args)
            {
                if (args.DialogResult == true)
                {
                    ViewModel.CurrentEditExpression.verifyName = verifyView.SelectedRuleVerify.verifyName;
                    ViewModel.CurrentEditExpression.verifyId = verifyView.SelectedRuleVerify.verifyId;
                }
            });
        }

        private void txtConst_KeyDown(object sender, KeyEventArgs e)
        {
            // Only digit keys, numpad digits, minus, the decimal point, Backspace, Delete and the
            // arrow keys pass through. Any other key is marked handled and not typed. Pasted text
            // is not filtered here, which is why BtnAddConditionItem_Click parses it again.
            List<Key> lstValidKey = new List<Key>();
            lstValidKey.Add(Key.D0);
            lstValidKey.Add(Key.D1);
            lstValidKey.Add(Key.D2);
            lstValidKey.Add(Key.D3);
            lstValidKey.Add(Key.D4);
            lstValidKey.Add(Key.D5);
            lstValidKey.Add(Key.D6);
            lstValidKey.Add(Key.D7);
            lstValidKey.Add(Key.D8);
            lstValidKey.Add(Key.D9);
            lstValidKey.Add(Key.NumPad0);
            lstValidKey.Add(Key.NumPad1);
            lstValidKey.Add(Key.NumPad2);
            lstValidKey.Add(Key.NumPad3);
            lstValidKey.Add(Key.NumPad4);
            lstValidKey.Add(Key.NumPad5);
            lstValidKey.Add(Key.NumPad6);
            lstValidKey.Add(Key.NumPad7);
            lstValidKey.Add(Key.NumPad8);
            lstValidKey.Add(Key.NumPad9);
            lstValidKey.Add(Key.Subtract);
            lstValidKey.Add(Key.Decimal);
            lstValidKey.Add(Key.OemMinus);
            lstValidKey.Add(Key.OemPeriod);
            lstValidKey.Add(Key.Back);
            lstValidKey.Add(Key.Delete);
            lstValidKey.Add(Key.Left);
            lstValidKey.Add(Key.Right);
            lstValidKey.Add(Key.Up);
            lstValidKey.Add(Key.Down);

            // Subtract and Decimal are the numpad keys, OemMinus and OemPeriod the main-keyboard
            // ones.
            if (lstValidKey.IndexOf(e.Key) < 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Any change of company selection hides the notice that the constructor may have shown.
        /// </summary>
        private void SelectCompanyMainView_SelectionChanged(object sender, EventArgs e)
        {
            this.txtInfo.Visibility = Visibility.Collapsed;
        }
    }
}
