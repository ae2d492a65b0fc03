// Stand-in for the phone platform: the screen, as text. It finds the page shown (the top modal
// page, else the flyout's detail or menu, the navigation page's current page, the tabbed page's
// current tab), makes it platform-enabled as a renderer does, and lists what is on it as
// numbered lines, each remembered with what a tap, a typed text or a toggle does to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MeldeTia.Host
{
    public class ScreenLine
    {
        public string Text;
        public Action Tap;
        public Action<string> Type;
        public Action Toggle;
    }

    public class Screen
    {
        public readonly List<ScreenLine> Lines = new List<ScreenLine>();
        public readonly List<Page> Chain = new List<Page>();
        public string Title = "";

        public static Screen Read(IEnumerable<string> alerts)
        {
            var screen = new Screen();
            var app = Application.Current;
            Page page = app.MainPage;
            var modals = page.Navigation.ModalStack;
            if (modals.Count > 0)
                page = modals.Last();
            screen.Descend(page);
            var shown = screen.Chain.Last();
            screen.Title = screen.Chain.Select(p => p.Title).LastOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";
            if (shown.IsBusy)
                screen.Add("(cargando)");
            screen.Walk(shown is ContentPage content ? content.Content : null, screen.Lines);
            var navigated = screen.Chain.LastOrDefault(p => p.Parent is NavigationPage) ?? shown;
            foreach (var item in navigated.ToolbarItems)
                screen.Add("toolbar: " + item.Text, () => ((IMenuItemController)item).Activate());
            foreach (var tabbed in screen.Chain.OfType<TabbedPage>())
                foreach (var tab in tabbed.Children)
                    screen.Add("tab: " + tab.Title + (tab == tabbed.CurrentPage ? " *" : ""), () => tabbed.CurrentPage = tab);
            foreach (var alert in alerts)
                screen.Add(alert);
            return screen;
        }

        void Descend(Page page)
        {
            page.IsPlatformEnabled = true;
            Chain.Add(page);
            switch (page)
            {
                case MasterDetailPage flyout:
                    Descend(flyout.IsPresented ? flyout.Master : flyout.Detail);
                    break;
                case NavigationPage navigation when navigation.CurrentPage != null:
                    Descend(navigation.CurrentPage);
                    break;
                case TabbedPage tabbed when tabbed.CurrentPage != null:
                    Descend(tabbed.CurrentPage);
                    break;
            }
        }

        public override string ToString()
        {
            var text = new StringBuilder("== " + Title + " ==\n");
            for (int i = 0; i < Lines.Count; i++)
                text.Append(i + 1).Append(' ').Append(Lines[i].Text).Append('\n');
            return text.ToString();
        }

        void Add(string text, Action tap = null) => Lines.Add(new ScreenLine { Text = text, Tap = tap });

        void Walk(Element element, List<ScreenLine> into)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
                return;
            // Only the first TapGestureRecognizer is used, and SendTapped fires it on a single tap
            // whatever its NumberOfTapsRequired. On a real platform, a recognizer that needs two
            // taps waits for the second.
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            Action tapped = tap == null ? null : () => tap.SendTapped((View)element);
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrWhiteSpace(label.Text) || tapped != null)
                        into.Add(new ScreenLine { Text = "label: " + label.Text, Tap = tapped });
                    return;
                case Entry entry:
                    into.Add(new ScreenLine { Text = $"entry: {entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}", Type = entry.IsEnabled ? t => entry.Text = t : null });
                    return;
                case Editor editor:
                    into.Add(new ScreenLine { Text = $"entry: {editor.Placeholder}: {editor.Text}", Type = t => editor.Text = t });
                    return;
                case Switch toggle:
                    into.Add(new ScreenLine { Text = "switch: " + (toggle.IsToggled ? "on" : "off"), Toggle = () => toggle.IsToggled = !toggle.IsToggled });
                    return;
                case Button button:
                    into.Add(new ScreenLine { Text = "button: " + button.Text, Tap = () => ((IButtonController)button).SendClicked() });
                    return;
                case Image image:
                    if (tapped != null)
                        into.Add(new ScreenLine { Text = "image: " + SourceName(image.Source), Tap = tapped });
                    return;
                case Map map:
                    foreach (var pin in map.Pins)
                        into.Add(new ScreenLine { Text = $"pin: {pin.Label} ({pin.Address})", Tap = pin.SendMarkerClick });
                    return;
                case ListView list:
                    Rows(list, into);
                    return;
            }
            if (tapped != null)
            {
                var inner = new List<ScreenLine>();
                foreach (var child in ((IElementController)element).LogicalChildren)
                    Walk(child, inner);
                into.Add(new ScreenLine { Text = "tap: " + string.Join(" | ", inner.Select(l => l.Text)), Tap = tapped });
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, into);
        }

        void Rows(ListView list, List<ScreenLine> into)
        {
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                int index = i;
                var inner = new List<ScreenLine>();
                string text;
                if (cell is TextCell textCell)
                    text = string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                else
                {
                    Walk((cell as ViewCell)?.View, inner);
                    text = string.Join(" | ", inner.Where(l => l.Text.StartsWith("label: ")).Select(l => l.Text.Substring(7)));
                }
                into.Add(new ScreenLine { Text = "row: " + text, Tap = () => list.NotifyRowTapped(index, cell) });
                into.AddRange(inner.Where(l => l.Tap != null || l.Type != null || l.Toggle != null));
            }
        }

        /// <summary>
        /// The name an image was loaded by: a resource's name (kept by the loader that
        /// ImageSource.FromResource makes), a file's or an address.
        /// </summary>
        static string SourceName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case StreamImageSource stream: return CapturedName(stream.Stream, 3) ?? "stream";
                default: return "";
            }
        }

        static string CapturedName(Delegate loader, int depth)
        {
            if (loader?.Target == null || depth == 0)
                return null;
            foreach (var field in loader.Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var value = field.GetValue(loader.Target);
                var name = value as string ?? CapturedName(value as Delegate, depth - 1);
                if (name != null)
                    return name;
            }
            return null;
        }
    }
}
