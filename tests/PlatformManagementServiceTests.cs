/*
 * Derives from the service so it can call the protected OnStart and OnStop directly. Starting must
 * open a host with three endpoints, and stopping must close it. Logging must append a line made of
 * a sortable timestamp, ERROR, the type name and the message.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using torneTec.PlatformManagement.Service;
using torneTec.PmServiceHost;
using Xunit;

/// <summary>
/// Start and log tests; both open Service.log, so they share a class.
/// </summary>
public class PlatformManagementServiceTests : PlatformManagementService {
  [Fact]
  public void StartOpensActivityHostAndStopClosesIt() {
    OnStart(null);
    // Reads the private host field by name, so renaming that field breaks this test.
    ServiceHost host = (ServiceHost) typeof(PlatformManagementService).GetField("activityManagerServiceHost", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
    Assert.Equal(CommunicationState.Opened, host.State);
    Assert.Equal(3, host.Description.Endpoints.Count);
    OnStop();
    Assert.Equal(CommunicationState.Closed, host.State);
  }

  [Fact]
  public void LoggerWritesErrorLineIntoServiceLog() {
    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"torneTec\PlatformManagement");
    // The handler swallows IO errors, so without this folder CreateLogger would return null.
    Directory.CreateDirectory(folder);
    // Disposing closes the log file so it can be read back.
    using (ServiceLogHandler handler = new ServiceLogHandler()) {
      handler.CreateLogger(typeof(ActivityManager)).LogError("disk full");
    }
    string[] lines = File.ReadAllLines(Path.Combine(folder, "Service.log"));
    Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d ERROR ActivityManager: disk full$", lines[lines.Length - 1]);
  }
}
