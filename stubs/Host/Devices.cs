// Stand-in for the phone platform: the implementations of the app's device and service
// interfaces that a phone's platform code registers with DependencyService.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MeldeTia.Host
{
    /// <summary>The database folder: the setting MELDETIA_DATA, default ./data.</summary>
    class SqliteServices : ISqliteServices
    {
        public string DirectoryDB
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("MELDETIA_DATA");
                folder = string.IsNullOrEmpty(folder) ? "data" : folder;
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }

    /// <summary>
    /// The phone's secure store: each secret in a file of its own in the keystore folder beside
    /// the database, where a phone keeps it in its keystore.
    /// </summary>
    class SecureStoreServices : ISecureStoreServices
    {
        static string PathOf(string name)
        {
            var folder = Path.Combine(new SqliteServices().DirectoryDB, "keystore");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        public string GetSecret(string name)
        {
            var path = PathOf(name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public void SetSecret(string name, string value) => File.WriteAllText(PathOf(name), value ?? "");
    }

    /// <summary>The phone's dialler: says the number it would dial.</summary>
    class CallingServices : ICallingServices
    {
        public Task<bool> CallingNumber(string number)
        {
            Console.WriteLine("(calling " + number + ")");
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// The Facebook sign-in: the profile is the setting MELDETIA_FACEBOOK ("id,email"), handed to
    /// the app as the platform's sign-in callback does; unset, the user cancelled the sign-in.
    /// </summary>
    class FacebookServices : IFacebookServices
    {
        static string Setting => Environment.GetEnvironmentVariable("MELDETIA_FACEBOOK");

        public async Task GetLoginFacebook()
        {
            if (string.IsNullOrEmpty(Setting))
                return;
            var parts = Setting.Split(',');
            var profile = new ProfileFacebook { faceID = parts[0], email = parts.Length > 1 ? parts[1] : null };
            await DependencyService.Get<IHelperServices>().ChangeRootAppPage("register", profile);
        }

        public Task<bool> GetSessionFacebook() => Task.FromResult(!string.IsNullOrEmpty(Setting));
    }

    /// <summary>The socket subscription: keeps the lobby joined.</summary>
    class SocketServices : ISocketServices
    {
        public string Lobby { get; private set; }

        public Task<bool> Suscribe(string lobby)
        {
            Lobby = lobby;
            return Task.FromResult(true);
        }

        public bool Unsuscribe()
        {
            Lobby = null;
            return true;
        }
    }
}
