// Stand-in for the phone platform that loads the app: it sets up Xamarin.Forms' platform
// services and the device services, starts the App, takes the service requests pushed to this
// phone, shows the screen as text and takes typed commands on standard input:
//   tap N, type N text, toggle N, menu, back, yes, no, wait S, quit
// N is a line's number or an element's text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MeldeTia.Host
{
    public static class Program
    {
        static readonly MainLoop loop = new MainLoop();
        static readonly List<AlertArguments> alerts = new List<AlertArguments>();
        static readonly object subscriber = new object();
        static Screen screen;
        static string printed;

        public static void Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var input = new Thread(ReadCommands) { IsBackground = true };
            loop.Add(Start);
            loop.Add(() => input.Start());
            loop.AfterEach = () => Print(false);
            loop.Run();
        }

        static void Start()
        {
            Device.PlatformServices = new PlatformServices(loop);
            Device.Info = new PhoneInfo();
            DependencyService.Register<Xamarin.Forms.Internals.ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<ISqliteServices, SqliteServices>();
            DependencyService.Register<ISecureStoreServices, SecureStoreServices>();
            DependencyService.Register<ICallingServices, CallingServices>();
            DependencyService.Register<IFacebookServices, FacebookServices>();
            DependencyService.Register<ISocketServices, SocketServices>();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, alert) => alerts.Add(alert));

            App.ScreenWidth = 360;
            App.ScreenHeight = 640;
            var app = new App();
            Application.Current = app;
            app.PropertyChanging += (sender, e) =>
            {
                // A new root page replaces the modal pages over the old one, as a phone's does.
                if (e.PropertyName == nameof(Application.MainPage))
                    while (app.MainPage.Navigation.ModalStack.Count > 0)
                        app.MainPage.Navigation.PopModalAsync(false);
            };
            Push.Start(loop);
        }

        static void Print(bool always)
        {
            var next = Screen.Read(alerts.Take(1).Select(Describe));
            var shown = next.Chain.Last();
            var before = screen?.Chain.Last();
            if (shown != before)
            {
                // A page coming on screen appears, as a renderer makes it; that may change it.
                before?.SendDisappearing();
                shown.SendAppearing();
                next = Screen.Read(alerts.Take(1).Select(Describe));
            }
            screen = next;
            var text = next.ToString();
            if (always || text != printed)
                Console.Write(text);
            printed = text;
        }

        static string Describe(AlertArguments alert) =>
            $"alert: {alert.Title}: {alert.Message} [{string.Join(" / ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]";

        static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                Console.WriteLine("> " + line);
                var words = line.Split(' ', 3);
                if (words[0] == "quit")
                    break;
                if (words[0] == "wait")
                {
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
                    loop.Invoke(() => Print(true));
                    continue;
                }
                loop.Invoke(() => { Run(words, line); Print(true); });
            }
            loop.Stop();
        }

        static void Run(string[] words, string line)
        {
            switch (words[0])
            {
                case "tap":
                    Find(line.Substring(4), l => l.Tap != null)?.Tap();
                    break;
                case "type":
                    var target = Find(words[1], l => l.Type != null);
                    target?.Type(words.Length > 2 ? words[2] : "");
                    break;
                case "toggle":
                    Find(line.Substring(7), l => l.Toggle != null)?.Toggle();
                    break;
                case "menu":
                    var flyout = screen.Chain.OfType<MasterDetailPage>().LastOrDefault();
                    if (flyout != null)
                        flyout.IsPresented = !flyout.IsPresented;
                    break;
                case "back":
                    Back();
                    break;
                case "yes":
                case "no":
                    if (alerts.Count == 0)
                        break;
                    alerts[0].SetResult(words[0] == "yes" && alerts[0].Accept != null);
                    alerts.RemoveAt(0);
                    break;
                default:
                    Console.WriteLine("(unknown command)");
                    break;
            }
        }

        /// <summary>A line by its number, else the first whose text ends with or holds the words.</summary>
        static ScreenLine Find(string what, Func<ScreenLine, bool> can)
        {
            what = what.Trim();
            var lines = screen.Lines;
            ScreenLine found = int.TryParse(what, out var n) && n >= 1 && n <= lines.Count ? lines[n - 1]
                : lines.Where(can).FirstOrDefault(l => l.Text.EndsWith(": " + what) || l.Text.EndsWith(" " + what))
                  ?? lines.Where(can).FirstOrDefault(l => l.Text.Contains(what));
            if (found == null || !can(found))
            {
                Console.WriteLine("(nothing to do with " + what + ")");
                return null;
            }
            return found;
        }

        /// <summary>The phone's back key: closes the menu, else pops a page, else a modal page.</summary>
        static void Back()
        {
            var flyout = screen.Chain.OfType<MasterDetailPage>().LastOrDefault();
            if (flyout != null && flyout.IsPresented)
            {
                flyout.IsPresented = false;
                return;
            }
            var navigation = screen.Chain.OfType<NavigationPage>().LastOrDefault(p => p.Navigation.NavigationStack.Count > 1);
            if (navigation != null)
                navigation.PopAsync();
            else if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                Application.Current.MainPage.Navigation.PopModalAsync();
        }
    }

    /// <summary>
    /// Push: the device token this phone registered at its first start, kept as a phone's push
    /// registration keeps it, and the service requests sent to it, fetched from the back end and
    /// handed to the App on the main thread.
    /// </summary>
    static class Push
    {
        public static void Start(MainLoop loop)
        {
            if (string.IsNullOrEmpty(Persistents.values.Token))
            {
                Persistents.values.Token = "device-" + Guid.NewGuid().ToString("N");
                Persistents.Save();
            }
            var api = ApiAddress.Base;
            if (api == null)
                return;
            var address = api.TrimEnd('/') + "/push/" + Persistents.values.Token;
            var thread = new Thread(() =>
            {
                using var client = new HttpClient();
                while (true)
                {
                    try
                    {
                        var requests = JsonConvert.DeserializeObject<List<ServiceRequest>>(client.GetStringAsync(address).Result);
                        foreach (var request in requests)
                            loop.Add(() => ((App)Application.Current).ReceiveNotificationService(request));
                    }
                    catch (Exception)
                    {
                    }
                    Thread.Sleep(1000);
                }
            }) { IsBackground = true };
            thread.Start();
        }
    }
}
