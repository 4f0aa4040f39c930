/*
 * Keeps up to ten hardware names, most recent first, each name once. Every add notifies
 * subscribers, even when the order stays the same.
 */
using System.Collections.Generic;
using System.ServiceModel;
using torneTec.PlatformManagement.Service.Contracts;

namespace torneTec.PlatformManagement.Service {
  /// <summary>
  /// Keeps the hardware used last, most recent first, each name once.
  /// </summary>
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
  public class RecentHardwareManager : PmService, IRecentHardwareManager {
    private const int MaxCount = 10;
    private readonly List<string> recentHardware = new List<string>();

    public RecentHardwareManager(ServiceLogger logger) : base(logger) {
    }

    public void AddHardware(string hardware) {
      // Removing first and then inserting at the front moves a name already present to the front
      // instead of duplicating it.
      recentHardware.Remove(hardware);
      recentHardware.Insert(0, hardware);
      if (recentHardware.Count > MaxCount) {
        // One add can exceed the limit by one at most, so dropping index 10 removes the oldest
        // entry.
        recentHardware.RemoveAt(MaxCount);
      }
      OnServiceChanged();
    }

    public string[] GetRecentHardware() {
      return recentHardware.ToArray();
    }
  }
}
