/*
 * At startup, registers the rule module's view model and three controllers with the portal's
 * service container, then shows the rule view in a new 1100 by 700 window.
 */
using System.Windows;
using PrileVex.AM.Rule.Controller;
using PrileVex.AM.Rule.Controller.Interface;
using PrileVex.AM.Rule.View;
using PrileVex.AM.Rule.View.Interface;
using PrileVex.Portal.Services.AppServices;

namespace PrileVex.AM.Rule
{
    /// <summary>
    /// 启动：向门户登记稽核规则模块的视图模型与控制器，然后在主窗口中显示规则界面
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Registration runs before RuleView is constructed, so anything it resolves from
            // AppServices while being built is already mapped.
            AppServices.Instance.Register<IRuleViewModel, RuleViewModel>();
            AppServices.Instance.Register<IRuleController, RuleController>();
            AppServices.Instance.Register<IVerifyController, VerifyController>();
            AppServices.Instance.Register<IExpController, ExpController>();

            Window mainWindow = new Window { Title = "稽核规则", Width = 1100, Height = 700, Content = new RuleView() };
            mainWindow.Show();
        }
    }
}
