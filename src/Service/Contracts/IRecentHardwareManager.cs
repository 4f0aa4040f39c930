using System.ServiceModel;

namespace torneTec.PlatformManagement.Service.Contracts {
  /// <summary>
  /// Keeps the hardware used last, most recent first.
  /// </summary>
  [ServiceContract]
  public interface IRecentHardwareManager {
    [OperationContract]
    void AddHardware(string hardware);

    [OperationContract]
    string[] GetRecentHardware();
  }
}
