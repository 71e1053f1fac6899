// The stand-in phone: it runs the app's real App on a main loop, does what a renderer does on
// navigation, prints the screen as text and takes taps and typing by element number.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Acr.UserDialogs;
using Mobile;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class Phone
    {
        readonly TextWriter screen;
        readonly MainLoop loop;
        NavigationPage navigation;
        Page shown;

        public Phone(TextWriter screen)
        {
            this.screen = TextWriter.Synchronized(screen);
            loop = new MainLoop(Console.Error);
            Dialogs = new Dialogs(this.screen);
        }

        public Dialogs Dialogs { get; }

        public App App { get; private set; }

        /// <summary>
        /// Sets up the platform, then creates the app and shows its main page.
        /// </summary>
        public void Start()
        {
            Device.PlatformServices = new PlatformServices(loop);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertyStore>();
            UserDialogs.Instance = Dialogs;
            loop.Invoke(() =>
            {
                App = new App();
                navigation = (NavigationPage)App.MainPage;
                navigation.Pushed += (sender, e) => ShowTop();
                navigation.Popped += (sender, e) => ShowTop();
                navigation.PoppedToRoot += (sender, e) => ShowTop();
                ShowTop();
            });
        }

        /// <summary>
        /// As a renderer does: the page that comes on top appears, the one it covers disappears.
        /// </summary>
        void ShowTop()
        {
            if (navigation.CurrentPage == shown) return;
            shown?.SendDisappearing();
            shown = navigation.CurrentPage;
            shown.SendAppearing();
        }

        /// <summary>
        /// Takes one line as the user types it: "n" taps element n, "n text" types the text into it,
        /// an empty line prints the screen again. A line typed while a confirm is open answers it.
        /// </summary>
        public void Input(string line)
        {
            if (Dialogs.Answer(line)) return;
            var match = Regex.Match(line.Trim(), @"^(\d+)(?: (.*))?$");
            if (line.Trim().Length > 0 && !match.Success)
            {
                screen.WriteLine("? type n to tap element n, n text to type into it, or nothing to see the screen");
                return;
            }
            if (match.Success)
            {
                Act(targets => int.Parse(match.Groups[1].Value) - 1, match.Groups[2].Success ? match.Groups[2].Value : null);
                WaitIdle(TimeSpan.FromSeconds(0.5));
            }
            screen.Write(Screen());
        }

        /// <summary>
        /// Taps the first element whose line on the screen holds the label.
        /// </summary>
        public void Tap(string label) => Type(label, null);

        /// <summary>
        /// Types the text into the first element whose line on the screen holds the label; no text
        /// taps it.
        /// </summary>
        public void Type(string label, string text) => Act(targets => targets.FindIndex(t => t.Line.Contains(label)), text);

        public string Screen() => loop.Invoke(() => Render().Text);

        public void WaitIdle(TimeSpan quiet) => loop.WaitIdle(quiet);

        /// <summary>
        /// Waits until the screen or a dialog shows the text; false after the timeout.
        /// </summary>
        public bool WaitFor(string text, double seconds = 10)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                lock (Dialogs.Shown)
                    if (Dialogs.Shown.Any(s => s.Contains(text))) return true;
                if (Screen().Contains(text)) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        void Act(Func<List<Target>, int> find, string text)
        {
            loop.Invoke(() =>
            {
                var targets = Render().Targets;
                var index = find(targets);
                if (index < 0 || index >= targets.Count)
                    screen.WriteLine("? no such element");
                else
                    targets[index].Act(text);
            });
        }

        class Target
        {
            public string Line;
            public Action<string> Act;
        }

        (string Text, List<Target> Targets) Render()
        {
            var text = new StringBuilder();
            var targets = new List<Target>();
            var page = navigation.CurrentPage;
            text.AppendLine($"=== {page.Title} ===");
            Walk(page, text, targets);
            return (text.ToString(), targets);
        }

        static void Walk(Element element, StringBuilder text, List<Target> targets)
        {
            void Add(string line, Action<string> act)
            {
                targets.Add(new Target { Line = line, Act = act });
                text.AppendLine($"[{targets.Count}] {line}");
            }

            if (element is VisualElement visual && !visual.IsVisible) return;
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text)) text.AppendLine(label.Text);
                    return;
                case Button button:
                    Add(button.Text, _ => ((IButtonController)button).SendClicked());
                    return;
                case SearchBar search:
                    Add($"{search.Placeholder}: {search.Text}", typed =>
                    {
                        if (typed == null) ((ISearchBarController)search).OnSearchButtonPressed();
                        else search.Text = typed;
                    });
                    return;
                case Entry entry:
                    var shownText = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    Add($"{entry.Placeholder}: {shownText}", typed => entry.Text = typed ?? entry.Text);
                    return;
                case Editor editor:
                    Add($"{editor.Placeholder}: {editor.Text}", typed => editor.Text = typed ?? editor.Text);
                    return;
                case Image image:
                    var taps = image.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    if (taps.Count > 0)
                        Add((image.Source as FileImageSource)?.File, _ => taps.ForEach(tap => tap.SendTapped(image)));
                    return;
                case ListView list:
                    for (var i = 0; i < list.TemplatedItems.Count; i++)
                    {
                        var row = i;
                        var cell = list.TemplatedItems[row];
                        Add(CellText(cell), _ => list.NotifyRowTapped(row, cell));
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, text, targets);
        }

        static string CellText(Cell cell)
        {
            if (cell is TextCell textCell) return textCell.Text;
            var view = ((ViewCell)cell).View;
            var line = string.Join(" | ", Labels(view).Where(l => l.IsVisible && !string.IsNullOrEmpty(l.Text))
                .Select(l => l.Text.Replace("\n", "\n    ")));
            return view.BackgroundColor == Color.Default ? line : $"{line} ({view.BackgroundColor.ToHex()})";
        }

        static IEnumerable<Label> Labels(Element element) =>
            element is Label label ? new[] { label } : ((IElementController)element).LogicalChildren.SelectMany(Labels);
    }
}
