/*
 * Keeps subscriber callbacks by WCF session id and fans each change out to them. Notify calls
 * every stored callback and removes any that throws, logging its message when a logger exists.
 * Derived managers call OnServiceChanged after each change so ServiceChanged subscribers hear of
 * it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using torneTec.PlatformManagement.Service.Contracts;

namespace torneTec.PlatformManagement.Service {
  /// <summary>
  /// Base of the managers: keeps their subscribers by session and tells them of each change.
  /// </summary>
  public abstract class PmService : IPmServiceSubscription {
    private readonly ServiceLogger logger;
    private readonly Dictionary<string, IPmServiceCallback> subscribers = new Dictionary<string, IPmServiceCallback>();

    protected PmService(ServiceLogger logger) {
      this.logger = logger;
    }

    public void Subscribe() {
      Subscribe(subscribers);
    }

    public void Unsubscribe() {
      subscribers.Remove(OperationContext.Current.SessionId);
    }

    protected static void Subscribe<T>(Dictionary<string, T> callbacks) {
      // A session that subscribes again replaces its earlier channel, so each session holds one
      // callback.
      callbacks[OperationContext.Current.SessionId] = OperationContext.Current.GetCallbackChannel<T>();
    }

    /// <summary>
    /// Calls each callback, dropping and logging those that throw.
    /// </summary>
    protected void Notify<T>(Dictionary<string, T> callbacks, Action<T> call) {
      // Loops over a copy, because removing a failed callback from the dictionary while
      // enumerating it would throw.
      foreach (KeyValuePair<string, T> callback in new List<KeyValuePair<string, T>>(callbacks)) {
        try {
          call(callback.Value);
        } catch (Exception exc) {
          callbacks.Remove(callback.Key);
          // The logger may be null; failures are then dropped without a log line.
          if (logger != null) {
            logger.LogError(exc.Message);
          }
        }
      }
    }

    protected void OnServiceChanged() {
      Notify(subscribers, callback => callback.ServiceChanged());
    }
  }
}
