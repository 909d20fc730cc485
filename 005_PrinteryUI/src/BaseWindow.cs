/*
 * A WPF Window base class for the application's windows. It gives them modal display with an
 * owner, conversion of any exception into a BllException, and error, question and information
 * message boxes. It also exposes a validation-error check, the current user id and a permission
 * check that reads AppContext. Every message helper runs MessageBox.Show through this window's
 * Dispatcher.Invoke, which blocks the caller until the box closes, so the helpers can return the
 * clicked button even when called off the UI thread.
 */
using System;
using System.Windows;
using Printery.Common.Exceptions;
using Printery.Common.Validation;
using Printery.UI.Code;
using Printery.Model.System;
using Torravio.Common;

namespace Printery.UI
{
    /// <summary>
    /// 界面窗口基础类
    /// </summary>
    public class BaseWindow : Window
    {
        /// <summary>
        /// One static logger shared by every derived window under a single name; only the last
        /// branch of HandleException writes to it.
        /// </summary>
        protected static log4net.ILog log = log4net.LogManager.GetLogger("BaseWindow");

        /// <summary>
        /// Sets Owner before the modal call so the dialog is tied to and stays above the given
        /// window; returns the dialog's DialogResult.
        /// </summary>
        public Nullable<bool> ShowDialog(Window owner)
        {
            this.Owner = owner;
            return base.ShowDialog();
        }

        /// <summary>
        /// A BllException is returned as is, and a DalException is wrapped with its own message
        /// without being logged. Any other exception is logged and wrapped, with error used as both
        /// the log text and the user message, or fallback texts when error is null.
        /// </summary>
        public BllException HandleException(Exception ex, string error)
        {
            if (ex is BllException)
                return (BllException)ex;
            else if (ex is DalException)
                return new BllException(ex.Message, ex);
            else
            {
                if (log.IsErrorEnabled)
                    log.Error(error ?? "业务层异常", ex);
                return new BllException(error ?? "系统异常，请联系管理员！", ex);
            }
        }

        public MessageBoxResult ShowError(string error,string caption)
        {
            // Cancel is the value returned if the delegate never assigns a result.
            MessageBoxResult result = MessageBoxResult.Cancel;
            // Invoke is synchronous, so result has been set by the closure by the time it is read
            // after this call.
            this.Dispatcher.Invoke(new Action(delegate
               {
                   result = MessageBox.Show(this, error, caption, MessageBoxButton.OK, MessageBoxImage.Error);
               }));
            return result;
        }

        public MessageBoxResult ShowException(Exception ex, string message, string caption)
        {
            MessageBoxResult result = MessageBoxResult.Cancel;
            // Only the converted message is shown, so unexpected exceptions display the caller's
            // text or the fallback, never the raw exception message.
            BllException bex = HandleException(ex, message);
            this.Dispatcher.Invoke(new Action(delegate
            {
                result = MessageBox.Show(this, bex.Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }));
            return result;
        }

         /// <summary>
         /// Delegates to the three-argument overload with a fixed caption; the inner Invoke runs
         /// inline because it is already on the dispatcher thread.
         /// </summary>
         public MessageBoxResult ShowException(Exception ex, string message)
        {
            MessageBoxResult result = MessageBoxResult.Cancel;
        
            this.Dispatcher.Invoke(new Action(delegate
            {
                result = ShowException(ex, message, "系统错误");
            }));
            return result;
        }

         /// <summary>
         /// Returns true only for Yes; unlike ShowError, this box is shown without an owner window.
         /// </summary>
         public bool ShowAsk(string message, string caption)
         {
             MessageBoxResult result = MessageBoxResult.Cancel;
             Dispatcher.Invoke(new Action(delegate
             {
                 result = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
             }));
             return result == MessageBoxResult.Yes;
         }

        public MessageBoxResult ShowInfo(string message,string caption)
        {
            MessageBoxResult result = MessageBoxResult.Cancel;
            this.Dispatcher.Invoke(new Action(delegate
               {
                   result = MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
               }));
            return result;
        }

        public Boolean GetHasError(DependencyObject d)
        {
            return ValidateRuleHelper.GetHasError(d);
        }


        /// <summary>
        /// 获取当前用户
        /// </summary>
        public int CurrentUserID
        {
            get { return AppContext.CurrentUserID; }
        }

        /// <summary>
        /// 检查当前用户是否有制定的权限，如果没有权限则弹出提示
        /// </summary>
        public bool CheckPermission(Permissions permission)
        {
            if (AppContext.HasPermission(permission))
            {
                return true;
            }
            else
            {
                // Builds the denial text from the permission's name as given by EnumUtils.GetName,
                // shows it, and reports false to the caller.
                string message = string.Format("对不起，您必须拥有“{0}”权限才能操作。", EnumUtils.GetName(permission));
                ShowInfo(message, "没有操作权限");
                return false;
            }
        }
    }
}
