// Stand-in for the phone's part of Xamarin.Essentials (its served netstandard build only throws):
// the members the app calls. SecureStorage keeps its values in a file under the user's folder,
// VersionTracking reads the running program's version, and Email prints the message it would
// hand to the mail app.
using System.Reflection;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "branoza", "securestorage.json");

        static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static Task<string> GetAsync(string key)
        {
            lock (typeof(SecureStorage))
                return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (typeof(SecureStorage))
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version?.ToString();
    }

    public class FeatureNotSupportedException : NotSupportedException { }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine("[email] would compose to " + string.Join(", ", message.To ?? new List<string>()) + ": " + message.Subject + "\n" + message.Body);
            return Task.CompletedTask;
        }
    }
}
