using System;
using System.IO;

namespace torneTec.PlatformManagement.Service {
  /// <summary>
  /// Owns Service.log in the data folder and hands out its loggers.
  /// </summary>
  public class ServiceLogHandler : IDisposable {
    private TextWriter writer;

    public ServiceLogHandler() {
      string dataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"torneTec\PlatformManagement");
      try {
        writer = TextWriter.Synchronized(new StreamWriter(Path.Combine(dataFolderPath, "Service.log"), true) { AutoFlush = true });
      } catch (IOException) {
      } catch (UnauthorizedAccessException) {
      }
    }

    /// <summary>
    /// A logger for the type, or null when there is no log file.
    /// </summary>
    public ServiceLogger CreateLogger(Type type) {
      return writer == null ? null : new ServiceLogger(writer, type);
    }

    public void Dispose() {
      if (writer != null) {
        writer.Dispose();
        writer = null;
      }
    }
  }
}
