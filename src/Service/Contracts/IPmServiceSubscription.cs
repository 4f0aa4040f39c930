using System.ServiceModel;

namespace torneTec.PlatformManagement.Service.Contracts {
  /// <summary>
  /// Subscribes the caller to changes of a manager's data.
  /// </summary>
  [ServiceContract(CallbackContract = typeof(IPmServiceCallback))]
  public interface IPmServiceSubscription {
    [OperationContract]
    void Subscribe();

    [OperationContract]
    void Unsubscribe();
  }

  public interface IPmServiceCallback {
    [OperationContract(IsOneWay = true)]
    void ServiceChanged();
  }
}
