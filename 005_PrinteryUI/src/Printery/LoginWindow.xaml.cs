/*
 * Login window for the application. When loaded, it offers a pending update and pre-fills the last
 * login name. A login click checks only that a name was entered, then BeginLogin runs the login
 * asynchronously through the delegate's BeginInvoke, off the UI thread. The login reads server
 * environment values, copies the company and system names into Config, and checks the password
 * against the stored hash. It then sets AppContext.CurrentUser and remembers the login name.
 * Finally, on the UI thread, it loads the business caches and replaces this window with
 * MainWindow. Every UI update from the worker goes through the Dispatcher helpers at the end.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Printery.Model.System;
using log4net;
using Bll;
using Bll.System;
using Printery.Configuration;
using Update.Common;
using Printery.Common.Validation;
using Torravio.Common.Cryptography;
using Printery.UI;
using System.Windows.Threading;
using Printery.UI.Code;

namespace Printery
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : BaseWindow
    {
        const string DEFAULT_PASSWORD_TEXT = "......";

        public LoginWindow()
        {
            InitializeComponent();

            txtLoginName.Focus();
        }
        class Login : ValidatableModel
        {
            string _name;
            [RequireRule(Message="请输入用户名")]
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            string _password;
            public string Password
            {
                get { return _password; }
                set { _password = value; }
            }
        }

        /// <summary>
        /// Lets the borderless window be dragged by pressing the left button anywhere on it.
        /// </summary>
        protected void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();  // 用来拖动窗口
            }
        }

        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            string name = txtLoginName.Text;
            string password = txtPassword.Password;

            
            // Only an empty name is rejected here. An empty password still goes to the server
            // check.
            if (string.IsNullOrEmpty(name))
            {
                ShowMessage("请输入用户名", true);
                txtLoginName.Focus();
                return;
            }
            BeginLogin(name, password);


            
        }
        /// <summary>
        /// Each helper called inside the action queues its UI work on the Dispatcher, because the
        /// action does not run on the UI thread. Every exit path, including the early returns,
        /// re-enables the controls in finally.
        /// </summary>
        void BeginLogin(string loginName, string password)
        {
            
            Action action = () =>
                {
                    // Set only for wrong credentials, so the password box is refocused for that
                    // case and not after connection errors.
                    bool showError = false;
                    try
                    {
                        SetCursor(Cursors.Wait);
                        ShowMessage("正在登录...", false);
                        SetControlEnable(false);

                        UserBll userBll = Printery.Bll.BllFactory.GetBll<UserBll>();
                        User dbUser = null;
                        // Read from the environment table and appended to the typed password
                        // before hashing. It stays null if reading fails, but the attempt ends in
                        // that case anyway.
                        string systemKey = null;
                        try
                        {
                            EnvironmentBll environmentBll = Printery.Bll.BllFactory.GetBll<EnvironmentBll>();
                            systemKey = environmentBll.GetEnvironmentValue(EnvironmentKeys.PASSWORD_MD5KEY);
                            string companyName = environmentBll.GetEnvironmentValue(EnvironmentKeys.COMPANY_NAME);
                            string companyFullName = environmentBll.GetEnvironmentValue(EnvironmentKeys.COMPANY_FULLNAME);
                            string sysName = environmentBll.GetEnvironmentValue(EnvironmentKeys.SYSTEM_NAME);
                            // Config is saved only when at least one of the three names differs
                            // from the server value, so an unchanged login writes nothing.
                            bool save = false;
                            if (Config.CompanyName != companyName)
                            {
                                save = true;
                                Config.CompanyName = companyName;
                            }
                            if (Config.CompanyFullName != companyFullName)
                            {
                                save = true;
                                Config.CompanyFullName = companyFullName;
                            }
                            if (Config.SystemName != sysName)
                            {
                                save = true;
                                Config.SystemName = sysName;
                            }
                            if (save)
                            {
                                Config.Save();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while reading environment values or saving Config ends
                            // the attempt with a connection message.
                            ShowMessage("连接服务器失败", true);
                            return;
                        }

                        
                        try
                        {
                            dbUser = userBll.GetUserByLoginName(loginName, false);
                        }
                        catch (Exception)
                        {
                            ShowMessage("连接服务器失败", true);
                            return;
                        }

                        // An unknown login name and a wrong password give the same message. The
                        // stored value must equal the hash of the typed password followed by
                        // systemKey, so password "abc" with key K is checked as the hash of
                        // "abcK".
                        if (dbUser == null || dbUser.Password != MD5.ComputeHash(password + systemKey))
                        {
                            showError = true;
                            ShowMessage("用户名或密码不正确。", true);
                            return;
                        }


                        // The session user is copied from the database row and includes the stored
                        // password hash.
                        AppContext.CurrentUser = new Printery.UI.Code.CurrentUser()
                        {
                            Name = dbUser.Name,
                            LoginName = dbUser.LoginName,
                            Permission = dbUser.Permission,
                            Type = dbUser.Type,
                            UserID = dbUser.UserID,
                            Password = dbUser.Password
                        };

                        ShowMessage("登录成功，正在初始化...", false);
                        
                        //保存用户名
                        try
                        {
                            // A failure to store the remembered name is ignored, so it never stops
                            // a successful login.
                            if (Printery.UI.Properties.Settings.Default.LoginName != AppContext.CurrentUser.LoginName)
                            {
                                Printery.UI.Properties.Settings.Default.LoginName = AppContext.CurrentUser.LoginName;
                                Printery.UI.Properties.Settings.Default.Save();
                            }
                        }
                        catch(Exception ex)
                        {
                        }
                        
                        ////打开主窗口
                        Action openMainWindow = () =>
                            {
                                ShowMessage("数据加载中...", false);
                                try
                                {
                                    Printery.Bll.BllFactory.GetBll<PrintArtsBll>().InitCache();
                                    Printery.Bll.BllFactory.GetBll<PrintArtsCalculateBll>().InitCache();
                                    Printery.Bll.BllFactory.GetBll<OpenSizeBll>().InitCache();
                                    Printery.Bll.BllFactory.GetBll<PrintFeeCalculateBll>().InitCache();
                                    Printery.Bll.BllFactory.GetBll<PostProcessTypeBll>().InitCache();
                                    Printery.Bll.BllFactory.GetBll<PostProcessCalculateBll>().InitCache();
                                    Printery.Bll.BllFactory.GetBll<PostProcessGroupBll >().InitCache();
                                    Printery.Bll.BllFactory.GetBll<PrintArtsGroupBll>().InitCache();
                                }
                                catch (Exception ex)
                                {
                                    log.Error("初始化缓存失败", ex);
                                }
                                MainWindow mw = new MainWindow();
                                mw.Show();
                                this.Close();
                            };
                        this.Dispatcher.BeginInvoke(openMainWindow);


                    }
                    catch (Exception ex)
                    {
                        // Catches anything not handled above, logs it and shows a general failure
                        // message.
                        log.Error("登录失败", ex);
                        ShowMessage("登录失败", true);
                        return;
                    }
                    finally
                    {
                        SetCursor(Cursors.Arrow);
                        SetControlEnable(true);

                        if (showError)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.txtPassword.SelectAll();
                                    this.txtPassword.Focus();
                                }));
                        }
                    }


                };
            action.BeginInvoke(null, null);
            
            
            
            
        }
        /// <summary>
        /// Queues the text change on the UI thread. Errors are shown in red and progress in green.
        /// </summary>
        void ShowMessage(string message, bool isError)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txtMsg.Text = message;
                    if (isError)
                    {
                        this.txtMsg.Foreground = Brushes.Red;
                    }
                    else
                    {
                        this.txtMsg.Foreground = Brushes.Green;
                    }
                }));
        }
        /// <summary>
        /// Turns the name box, password box and both buttons on or off together, on the UI thread.
        /// </summary>
        private void SetControlEnable(bool enable)
        {

            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.txtLoginName.IsEnabled = enable;
                    this.txtPassword.IsEnabled = enable;
                    this.btnLogin.IsEnabled = enable;
                    this.btnCancell.IsEnabled = enable;
                }));
        }
        private void SetCursor(Cursor cursor)
        {
            this.Dispatcher.BeginInvoke(
                new Action(() =>
                    {
                        this.Cursor = cursor;
                    }));
        }
        /// <summary>
        /// Closes the login window without logging in.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A failed version check is swallowed, so the window just goes on to pre-fill the name.
        /// Answering Yes starts the updater and shuts the application down before the name is
        /// filled.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            UpdateConfig currVersion = null;
            UpdateConfig config = null;
            try
            {
                currVersion = Updater.LoadCurrentVersion();
                config = Updater.CheckVersion();
            }
            catch (Exception)
            {
            }

            if (config != null && config.NeedUpdate)
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendFormat("目前最新版本是{0}\n", config.Version);
                // The description line is added only when the update supplies one.
                if (config.Describe != null)
                {
                    sb.AppendFormat("{0}\n", config.Describe);
                }
                sb.Append("您希望马上升级吗？");
                var result = MessageBox.Show(sb.ToString(), "有新版本", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    Updater.StartUpdate();
                    Application.Current.Shutdown();
                    return;
                }

            }

            try
            {
                // A remembered name is filled in and the focus moves to the password box;
                // otherwise the focus stays on the name box. Errors reading the settings are
                // ignored.
                if (!string.IsNullOrEmpty(Printery.UI.Properties.Settings.Default.LoginName))
                {
                    txtLoginName.Text = Printery.UI.Properties.Settings.Default.LoginName;
                    txtPassword.Focus();
                }
                else
                {
                    txtLoginName.Focus();
                }
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Selecting everything on focus lets new typing replace the old password.
        /// </summary>
        private void PasswordGotFocus(object sender, RoutedEventArgs e)
        {
            var pw = (PasswordBox)sender;
            pw.SelectAll();
        }

        /// <summary>
        /// Selecting everything on focus lets new typing replace the old name.
        /// </summary>
        private void NameGotFocus(object sender, RoutedEventArgs e)
        {
            var tb = (TextBox)sender;
            tb.SelectAll(); 
        }
    }
}
