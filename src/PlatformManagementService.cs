/*
 * A Windows service that, when started, makes sure a shared application data folder exists,
 * creates a log handler, and hosts two WCF service objects over named pipes under the same base
 * address. The ActivityManager host must start: if it fails, everything is torn down and the
 * exception is rethrown, so the start fails. If the RecentHardwareManager host fails, the error is
 * logged and only that host is closed, and the service keeps running. OnStop and the failed-start
 * path both use DisposeAll to release the hosts and the log handler.
 */
using System;
using System.IO;
using System.Configuration.Install;
using System.ComponentModel;
using System.ServiceProcess;
using System.ServiceModel;

using System.Security.Principal;

using torneTec.PlatformManagement.Service;
using torneTec.PlatformManagement.Service.Contracts;
using Microsoft.Win32;
using System.ServiceModel.Channels;



namespace torneTec.PmServiceHost {
  public class PlatformManagementService : ServiceBase {

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component-Designer generiert Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      // 
      // Service1
      // 
      this.ServiceName = "Service1";
    }

    #endregion


    public PlatformManagementService() {
      InitializeComponent();
      // This must run after InitializeComponent, which sets the name to "Service1". CanStop lets
      // the service manager call OnStop, and AutoLog writes start and stop entries to the event
      // log.
      this.ServiceName = "torneTec PlatformManagement Service";
      CanStop = true;
      AutoLog = true;
    }

    /// <summary>
    /// These three fields are shared by OnStart and DisposeAll. Each stays null until OnStart
    /// reaches it, so DisposeAll checks each one first.
    /// </summary>
    private ServiceLogHandler logHandler;
    private ServiceHost activityManagerServiceHost;
    private ServiceHost recentHardwareManagerServiceHost;

    protected override void OnStart(string[] args) {
      try {
        string dataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"torneTec\PlatformManagement");
        if (!Directory.Exists(dataFolderPath)) {
          // If the folder cannot be created, the error is ignored and the start goes on without
          // the folder.
          try {
            // Throws exception if current user has no admin rights.
            Directory.CreateDirectory(dataFolderPath);
          } catch {
          }
        }

        this.logHandler = new ServiceLogHandler();
        if (logHandler != null) {
          try {
            this.activityManagerServiceHost = new ServiceHost(new ActivityManager(logHandler.CreateLogger(typeof(ActivityManager))), new Uri[] { new Uri("net.pipe://localhost/PlatformManagement/Services") });
            if (activityManagerServiceHost != null) {
              activityManagerServiceHost.AddServiceEndpoint(typeof(IActivityManager), new NetNamedPipeBinding(), "ActivityManager");
              activityManagerServiceHost.AddServiceEndpoint(typeof(IPmServiceEventSubscription), new NetNamedPipeBinding(), "ActivityManager/EventSubscription");
              activityManagerServiceHost.AddServiceEndpoint(typeof(IPmServiceSubscription), new NetNamedPipeBinding(), "ActivityManager/ServiceSubscription");
              activityManagerServiceHost.Open();
            }
            try {
              // This host uses the same base address as the activity host, so only the different
              // relative endpoint paths keep their pipe addresses apart.
              this.recentHardwareManagerServiceHost = new ServiceHost(new RecentHardwareManager(logHandler.CreateLogger(typeof(RecentHardwareManager))), new Uri[] { new Uri("net.pipe://localhost/PlatformManagement/Services") });
              if (recentHardwareManagerServiceHost != null) {
                recentHardwareManagerServiceHost.AddServiceEndpoint(typeof(IRecentHardwareManager), new NetNamedPipeBinding(), "RecentHardwareManager");
                recentHardwareManagerServiceHost.AddServiceEndpoint(typeof(IPmServiceSubscription), new NetNamedPipeBinding(), "RecentHardwareManager/ServiceSubscription");
                recentHardwareManagerServiceHost.Open();
              }
            } catch (Exception exc1) {
              // The error is only logged here. Nothing is rethrown, so the service still starts
              // with only the activity host.
              ServiceLogger logger = logHandler.CreateLogger(typeof(ServiceLogHandler));
              if (logger != null) {
                logger.LogError(exc1.Message);
              }
              if (recentHardwareManagerServiceHost != null) {
                try {
                  // Close is called only on an opened host. Dispose is called in every case, and
                  // any exception from either call is ignored.
                  if (recentHardwareManagerServiceHost.State == CommunicationState.Opened) {
                    recentHardwareManagerServiceHost.Close();
                  }
                  ((IDisposable) recentHardwareManagerServiceHost).Dispose();
                } catch { }
              }
            }
          } catch (Exception exc) {
            ServiceLogger logger = logHandler.CreateLogger(typeof(ServiceLogHandler));
            if (logger != null) {
              logger.LogError(exc.Message);
            }
            // An activity host failure also disposes the log handler and fails the start.
            DisposeAll();
            throw;
          }
        }
        // A failed start reaches the service manager, which logs it.
      } catch { throw; }
    }

    protected override void OnStop() {
      DisposeAll();
    }

    /// <summary>
    /// The hosts are released in the reverse order of opening, and the log handler is released
    /// last. Each step catches its own exception, so one failure does not block the remaining
    /// cleanup.
    /// </summary>
    protected void DisposeAll() {
      if (recentHardwareManagerServiceHost != null) {
        try {
          if (recentHardwareManagerServiceHost.State == CommunicationState.Opened) {
            recentHardwareManagerServiceHost.Close();
          }
          ((IDisposable) recentHardwareManagerServiceHost).Dispose();
        } catch { }
      }
      if (activityManagerServiceHost != null) {
        try {
          if (activityManagerServiceHost.State == CommunicationState.Opened) {
            activityManagerServiceHost.Close();
          }
          ((IDisposable) activityManagerServiceHost).Dispose();
        } catch { }
      }
      if (logHandler != null) {
        try {
          logHandler.Dispose();
        } catch { }
      }
    }
  }
}
