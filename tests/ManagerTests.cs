/*
 * Hosts managers over local net.tcp, with the test class itself as the duplex callback. Each
 * callback is queued as "+name", "-name" or "changed". Next reads these in order and waits up to
 * two seconds. Each test uses its own port.
 */
using System.Collections.Concurrent;
using System.IO;
using System.ServiceModel;
using System.Text.RegularExpressions;
using torneTec.PlatformManagement.Service;
using torneTec.PlatformManagement.Service.Contracts;
using Xunit;

public class ManagerTests : IPmServiceEventCallback, IPmServiceCallback {
  private readonly BlockingCollection<string> calls = new BlockingCollection<string>();

  void IPmServiceEventCallback.ActivityStarted(string activity) {
    calls.Add("+" + activity);
  }

  void IPmServiceEventCallback.ActivityStopped(string activity) {
    calls.Add("-" + activity);
  }

  void IPmServiceCallback.ServiceChanged() {
    calls.Add("changed");
  }

  private string Next() {
    string call;
    // Returns null when nothing arrives within 2000 ms, which lets tests assert that no callback
    // was sent.
    return calls.TryTake(out call, 2000) ? call : null;
  }

  private T Connect<T>(object manager, int port) {
    string address = "net.tcp://localhost:" + port + "/Manager";
    ServiceHost host = new ServiceHost(manager);
    host.AddServiceEndpoint(typeof(T), new NetTcpBinding(SecurityMode.None), address);
    host.Open();
    // Passing this as the callback instance routes the server's callbacks to the methods above.
    return new DuplexChannelFactory<T>(this, new NetTcpBinding(SecurityMode.None), address).CreateChannel();
  }

  [Fact]
  public void ActivitiesChangeOnceAndTellEventSubscribers() {
    ActivityManager manager = new ActivityManager(null);
    Connect<IPmServiceEventSubscription>(manager, 18731).SubscribeEvents();
    manager.StartActivity("a");
    manager.StartActivity("b");
    // A duplicate start sends no "+a", and stopping the unknown "x" sends nothing, so the fourth
    // Next returns null.
    manager.StartActivity("a");
    manager.StopActivity("a");
    manager.StopActivity("x");
    Assert.Equal(new[] { "b" }, manager.GetActivities());
    Assert.Equal(new[] { "+a", "+b", "-a", null }, new[] { Next(), Next(), Next(), Next() });
  }

  [Fact]
  public void GoneSubscriberIsDroppedAfterOneLoggedError() {
    StringWriter log = new StringWriter();
    ActivityManager manager = new ActivityManager(new ServiceLogger(log, typeof(ActivityManager)));
    IPmServiceSubscription subscription = Connect<IPmServiceSubscription>(manager, 18732);
    subscription.Subscribe();
    ((ICommunicationObject) subscription).Abort();
    manager.StartActivity("a");
    manager.StartActivity("b");
    manager.StartActivity("c");
    Assert.Single(Regex.Matches(log.ToString(), " ERROR ActivityManager: "));
  }

  [Fact]
  public void RecentHardwareKeepsTenOnceAndTellsSubscribersUntilUnsubscribe() {
    RecentHardwareManager manager = new RecentHardwareManager(null);
    IPmServiceSubscription subscription = Connect<IPmServiceSubscription>(manager, 18733);
    subscription.Subscribe();
    for (int i = 0; i < 12; i++) {
      manager.AddHardware("h" + i);
    }
    // After h0 to h11 the list is h11 down to h2, because h0 and h1 fell off. Adding h5 moves it
    // to the front without dropping anything.
    manager.AddHardware("h5");
    Assert.Equal(new[] { "h5", "h11", "h10", "h9", "h8", "h7", "h6", "h4", "h3", "h2" }, manager.GetRecentHardware());
    // Twelve adds plus one more give thirteen ServiceChanged calls.
    for (int i = 0; i < 13; i++) {
      Assert.Equal("changed", Next());
    }
    subscription.Unsubscribe();
    // After Unsubscribe this add must produce no callback.
    manager.AddHardware("h0");
    Assert.Null(Next());
  }
}
