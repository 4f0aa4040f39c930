using System.ServiceModel;

namespace torneTec.PlatformManagement.Service.Contracts {
  /// <summary>
  /// Subscribes the caller to the activities that start and stop.
  /// </summary>
  [ServiceContract(CallbackContract = typeof(IPmServiceEventCallback))]
  public interface IPmServiceEventSubscription {
    [OperationContract]
    void SubscribeEvents();

    [OperationContract]
    void UnsubscribeEvents();
  }

  public interface IPmServiceEventCallback {
    [OperationContract(IsOneWay = true)]
    void ActivityStarted(string activity);

    [OperationContract(IsOneWay = true)]
    void ActivityStopped(string activity);
  }
}
