using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using AbApi.Helper;
using AbApi.Interfaces;
using AlbeLix;
using AlbeLix.Extensions;
using AlbeLix.Helper;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using MinoDor.Helper;
using MinoDor.Model;
using MinoDor.Model.AbApi;
using MinoDor.Model.TipScreen;
using MinoDor.Model.TrialScreen;
using MinoDor.View.Controls.TipScreen;
using MinoDor.View.Controls.TrialScreen;
using MinoDor.ViewModel.Commands;
using AbLanguage;
using AbLanguage.Model;
using CytaLin;
using CytaLin.Commons.Enumerations;
using CytaLin.Commons.Interfaces;
using AbRegistration;
using AbRegistration.Model.Enums;
using AbTelemetry;
using AbUpdate;
using AbUpdate.Model;
using AbUpdate.Model.Enums;
using AbUpdate.Model.Interfaces;
using AbUpdate.Model.Models;
using AbUpdate.Model.Remote;
using AbUpdate.Model.Remote.Interfaces;
using Microsoft.Win32;

namespace MinoDor
{
    public abstract class AbstractApplication : Application
    {
        private static readonly string TelemetryCategory = "application";
        public static readonly string InstallParameter = "-install";
        public static readonly string SilentParameter = "-silent";
        public static readonly string MinimizedParameter = "-minimized";
        public static readonly string AutorunParameter = "-autorun";
        public static readonly string UninstallParameter = "-uninstall";
        public static readonly string TestParameter = "-test";
        public static readonly string TestTrial15Parameter = "-testTrial15";
        public static readonly string TestTrialOverParameter = "-testTrialOver";
        public static readonly string TestTrialOverFirstTimeParameter = "-testTrialOverFirstTime";
        public static readonly string BugReporterParameter = "-bugreporter";
        public static readonly string TestRegistrationParameter = "-testRegistration";
        public static readonly string InfoParameter = "-info";

        public static readonly string DebugParameter = "-debug";

        protected bool _sessionEnded;

        /// <summary>
        /// The splash screen.
        /// </summary>
        private SplashScreen _splashScreen;

        /// <summary>
        /// Indicates if InstallMode is enabled.
        /// </summary>
        public static bool InstallMode { get; protected set; }

        /// <summary>
        /// Indicates if UninstallMode is enabled.
        /// </summary>
        public static bool UninstallMode { get; protected set; }

        /// <summary>
        /// Indicates if SilendMode is enabled.
        /// </summary>
        public static bool SilentMode { get; protected set; }

        /// <summary>
        /// Indicates if MinimizedMode is enabled.
        /// </summary>
        public static bool MinimizedMode { get; protected set; }

        /// <summary>
        /// Indicates if AutorunMode is enabled.
        /// </summary>
        public static bool AutorunMode { get; protected set; }

        /// <summary>
        /// Indicates if TestMode is enabled.
        /// </summary>
        public static bool TestMode { get; protected set; }

        /// <summary>
        /// Indicates if Testtrial15Mode is enabled.
        /// </summary>
        public static bool TestTrial15Mode { get; protected set; }

        /// <summary>
        /// Indicates if TestTrialOverMode is enabled.
        /// </summary>
        public static bool TestTrialOverMode { get; protected set; }

        /// <summary>
        /// Indicates if TestTrialOverFirstTimeMode is enabled.
        /// </summary>
        public static bool TestTrialOverFirstTimeMode { get; protected set; }

        /// <summary>
        /// Indicates if BugReporterMode is enabled.
        /// </summary>
        public static bool BugReporterMode { get; protected set; }

        /// <summary>
        /// Indicates if RegistrationTestMode is enabled.
        /// </summary>
        public static bool TestRegistrationMode { get; protected set; }

        /// <summary>
        /// Binary indicator of the single-instance state.
        /// </summary>
        public static bool IsShuttingDownFromSingleInstance { get; protected set; } = false;

        /// <summary>
        /// Indicates if InfoMode is enabled.
        /// </summary>
        public static bool InfoMode { get; protected set; }

        /// <summary>
        /// The logging interface.
        /// </summary>
        public static ICytaLin Log { get; protected set; }

        /// <summary>
        /// The language interface.
        /// </summary>
        public static Language Language { get; protected set; }

        /// <summary>
        /// The application information.
        /// </summary>
        public static AppInformation AppInformation { get; protected set; }

        /// <summary>
        /// The application's settings.
        /// </summary>
        public static ISettings Settings { get; protected set; }

        protected AbstractApplication()
        {
            // Default event handlers

            // Main startup event hander.
            Startup += this.AbstractApplication_Startup;

            // Application exit event handler.
            Exit += this.OnExit;

            // Event that triggers if system shuts down and no session ended event is fired.
            SystemEvents.SessionEnding += this.SystemEvents_SessionEnding;
        }

        /// <summary>
        /// Application startup event hander.
        /// </summary>
        protected virtual async void AbstractApplication_Startup(object sender, StartupEventArgs e)
        {
            /*  
             * init logging interface at the very beginning is important.
             *
             * this event handler only gets executed once per application instance.
             * so a restart on first app call isn't possible. set up logging as early as possible.
             */
            try
            {
                // must be executed first, because AppInformation is needed eg for logger and settings initialisation. 
                AppInformation = this.CreateAppInformation();

                /* 
                 * we have to parse -debug parameter very, very early.
                 * if an exception occurs, bug reporter will be started.
                 * and in case of using -debug parameter bug reporter (abdebugger) can handle xaml exceptions too.
                 * otherwise bug reporter will show because of running in VisualStudio/XamlSpy.
                 */
                EvaluateDebugCommandLineParameter();

                // allow just one application instance to run. or shut down.
                if (!InitializeSingleInstance())
                {
                    IsShuttingDownFromSingleInstance = true;

                    // close application, nothing more to do
                    Shutdown();
                    return;
                }
                
                this.InitializeLogger(AppInformation);
            }
            catch (Exception fatalException)
            {
                // so this is the point where we fail without a log
                Environment.FailFast("Error initializing logger", fatalException);
            }

            Log.Info("Logger initialized");

            try
            {
                this.InitializeBugReporter();
            }
            catch (Exception exception)
            {
                Log.Error(exception);
            }
            Log.Info("BugReporter initialized");

            // init user settings
            Settings = this.InitializeSettings(AppInformation);
            Log.Info("Settings initialized");

            this.InitializeLanguage(Settings.Language, Log);
            Log.Info("Language initialized");

            this.InitializeTelemetry(AppInformation, Language?.SelectedLanguage, Log);
            Log.Info("Telemetry initialized");

            // no opportunity to get commandline parameters at later time point
            if (!this.EvaluateCommandLineParameters())
            {
                // shutting down...
                return;
            }

            // track application start with autorun status
            this.OnTrackStart(AutorunMode);

            // Set shutdown mode to shutdown explicitly
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            Log.Info("CommandLine parameters evaluated!");

            // application shutdown, because user doesn't start it interactively in command line
            if (SilentMode)
            {
                Log.Info("Started in SilentMode.");
                this.Shutdown();
                return;
            }

            if (await this.CheckRegistration(AppInformation))
            {
                Log.Info("Registration checked");

                CallAnalytics();
                Log.Info("Analytics called");

                // when AppInfo.LanvenexRegistration true then register & authenticate
                if (this.CheckLanvenexRegistration(AppInformation))
                {
                    Log.Info("CheckLanvenexRegistration called");

                    // show splash (if enabled)
                    this.ShowSplashScreen();

                    Log.Info("ShowSplashScreen called");

                    // initialize app (be it DB or other things)
                    this.AppInitialization();

                    Log.Info("App initialized");

                    // show main app window
                    this.ShowMainWindow();

                    Log.Info("MainWindow shown");

                    // hide splash
                    this.HideSplashScreen();

                    Log.Info("HideSplashScreen called");

                    /*
                     * Check for update after application start.
                     */
                    this.CheckForUpdate();

                    Log.Info("Checked for update");

                    // run the API events for this application with its handlers
                    TaskHelper.RunAsyncMethodAndLogErrors(() => ApiEventHelper.ProcessEventsAsync(AppInformation, this.GetAbApiEventHandlers(), Log), Log);
                }
                else
                {
                    this.Shutdown(1);
                }
            }
            else
            {
                this.Shutdown(1);
            }
        }

        /// <summary>
        /// Checks for application updates and depending on the release type handle manual or automatic update.
        /// </summary>
        protected virtual void CheckForUpdate()
        {
            /*
             * Check for update after application start.
             */
            if (!Settings.IsAutomaticUpdateEnabled)
            {
                return;
            }

            IAbUpdateManager abUpdateManager = new AbUpdateManager(Log, new RemoteUpdateService(Log, new RemoteUpdateEndpoint(Log, AbUpdateFacade.RemoteUpdateHost, AbUpdateFacade.UpdateToken), AbUpdateFacade.GetDownloadDirectory(AppInformation)));

#if DEBUG
            bool isDebug = true;
#else
            bool isDebug = false;
#endif

            abUpdateManager.CheckForUpdateAsync(AppInformation, Language.SelectedLanguage.CultureInfo, isDebug).ContinueWith(result =>
            {
                if (result.Exception != null)
                {
                    Log.Error("Update check failed", result.Exception);
                    return;
                }
                if (result.Result == null)
                {
                    Log.Error("Update check returned no result");
                    return;
                }

                if (result.Result.IsUpdateAvailable)
                {
                    if (result.Result.UpdateType == UpdateType.Automatic)
                    {
                        abUpdateManager.RetrieveUpdateAsync(AppInformation, Language.SelectedLanguage.CultureInfo, isDebug, e =>
                        {
                            if (e.UpdateDownloadState == UpdateDownloadState.Downloaded)
                            {
                                UpdateDownloaded(result.Result);
                            }
                        });
                        return;
                    }

                    this.ManualUpdateAvailable(result.Result);
                }
            });
        }

        /// <summary>
        /// Informs user that the new application update is available for installation.
        /// </summary>
        /// <param name="result">The update check result.</param>
        protected virtual void UpdateDownloaded(UpdateCheckResult result)
        {
            if (result != null)
            {
                //inform user that new update is available
                UpdateMessageHelper.ShowUpdateAvailable(AppInformation.Title, FormattableString.Invariant($"{result.UpdateVersion:0.00}"), Log);
            }
        }

        /// <summary>
        /// Informs user that the new application update is available for manual download.
        /// </summary>
        /// <param name="result">The update check result.</param>
        protected virtual void ManualUpdateAvailable(UpdateCheckResult result)
        {
            UpdateMessageHelper.ShowManualUpdateAvailable(AppInformation.Title, result.UpdateUri.ToString(), FormattableString.Invariant($"{result.UpdateVersion:0.00}"), Log);
        }

        /// <summary>
        /// Gets the API event handlers.
        /// </summary>
        /// <returns>Returns a dictionary of API event handlers, by default the MinoDor handlers of every event type.</returns>
        protected virtual Dictionary<ApiEventHandler, IAbApiEventHandler> GetAbApiEventHandlers()
        {
            return new Dictionary<ApiEventHandler, IAbApiEventHandler>
            {
                { ApiEventHandler.Unknown, new DefaultUnknownEventHandler() },
                { ApiEventHandler.TextMessage, new DefaultTextMessageHandler() },
                { ApiEventHandler.DebugInfo, new DefaultDebugInfoHandler() },
                { ApiEventHandler.DownloadUpdate, new DefaultDownloadUpdateHandler() },
                { ApiEventHandler.DownloadUpdateManually, new DefaultDownloadUpdateManuallyHandler() }
            };
        }
        
        #region Analytics

        /// <summary>
        /// Calls the analytics api.
        /// </summary>
        protected virtual void CallAnalytics()
        {
            // It is necessary that device is not in test mode
            if (AppInformation.Purpose != Purpose.Test && !string.IsNullOrEmpty(AbRegistrationFacade.GetUserEmail()))
            {
                try
                {
                    // Compose analytics facade
                    AbAnalytics.AbAnalyticsFacade.Compose(AppInformation, AbRegistrationFacade.GetUserEmail(), AbRegistrationFacade.GetUserId(), Language, Log);
                    TaskHelper.RunAsyncMethodAndLogErrors(AbAnalytics.AbAnalyticsFacade.TrackPromoTag, Log);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }
        #endregion

        /// <summary>
        /// Event handler for when the mainwindow is looaded.
        /// </summary>
        protected virtual void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.RestoreWindowSizeAndPosition(sender as Window);
        }

        /// <summary>
        /// Stores main window size and position.
        /// </summary>
        protected virtual void StoreWindowSizeAndPosition(Window window)
        {
            if (window == null || Settings == null || AppInformation == null)
            {
                return;
            }

            // do not store state if we are in the middle of an transition, or the Maximize button state will be incorrect!
            if (window.WindowState == WindowState.Minimized || window.Visibility != Visibility.Visible)
            {
                return;
            }

            //check if application was the last shutted down in maximized mode => set custom property here
            Settings.IsMainWindowMaximized = window.WindowState == WindowState.Maximized;

            //store settings if no minimized mode installed
            Settings.
            MainWindowLeft = window.Left;
            Settings.
            MainWindowTop = window.Top;
            Settings.
            MainWindowHeight = window.Height;
            Settings.
            MainWindowWidth = window.Width;

            //Save settings are executed on exit.
        }

        /// <summary>
        /// Sets the main window size and position.
        /// </summary>
        protected virtual void RestoreWindowSizeAndPosition(Window window)
        {
            if (window == null || Settings == null)
            {
                return;
            }

            //first start of application and settings file not exists => settings are empty
            if (Settings.MainWindowLeft == null || Settings.MainWindowTop == null || Settings.MainWindowWidth == null || Settings.MainWindowHeight == null)
            {
                return;
            }

            double left = (double)Settings.
            MainWindowLeft;
            double top = (double)Settings.
            MainWindowTop;
            double width = (double)Settings.
            MainWindowWidth;
            double height = (double)Settings.
            MainWindowHeight;

            // check if window is on a monitor
            double centreX = left + (width / 2);
            double centreY = top + (height / 2);

            List<Monitor> monitors = MonitorHelper.GetAllMonitors();

            Monitor centreMonitor = MonitorHelper.GetMonitorFromPoint(monitors, centreX, centreY);

            if (centreMonitor == null)
            {
                // Window is off-screen, relocate to the primary monitor
                Monitor primaryMonitor = monitors.Find(p => p.IsPrimary);

                if (primaryMonitor != null)
                {
                    Rect? newWindowCoordinates = MonitorHelper.GetCenteredAppRectInMonitor(primaryMonitor, width, height);

                    if (newWindowCoordinates != null)
                    {
                        window.Left = newWindowCoordinates.Value.Left;
                        window.Top = newWindowCoordinates.Value.Top;
                        window.Width = newWindowCoordinates.Value.Width;
                        window.Height = newWindowCoordinates.Value.Height;
                    }
                }
            }
            else
            {
                Rect windowRect = new Rect(left, top, width, height);

                // Check if the window completely fits into a monitor
                if (MonitorHelper.IsRectangleCompletelyInMonitor(centreMonitor, windowRect))
                {
                    window.Left = left;
                    window.Top = top;
                    window.Width = width;
                    window.Height = height;
                }
                else
                {
                    // Window overlaps monitor border, so reposition it to the middle
                    Rect? newWindowCoordinates = MonitorHelper.GetCenteredAppRectInMonitor(centreMonitor, width, height);

                    if (newWindowCoordinates != null)
                    {
                        window.Left = newWindowCoordinates.Value.Left;
                        window.Top = newWindowCoordinates.Value.Top;
                        window.Width = newWindowCoordinates.Value.Width;
                        window.Height = newWindowCoordinates.Value.Height;
                    }
                }
            }

            if (Settings.IsMainWindowMaximized)
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Method for MainWindow.ContentRendered eventhandler.
        /// </summary>
        protected virtual void MainWindow_Rendered(object sender, EventArgs e)
        {
            /*
             * Show trial screen after content is rendered.
             */
            this.ShowTrialScreen();
        }

        /// <summary>
        /// Event handler for user system log shutdown.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            _sessionEnded = true;

            // do not cancel user session logout
            e.Cancel = false;

            this.OnTrackStop(true);
            this.CleanUp();
        }

        /// <summary>
        /// Program stuff during normal exit.
        /// </summary>
        protected virtual void OnExit(object sender, ExitEventArgs e)
        {
            /*
             * CleanUp needs to be done even if OnTracketStop is skipped. (System shutdown hook)
             */
            if (!this._sessionEnded && !IsShuttingDownFromSingleInstance)
            {
                this.OnTrackStop(false);
                this.CleanUp();
            }
        }

        /// <summary>
        /// Clean up tasks before application close.
        /// </summary>
        protected virtual void CleanUp()
        {
            try
            {
                if (Settings != null)
                {
                    Settings.Version = AppInformation.Version;
                    Settings.Save();
                }
            }
            catch (Exception exception)
            {
                Log?.Error(exception);
            }
            finally
            {
                Log?.Shutdown();
            }
        }

        /// <summary>
        /// Event handler for main window closing.
        /// </summary>
        protected virtual void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!IsShuttingDownFromSingleInstance)
            {

                //store main window size and position
                this.StoreWindowSizeAndPosition(sender as Window);

                //show tip screen (if enabled)
                if (AppInformation.Features.TipScreen)
                {
                    this.ShowTipScreen();
                }
            }
        }

        #region External Interface

        /// <summary>
        /// Informs if splash screen is enabled.
        /// </summary>
        /// <returns>Returns true when the splash screen is enabled.</returns>
        protected virtual bool IsSplashScreenEnabled => false;

        /// <summary>
        /// Get the path for the splash screen.
        /// </summary>
        /// <returns>Returns the resource path.</returns>
        protected virtual string GetSplashScreenResourcePath()
        {
            return null;
        }

        /// <summary>
        /// Gets the TipScreenParameter.
        /// </summary>
        /// <returns></returns>
        protected virtual TipScreenParameter GetTipScreenParameter()
        {
            return new TipScreenParameter
            {
                AppInformation = AppInformation,
                Price = AppInformation.Price,
                Language = AbstractApplication.Language
            };
        }

        /// <summary>
        /// Gets the TrialScreenParameter.
        /// If Null then will TrialScreen never shown.
        /// </summary>
        /// <returns></returns>
        protected virtual TrialScreenParameter GetTrialScreenParameter()
        {
            var trialMaxDays = 30;
            var param = new TrialScreenParameter
            {
                AppInformation = AppInformation,
                Price = AppInformation.Price,
                Language = AbstractApplication.Language,
                MaxDays = trialMaxDays
            };

            //always calculate daysLeft
            try
            {
                param.DaysLeft = AbRegistrationFacade.TrialDaysLeft(trialMaxDays);
            }
            catch (NullReferenceException e)
            {
                Log.Error(e);
                param.DaysLeft = trialMaxDays;
            }

            if (TestTrial15Mode)
            {
                param.DaysLeft = 15;
            }

            if (TestTrialOverMode || TestTrialOverFirstTimeMode)
            {
                param.DaysLeft = 0;
            }

            if (TestTrialOverFirstTimeMode)
            {
                Settings.IsExpired = false;
            }

            return param;
        }

        /// <summary>
        /// Gets the current application information.
        /// </summary>
        /// <returns>Returns the <see cref="AppInformation"/>.</returns>
        public AppInformation GetAppInformation()
        {
            return this.CreateAppInformation();
        }

        /// <summary>
        /// Method for installation tasks.
        /// </summary>
        protected virtual void OnTrackInstall()
        {
            // event means: The "Work" (installation) is done and the product is used for the first time.
            AbTelemetryFacade.SendOrAddEventTelemetry(AbstractApplication.TelemetryCategory, "install");
        }

        /// <summary>
        /// Method for uninstall tasks.
        /// </summary>
        protected virtual void OnTrackUninstall()
        {
            // event means: The "Work" (uninstallation) is about to start...
            AbTelemetryFacade.AddLocalEventTelemetry(AbstractApplication.TelemetryCategory, "uninstall");

            //Send all local stored telemetry data if there are some.
            if (AbTelemetryFacade.GetTelemetryEntryCount() > 0)
            {
                AbTelemetryFacade.SendLocalTelemetry();
            }
        }

        /// <summary>
        /// Method for application start tasks.
        /// </summary>
        protected virtual void OnTrackStart(bool autorun)
        {
            // event means: The user just "fired up" (highly complicated step) the application
            AbTelemetryFacade.AddLocalEventTelemetry(AbstractApplication.TelemetryCategory, "start", autorun);

            //Send all local stored telemetry data if there are some.
            if (AbTelemetryFacade.GetTelemetryEntryCount() > 0)
            {
                AbTelemetryFacade.SendLocalTelemetry();
            }
        }

        /// <summary>
        /// Method for application stop tasks.
        /// </summary>
        protected virtual void
        OnTrackStop(bool systemShutdown)
        {
            if (!AbstractApplication.InstallMode && !AbstractApplication.UninstallMode)
            {
                // event means: The user just "closed" (mildly complicated step) the application, but does not "work" with the application
                AbTelemetryFacade.AddLocalEventTelemetry(AbstractApplication.TelemetryCategory, "shutdown", systemShutdown);

                //If system shutdown or windows log off local telemetry will be sended on next application start
                if (!systemShutdown && AbTelemetryFacade.GetTelemetryEntryCount() > 0)
                {
                    AbTelemetryFacade.SendLocalTelemetry();
                }
            }
        }

        /// <summary>
        /// Called when installer mode, before on application shutdown.
        /// </summary>
        protected virtual void OnInstallMode()
        {
        }

        /// <summary>
        /// Called when uninstaller mode, before on application shutdown.
        /// </summary>
        protected virtual void OnUninstallMode()
        {
        }

        /// <summary>
        /// Called when silent mode, before on application shutdown.
        /// </summary>
        protected virtual void OnSilentMode()
        {
        }

        /// <summary>
        /// Called when minimized mode, before started.
        /// </summary>
        protected virtual void OnMinimizedMode()
        {
        }

        /// <summary>
        /// Called when debug mode, before started.
        /// </summary>
        protected virtual void OnDebugMode()
        {
            AppInformation.DebugMode = true;
        }

        /// <summary>
        /// Called when test mode, before started.
        /// </summary>
        protected virtual void OnTestMode()
        {
            AppInformation.Version = 0.0001;
        }

        /// <summary>
        /// Called when info mode, before started.
        /// </summary>
        protected virtual void OnInfoMode()
        {
            MessageBox.Show("PromoTag: " + AppInformation.PromoTag);
        }

        /// <summary>
        /// Called when bugreporter mode and ONLY then. Used to test
        /// the bugreporter easily and thus let no developer left behind.
        /// </summary>
        protected virtual void OnBugReporterMode()
        {
            try
            {
                throw new ApplicationException("This is a bug reporter test!");
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// Called when RegistrationTest mode and ONLY then. Used to test
        /// the Registration easily and thus let testers left behind.
        /// </summary>
        protected virtual void OnTestRegistrationMode()
        {
            AppInformation.CompanyName = "Obrotia-Test";

            AbRegistrationFacade.Compose(AppInformation, Language.SelectedLanguage.CultureInfo, Log, AbRegistrationTypeEnum.Mandatory, Language, null);
            AbRegistrationFacade.StartRegistration();

            string path = ApplicationPathHelper.GetCompanyLocalAppDataPath(AppInformation.CompanyName);

            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        #endregion

        /// <summary>
        /// Initialize or detect multiple application instances.
        /// </summary>
        protected virtual bool InitializeSingleInstance()
        {
            const string separator = ".";

            return SingleInstance.Register("Obrotia" + separator + AppInformation.AppName, new ShowApplicationCommand(), true);
        }

        /// <summary>
        /// Eventually evaluates debug command line parameter.
        /// </summary>
        protected virtual void EvaluateDebugCommandLineParameter()
        {
            if (Environment.GetCommandLineArgs().Any(arg => arg == DebugParameter))
            {
                this.OnDebugMode();
            }
        }

        /// <summary>
        /// Evaluates command line parameters.
        /// </summary>
        /// <returns>Returns true on success or less interrupt the process.</returns>
        protected virtual bool EvaluateCommandLineParameters()
        {
            InstallMode = Environment.GetCommandLineArgs().Any(arg => arg == InstallParameter);

            UninstallMode = Environment.GetCommandLineArgs().Any(arg => arg == UninstallParameter);

            SilentMode = Environment.GetCommandLineArgs().Any(arg => arg == SilentParameter);

            MinimizedMode = Environment.GetCommandLineArgs().Any(arg => arg == MinimizedParameter);

            TestMode = Environment.GetCommandLineArgs().Any(arg => arg == TestParameter);

            TestTrial15Mode = Environment.GetCommandLineArgs().Any(arg => arg == TestTrial15Parameter);

            TestTrialOverMode = Environment.GetCommandLineArgs().Any(arg => arg == TestTrialOverParameter);

            TestTrialOverFirstTimeMode = Environment.GetCommandLineArgs().Any(arg => arg == TestTrialOverFirstTimeParameter);

            BugReporterMode = Environment.GetCommandLineArgs().Any(arg => arg == BugReporterParameter);

            TestRegistrationMode = Environment.GetCommandLineArgs().Any(arg => arg == TestRegistrationParameter);

            InfoMode = Environment.GetCommandLineArgs().Any(arg => arg == InfoParameter);

            AutorunMode = Environment.GetCommandLineArgs().Any(arg => arg == AutorunParameter);

            if (InstallMode)
            {
                this.OnTrackInstall();
                this.OnInstallMode();

                Application.Current.Shutdown();

                return false;
            }

            if (UninstallMode)
            {
                this.OnTrackUninstall();
                this.OnUninstallMode();

                Application.Current.Shutdown();

                return false;
            }

            if (BugReporterMode)
            {
                this.OnBugReporterMode();

                Application.Current?.Shutdown();

                return false;
            }

            if (TestRegistrationMode)
            {
                this.OnTestRegistrationMode();

                Application.Current?.Shutdown();

                return false;
            }

            if (InfoMode)
            {
                this.OnInfoMode();
            }

            if (TestMode)
            {
                this.OnTestMode();
            }

            if (SilentMode)
            {
                this.OnSilentMode();
            }

            if (MinimizedMode)
            {
                this.OnMinimizedMode();
            }

            return true;
        }

        /// <summary>
        /// Shows the splash screen if IsSplashScreenEnabled is true.
        /// </summary>
        protected virtual void ShowSplashScreen()
        {
            //show splash (if enabled)
            if (this.IsSplashScreenEnabled && !MinimizedMode)
            {
                string splashscreenPath = this.GetSplashScreenResourcePath();

                if (string.IsNullOrEmpty(splashscreenPath))
                {
                    this._splashScreen = new SplashScreen(Assembly.GetEntryAssembly(), "/Resources/Images/SplashScreen.png");
                }
                else
                {
                    this._splashScreen = new SplashScreen(Assembly.GetEntryAssembly(), splashscreenPath);
                }
                this._splashScreen.Show(false);
            }
        }

        /// <summary>
        /// Hide the splash screen.
        /// </summary>
        protected virtual void HideSplashScreen()
        {
            this._splashScreen?.Close(TimeSpan.Zero);
        }

        /// <summary>
        /// Show the tip delux screen.
        /// </summary>
        protected virtual void ShowTipScreen()
        {
            var param = GetTipScreenParameter();

            if (param.AppInformation == null)
            {
                param.AppInformation = AppInformation;
            }

            var window = new TipScreenWindow(param)
            {
                Owner = this.MainWindow,
                Title = AppInformation.Title
            };

            window.ShowDialog();
        }

        /// <summary>
        /// Called when the trial expired.
        /// </summary>
        protected virtual void OnTrialExpired()
        {
            Application.Current.Shutdown(1);
        }

        /// <summary>
        /// Shows the trial screen.
        /// </summary>
        protected virtual void ShowTrialScreen()
        {
            if (AppInformation.Features.Expires)
            {
                var param = GetTrialScreenParameter();
                if (param == null)
                {
                    throw new NullReferenceException("AppInformation.Features.Expires is true and TrialScreenParameter is null");
                }

                // daysLefts is lower than 0 => show trial is over screen window
                if (param.DaysLeft <= 0)
                {
                    var triolOverWindow = new TrialOverScreenWindow(param, TestTrialOverFirstTimeMode || !Settings.IsExpired)
                    {
                        Title = AppInformation.Title
                    };

                    if (this.MainWindow != null)
                    {
                        triolOverWindow.Owner = this.MainWindow;
                        triolOverWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    }
                    else
                    {
                        triolOverWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }

                    _ = triolOverWindow.ShowDialog();

                    Settings.IsExpired = true;
                    try
                    {
                        Settings.Save();
                    }
                    catch (ArgumentException exception)
                    {
                        Log?.Error(exception);
                    }

                    this.OnTrialExpired();
                }
                else
                {
                    if (Settings.IsExpired)
                    {
                        //Start again after expired...
                        try
                        {
                            Settings.IsExpired = false;
                            Settings.Save();
                        }
                        catch (ArgumentException exception)
                        {
                            Log?.Error(exception);
                        }
                    }
                    
                    // daysLeft is greater than 0 => show trial is running screen window
                    var trialRunningWindow = new TrialRunningScreenWindow(param)
                    {
                        Title = AppInformation.Title
                    };

                    if (this.MainWindow != null)
                    {
                        trialRunningWindow.Owner = this.MainWindow;
                        trialRunningWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    }
                    else
                    {
                        trialRunningWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }

                    _ = trialRunningWindow.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Show the main application window.
        /// </summary>
        protected virtual void ShowMainWindow()
        {
            var window = this.CreateMainWindow();
            if (window == null)
            {
                throw new ApplicationException("MainWindow is null");
            }

            Application.Current.MainWindow = window;
            window.Closing += this.MainWindow_Closing;
            window.Loaded += this.MainWindow_Loaded;
            window.ContentRendered += this.MainWindow_Rendered;

            if (MinimizedMode)
            {
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }

            //after start of application the shutdown mode must be changed to normal mode (OnMainWindowClose)
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;

            window.Show();
        }

        /// <summary>
        /// Initializes the logger.
        /// </summary>
        /// <param name="appInformation"></param>
        protected virtual void InitializeLogger(AppInformation appInformation)
        {
            if (AppInformation.DebugMode)
            {
                Log = new Log(appInformation, AbCoreInfo.VersionFormatted, CytaLinLevel.DEBUG);
            }
            else
            {
                Log = new Log(appInformation, AbCoreInfo.VersionFormatted, CytaLinLevel.INFO);
            }
        }

        /// <summary>
        /// Initializes the telemetry.
        /// </summary>
        /// <param name="appInformation"></param>
        /// <param name="language"></param>
        /// <param name="logger"></param>
        protected virtual void InitializeTelemetry(AppInformation appInformation, LanguageMeta language, ICytaLin logger)
        {
            AbTelemetryFacade.Compose(appInformation, language?.CultureInfo, 100, logger);
        }

        /// <summary>
        /// Initializes the bug reporter.
        /// </summary>
        protected virtual void InitializeBugReporter()
        {
            if (!AppInformation.DebugMode || (AppInformation.DebugMode && !Debugger.IsAttached))
            {
                AbBugReporterDefault.SetupExceptionHandling(Application.Current, AbBugReporterDefault.GetDefaultExceptionHandler(this.HandleException));
            }
            else
            {
                if (AppInformation.XamlDebugMode)
                {
                    AbBugReporterDefault.SetupExceptionHandling(Application.Current, new DebugExceptionHandler());
                }
            }
        }

        /// <summary>
        /// Initializes the application settings.
        /// </summary>
        /// <param name="appInformation"></param>
        /// <returns>Returns the settings interface.</returns>
        protected virtual ISettings InitializeSettings(AppInformation appInformation)
        {
            var settingsFile = ApplicationPathHelper.GetApplicationJsonSettingsPath(appInformation);

            ISettings settings = new BaseSettings(settingsFile);

            if (File.Exists(settingsFile))
            {
                var loadedSettings = BaseSettings.Load(settingsFile);
                settings = loadedSettings ?? settings;
            }

            return settings; //return created or loaded settings 
        }

        /// <summary>
        /// Initializes language.
        /// </summary>
        /// <param name="language"></param>
        /// <param name="logger"><see cref="Log"/></param>
        /// <returns></returns>
        protected virtual LanguageMeta InitializeLanguage(string language = null, ICytaLin logger = null)
        {
            Language = new Language(language, logger);
            return Language.SelectedLanguage;
        }

        /// <summary>
        /// Checks the LanvenexRegistration in <see cref="AppInformation.Features.LanvenexRegistration"/> is true.
        /// </summary>
        /// <param name="appInformation"></param>
        /// <returns></returns>
        protected virtual bool CheckLanvenexRegistration(AppInformation appInformation)
        {
            // when feature lanvenex registration enabled and registration data are missing then start registration
            if (AppInformation.Features.LanvenexRegistration)
            {
                return Model.LanvenexRegistration.LanvenexRegistration.CheckLanvenexRegistration(appInformation, AbRegistrationFacade.GetUserEmail(), Log);
            }

            return true;
        }
        
        /// <summary>
        /// Executes the AbRegistration class and check if registration is done.
        /// </summary>
        /// <param name="appInformation"></param>
        /// <returns></returns>
        protected virtual async Task<bool> CheckRegistration(AppInformation appInformation)
        {
            //optional registration
            if (AppInformation.Features.UseOptionalRegistration)
            {
                AbRegistrationFacade.Compose(appInformation, Language.SelectedLanguage.CultureInfo, Log, AbRegistrationTypeEnum.Optional, Language, null);
            }
            //mandatory registration
            else
            {
                AbRegistrationFacade.Compose(appInformation, Language.SelectedLanguage.CultureInfo, Log, AbRegistrationTypeEnum.Mandatory, Language, null);
            }

            return await AbRegistrationFacade.StartRegistrationBoolean();
        }

        /// <summary>
        /// Global exception handler.
        /// </summary>
        /// <param name="ex"></param>
        protected virtual async void HandleException(Exception ex)
        {
            Log?.Error("UNHANDLED EXCEPTION: " + ex);

            var bugreport = global::AbBugReporter.BugReporter.CreateBugReport(AppInformation, ex, Log?.FetchBufferedLogItems(), AbRegistrationFacade.GetUserEmail(), AbRegistrationFacade.GetUserId(), Language?.SelectedLanguage?.LanguageName);

            await global::AbBugReporter.BugReporter.ShowBugReporterPopup(bugreport, Log);
        }
        /// <summary>
        /// Application must override this method and create application specific AppInformation instance.
        /// </summary>
        protected abstract AppInformation CreateAppInformation();

        /// <summary>
        /// Application must override this method and create its own main window.
        /// </summary>
        protected abstract System.Windows.Window CreateMainWindow();

        /// <summary>
        /// Application can override this method to initialize itself.
        /// </summary>
        protected abstract void AppInitialization();
    }
}
