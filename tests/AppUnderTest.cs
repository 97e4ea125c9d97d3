using System;
using System.IO;
using DorviNix.ApiServer;
using DorviNix.PhoneHost;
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

        public static AppUnderTest Start()
        {
            AppUnderTest app = new AppUnderTest();
            app.Server = ShopServer.Start(0);
            Environment.SetEnvironmentVariable("DORVINIX_API_BASE", app.Server.BaseUrl);
            Environment.SetEnvironmentVariable("DORVINIX_STORAGE_DIR", Path.Combine(Path.GetTempPath(), "dorvinix-" + Guid.NewGuid().ToString("N")));
            System.IO.IsolatedStorage.IsolatedStorageSettings.Reset();
            app.Output = new StringWriter();
            app.Phone = Phone.Start(app.Output);
            return app;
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
