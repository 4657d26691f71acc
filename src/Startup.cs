/*
 * Entry point of the viewer. The static constructor runs before Main, gets a logger and hooks
 * process-wide handlers for unhandled exceptions and unobserved task exceptions; Main then
 * creates, initializes and runs the WPF App. Unhandled exceptions are logged and shown in a
 * message box, while unobserved task exceptions are only logged.
 */
using System;
using System.IO;
using Welletec.Pilot.PilotPDF.Properties;
using log4net;

namespace Welletec.Pilot.PilotPDF
{
    public class Startup
    {
        private static readonly ILog Logger;

        static Startup()
        {
            Logger = LogManager.GetLogger(typeof(Startup));
            SubscribeOnUnhandledExceptions();
        }

        [STAThread]
        public static void Main()
        {
            var app = new App();
            app.InitializeComponent();
            app.Run();
        }

        private static void SubscribeOnUnhandledExceptions()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                // I/O failures while logging are ignored so the error box is still shown.
                try
                {
                    Logger.Error(e.ExceptionObject);
                }
                catch (IOException)
                {
                }

                string fatalError;
                // ExceptionObject is typed as object and need not be an Exception, so any other
                // object is shown through ToString.
                if (e.ExceptionObject is Exception)
                {
                    fatalError = ((Exception)e.ExceptionObject).Message;
                }
                else
                {
                    fatalError = e.ExceptionObject.ToString();
                }
                System.Windows.MessageBox.Show(
                    Resources.UnexpectedError + Environment.NewLine + fatalError,
                    ProductConsts.PRODUCT_NAME, // не учититываем локализацию, т.к, по сути, процесс неизвестно в каком состоянии
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand);
            };
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                // The exception is marked observed before logging, so the marking does not depend
                // on logging succeeding.
                e.SetObserved();
                try
                {
                    Logger.Error(e.ToString(), e.Exception);
                }
                catch (IOException)
                {
                }
            };
        }

        private static void HandleFirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            // The handler unsubscribes itself while logging so that exceptions thrown inside
            // Logger.Warn do not re-enter it, and the finally block re-subscribes it whatever
            // happens.
            AppDomain.CurrentDomain.FirstChanceException -= HandleFirstChanceException;
            try
            {
                Logger.Warn(e.ToString(), e.Exception);
            }
            catch (IOException)
            {
            }
            finally
            {
                AppDomain.CurrentDomain.FirstChanceException += HandleFirstChanceException;
            }
        }
    }
}
