using System.ServiceProcess;

namespace torneTec.PmServiceHost {
  static class Program {
    /// <summary>
    /// Der Haupteinstiegspunkt für die Anwendung.
    /// </summary>
    static void Main() {
      // Only one service runs in this process.
      ServiceBase[] ServicesToRun;
      ServicesToRun = new ServiceBase[] 
			{ 
				new PlatformManagementService() 
			};
      // Blocks until the service stops and works only when the service manager starts the process.
      ServiceBase.Run(ServicesToRun);
    }
  }
}
