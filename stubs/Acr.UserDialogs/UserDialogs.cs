// Stand-in for Acr.UserDialogs (not served by any registry): the members the app calls.
// There is no phone screen here, so a toast is written to the console and the loading
// indicator only keeps a flag that the platform stand-in (host/) can show.
namespace Acr.UserDialogs
{
    public enum ToastPosition { Bottom, Top }

    public enum MaskType { None, Clear, Black, Gradient }

    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }
        public string Message { get; }
        public ToastPosition Position { get; set; }
    }

    public interface IProgressDialog : IDisposable { }

    public interface IUserDialogs
    {
        bool IsLoading { get; }
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
        IDisposable Toast(ToastConfig config);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        public bool IsLoading { get; private set; }

        class Progress : IProgressDialog
        {
            readonly UserDialogs owner;
            public Progress(UserDialogs owner) { this.owner = owner; }
            public void Dispose() => owner.IsLoading = false;
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            IsLoading = show;
            return new Progress(this);
        }

        public void ShowLoading(string title = null, MaskType? maskType = null) => IsLoading = true;

        public void HideLoading() => IsLoading = false;

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null) => Toast(new ToastConfig(title));

        public IDisposable Toast(ToastConfig config)
        {
            Console.WriteLine("[toast] " + config.Message);
            return new Progress(this);
        }
    }
}
