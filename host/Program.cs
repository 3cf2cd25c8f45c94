// The start: plays the phone's head project. Initialises the platform stand-in, loads the app, then shows
// the screen as text after each command read from stdin (tap TEXT, type N TEXT, back) until EOF.
using Xamarin.Forms.Platform.Text;

TextPlatform.Init();
var screen = new Screen(new VELROREL.App());
TextPlatform.Settle();
Console.WriteLine(screen.Render());
for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
{
    Console.WriteLine("> " + line);
    Console.WriteLine(screen.Do(line));
    TextPlatform.Settle();
    Console.WriteLine(screen.Render());
}
