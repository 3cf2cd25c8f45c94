// The phone's screen as text: draws the popup on top or the shell's current page, and carries out
// `tap TEXT`, `type N TEXT` and `back` as a user's touches. No logic of the app lives here.
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

public class Screen
{
    readonly Application _app;
    /// <summary>
    /// Keyed by the data item itself, by reference, without keeping it alive. An item that appears
    /// again in ItemsSource gets the same view, so state such as typed text survives a redraw.
    /// </summary>
    readonly ConditionalWeakTable<object, View> _itemViews = new();
    /// <summary>
    /// Holds the inputs of the last draw in drawing order. `type N` uses entry N-1, so the numbers
    /// hold only for the screen just rendered.
    /// </summary>
    readonly List<View> _inputs = new();
    readonly List<(string Text, Action Tap)> _taps = new();
    /// <summary>
    /// Flyout and tab targets are kept apart from the page's own, so that Run can search the page's
    /// targets first.
    /// </summary>
    readonly List<(string Text, Action Tap)> _shellTaps = new();
    /// <summary>
    /// The page that last got SendAppearing. Render compares against it so that the disappearing
    /// and appearing calls are sent only when the shown page changes.
    /// </summary>
    Page _shown;

    public Screen(Application app)
    {
        _app = app;
        // Draws once at start so the first page gets its appearing call and begins loading; the
        // text from this draw is dropped.
        Render();
    }

    public string Render()
    {
        // Each draw rebuilds the inputs and tap targets, so they match the text this call returns.
        _inputs.Clear();
        _taps.Clear();
        _shellTaps.Clear();
        var text = new StringBuilder();
        // The newest popup covers everything. While one is open, the shell's flyout and tabs are
        // neither drawn nor tappable.
        var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
        Page page = popup;
        if (popup != null)
            text.AppendLine("[popup]");
        else if (_app.MainPage is Shell shell)
            page = DrawShell(shell, text);
        else
            page = _app.MainPage;
        if (page == null)
            return text.ToString();
        // For example, after a flyout item is tapped, the next Render finds a new page. It sends
        // SendDisappearing to the old page and SendAppearing to the new one, which runs the new
        // page's OnAppearing.
        if (page != _shown)
        {
            (_shown as IPageController)?.SendDisappearing();
            _shown = page;
            ((IPageController)page).SendAppearing();
        }
        if (!string.IsNullOrEmpty(page.Title))
            text.AppendLine("== " + page.Title + " ==");
        foreach (var item in page.ToolbarItems)
        {
            text.AppendLine("[toolbar: " + item.Text + "]");
            _taps.Add((item.Text, ((IMenuItemController)item).Activate));
        }
        Draw(page, text, "");
        return text.ToString();
    }

    Page DrawShell(Shell shell, StringBuilder text)
    {
        var controller = (IShellController)shell;
        // Flyout groups are flattened into one row. Each entry is either a shell item or a menu
        // item, which is why TitleOf handles both.
        var flyout = controller.GenerateFlyoutGrouping().SelectMany(group => group).ToList();
        text.AppendLine("Flyout: " + string.Join(" | ", flyout.Select(e => Mark(TitleOf(e), e == shell.CurrentItem))));
        foreach (var element in flyout)
            _shellTaps.Add((TitleOf(element), () => controller.OnFlyoutItemSelected(element)));
        var item = shell.CurrentItem;
        if (item.Items.Count > 1)
        {
            text.AppendLine("Tabs: " + string.Join(" | ", item.Items.Select(s => Mark(s.Title, s == item.CurrentItem))));
            foreach (var section in item.Items)
                _shellTaps.Add((section.Title, () => item.CurrentItem = section));
        }
        var current = item.CurrentItem;
        // A stack of more than one entry means a page has been pushed, so the top page is shown.
        // Otherwise the section's root content is created on first use.
        return current.Stack.Count > 1 ? current.Stack.Last() : ((IShellContentController)current.CurrentItem).GetOrCreateContent();
    }

    static string TitleOf(Element e) => e is BaseShellItem s ? s.Title : ((MenuItem)e).Text;

    static string Mark(string title, bool current) => current ? "*" + title + "*" : title;

    void Draw(Element element, StringBuilder text, string indent)
    {
        if (element is VisualElement visual && !visual.IsVisible)
            return;
        // Each line drawn inside a tappable view becomes its own tap target for the view's first
        // tap recognizer, and an image line is named by its source. For example, a view showing
        // Title and Image: a.png answers to both Title and a.png. Targets inside a nested tappable
        // view are added first, so they win when the text is the same.
        if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
        {
            var before = text.Length;
            DrawOwn(element, text, indent);
            var shown = text.ToString(before, text.Length - before);
            foreach (var line in shown.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                _taps.Add((line.StartsWith("Image: ") ? line.Substring(7) : line, () => tap.SendTapped(view)));
            return;
        }
        DrawOwn(element, text, indent);
    }

    void DrawOwn(Element element, StringBuilder text, string indent)
    {
        switch (element)
        {
            case Label label:
                var value = label.FormattedText?.ToString() ?? label.Text;
                if (!string.IsNullOrWhiteSpace(value))
                    text.AppendLine(indent + value.Trim());
                return;
            case Entry entry:
                // A password shows one star per character, and none when the text is null.
                Input(entry, entry.Placeholder, entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text, text, indent);
                return;
            case Editor editor:
                Input(editor, editor.Placeholder, editor.Text, text, indent);
                return;
            case DatePicker date:
                // Dates and times are shown in the same formats that `type` parses, so a shown
                // value can be typed back.
                Input(date, "Date", date.Date.ToString("yyyy-MM-dd"), text, indent);
                return;
            case TimePicker time:
                Input(time, "Time", time.Time.ToString(@"hh\:mm"), text, indent);
                return;
            case Button button:
                text.AppendLine(indent + "[" + button.Text + "]");
                _taps.Add((button.Text, ((IButtonController)button).SendClicked));
                return;
            case Image image:
                if (image.Source != null)
                    text.AppendLine(indent + "Image: " + SourceOf(image.Source));
                return;
            case ListView list:
                var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                for (var i = 0; i < cells.Count; i++)
                    DrawItem(cells[i] is ViewCell cell ? cell.View : null, text, indent);
                return;
            case ItemsView items:
                // The source is copied into a list before drawing; a null source draws no items.
                foreach (var item in items.ItemsSource?.Cast<object>().ToList() ?? new List<object>())
                    DrawItem(ItemView(items, item), text, indent);
                return;
        }
        // Any other element, such as a layout, is drawn through its logical children.
        foreach (var child in ((IElementController)element).LogicalChildren)
            Draw(child, text, indent);
    }

    void DrawItem(View view, StringBuilder text, string indent)
    {
        text.AppendLine(indent + "-");
        if (view != null)
            Draw(view, text, indent + "  ");
    }

    // The views of an item persist between draws, as a renderer keeps them.
    View ItemView(ItemsView items, object item)
    {
        if (_itemViews.TryGetValue(item, out var view))
            return view;
        // A selector picks the template for each item. The new view takes the item as its binding
        // context and the items view as its parent.
        var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
        view = (View)template.CreateContent();
        view.BindingContext = item;
        view.Parent = items;
        _itemViews.Add(item, view);
        return view;
    }

    void Input(View input, string label, string value, StringBuilder text, string indent)
    {
        _inputs.Add(input);
        text.AppendLine($"{indent}({_inputs.Count}) {label}: {value}");
    }

    static string SourceOf(ImageSource source) => source switch
    {
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri.ToString(),
        _ => source.ToString()
    };

    // Carries out one command on the screen as drawn now, then builds the screen it leads to, so that its
    // page starts loading; returns what went wrong, or an empty string.
    public string Do(string command)
    {
        // Rendering first rebuilds the targets from the current state, which posted work may have
        // changed since the last draw. Rendering after the command sends the next page its
        // appearing call.
        Render();
        var result = Run(command);
        Render();
        return result;
    }

    string Run(string command)
    {
        // Only the first space splits here. For example, `type 2 hello world` gives rest '2 hello
        // world', which then splits into input 2 and the text 'hello world'.
        var parts = command.Trim().Split(' ', 2);
        var rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "tap":
                // What the page shows comes before the shell's tabs and flyout items.
                var target = _taps.Concat(_shellTaps).FirstOrDefault(t => t.Text == rest);
                // When nothing matches, FirstOrDefault gives a default tuple whose Tap is null.
                if (target.Tap == null)
                    return "nothing to tap: " + rest;
                target.Tap();
                return "";
            case "type":
                var words = rest.Split(' ', 2);
                if (!int.TryParse(words[0], out var n) || n < 1 || n > _inputs.Count)
                    return "no input " + words[0];
                var value = words.Length > 1 ? words[1] : "";
                // Entry and Editor are both an InputView. A date or time must be given in the
                // format that is shown.
                switch (_inputs[n - 1])
                {
                    case InputView input: input.Text = value; break;
                    case DatePicker date: date.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture); break;
                    case TimePicker time: time.Time = TimeSpan.ParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture); break;
                }
                return "";
            case "back":
                // Back closes the top popup first; only when no popup is open does it pop the main
                // page's navigation stack. Neither call is awaited.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync();
                else
                    _app.MainPage?.Navigation.PopAsync();
                return "";
            default:
                return "unknown command: " + command;
        }
    }
}
