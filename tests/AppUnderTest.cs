using System;
using System.IO;
using System.Reflection;
using DorviNix.ApiServer;
using DorviNix.PhoneHost;
using DorviNix.ViewModels;
using LanroVik.Navigation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorviNix.Tests
{
    /// <summary>
    /// The server replacement on a free loopback port, a fresh isolated storage folder, and the app
    /// started on them through the host example's pieces, as a user starts it.
    /// </summary>
    public sealed class AppUnderTest : IDisposable
    {
        public ShopServer Server { get; private set; }

        public Phone Phone { get; private set; }

        public StringWriter Output { get; private set; }

        public string StorageDir { get; private set; }

        public static AppUnderTest Start()
        {
            return Start(Path.Combine(Path.GetTempPath(), "dorvinix-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Starts the app on the given isolated storage folder; the folder of an ended app is a
        /// restart of that app. As in a new process, the page map, the search history and the
        /// pages' tombstone flags that the app fills once per process start empty.
        /// </summary>
        public static AppUnderTest Start(string storageDir)
        {
            AppUnderTest app = new AppUnderTest();
            app.Server = ShopServer.Start(0);
            app.StorageDir = storageDir;
            Environment.SetEnvironmentVariable("DORVINIX_API_BASE", app.Server.BaseUrl);
            Environment.SetEnvironmentVariable("DORVINIX_STORAGE_DIR", storageDir);
            System.IO.IsolatedStorage.IsolatedStorageSettings.Reset();
            typeof(PageMapping).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(AuctionSearchHistoryModel).GetField("searchHistoryList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            EmptyTombstoneFlags();
            app.Output = new StringWriter();
            app.Phone = Phone.Start(app.Output);
            return app;
        }

        /// <summary>The library's tombstone flag of each page, empty as a new process starts.</summary>
        public static void EmptyTombstoneFlags()
        {
            typeof(TBTombstoneHelper).GetField("tombstonePageStack", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Collections.Generic.Dictionary<string, bool>());
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DORVINIX_API_BASE", null);
            // The app's toasts and progress bar go with it, so the next app's first toast opens (and prints).
            foreach (System.Windows.Controls.Primitives.Popup popup in System.Windows.Controls.Primitives.Popup.OpenPopups)
            {
                popup.IsOpen = false;
            }
            Server.Dispose();
        }
    }
}
