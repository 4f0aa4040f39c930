/*
 * Tracks running activity names in start order, each name at most once, in one shared service
 * instance. A start or stop that changes the list first sends ActivityStarted or ActivityStopped
 * to event subscribers, then ServiceChanged to base subscribers via OnServiceChanged. Event
 * subscribers are kept by session, apart from the base class's subscribers.
 */
using System.Collections.Generic;
using System.ServiceModel;
using torneTec.PlatformManagement.Service.Contracts;

namespace torneTec.PlatformManagement.Service {
  /// <summary>
  /// Keeps the running activities in the order they started and tells subscribers of each change.
  /// </summary>
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
  public class ActivityManager : PmService, IActivityManager, IPmServiceEventSubscription {
    private readonly List<string> activities = new List<string>();
    private readonly Dictionary<string, IPmServiceEventCallback> eventSubscribers = new Dictionary<string, IPmServiceEventCallback>();

    public ActivityManager(ServiceLogger logger) : base(logger) {
    }

    public void StartActivity(string activity) {
      // Starting a name already present changes nothing and notifies no one, so starting "a" twice
      // leaves one "a" and one notification.
      if (!activities.Contains(activity)) {
        activities.Add(activity);
        Notify(eventSubscribers, callback => callback.ActivityStarted(activity));
        OnServiceChanged();
      }
    }

    public void StopActivity(string activity) {
      // Remove returns false for a name that is not running, so stopping it sends nothing.
      if (activities.Remove(activity)) {
        Notify(eventSubscribers, callback => callback.ActivityStopped(activity));
        OnServiceChanged();
      }
    }

    public string[] GetActivities() {
      return activities.ToArray();
    }

    public void SubscribeEvents() {
      Subscribe(eventSubscribers);
    }

    public void UnsubscribeEvents() {
      eventSubscribers.Remove(OperationContext.Current.SessionId);
    }
  }
}
