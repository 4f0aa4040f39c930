using System.ServiceModel;

namespace torneTec.PlatformManagement.Service.Contracts {
  /// <summary>
  /// Starts and stops the platform's activities and lists the running ones.
  /// </summary>
  [ServiceContract]
  public interface IActivityManager {
    [OperationContract]
    void StartActivity(string activity);

    [OperationContract]
    void StopActivity(string activity);

    [OperationContract]
    string[] GetActivities();
  }
}
