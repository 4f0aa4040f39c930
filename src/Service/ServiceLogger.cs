using System;
using System.IO;

namespace torneTec.PlatformManagement.Service {
  /// <summary>
  /// Writes the errors of one type into the service's log.
  /// </summary>
  public class ServiceLogger {
    private readonly TextWriter writer;
    private readonly Type type;

    public ServiceLogger(TextWriter writer, Type type) {
      this.writer = writer;
      this.type = type;
    }

    public void LogError(string message) {
      writer.WriteLine("{0:s} ERROR {1}: {2}", DateTime.Now, type.Name, message);
    }
  }
}
