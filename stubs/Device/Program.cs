// Stands in for a phone with the app installed: `dotnet run --project stubs/Device -- [--data FOLDER]` boots the app
// (its files and preferences in FOLDER, else in a new temporary folder), runs its main loop, and reads commands from
// standard input, one a line, each once the app has settled after the one before (its main loop idle for 0.4 s,
// or 5 s at most; 3 s after a push, while its toast is up, and a look after it does not add to that):
//   screen            the activity on screen and its visible views: id, type, drawn text; then the notification
//                     shade, if it has any: a number, title and text for each, newest first
//   tap ID [X Y]      a tap at the centre of the view, or at X, Y within it (fractions of its width and height)
//   swipe ID TOWARD   a finger dragged across the view toward left, right, up or down
//   type ID TEXT      a tap on the text field, then TEXT typed on the keyboard
//   clear ID          a tap on the text field, its text all selected, then deleted
//   back              the back key
//   open URL          a link opened from another app (a VIEW intent to the launcher activity)
//   screenshot        a screenshot (see Phone.Screenshot): a PNG added to the media store's images
//   home              the home key: the app goes to the background
//   push K=V K=V ...  a push from the push service with these data fields (title=.. uri=.. user=.. id=.. type=..)
//   notification N    a tap on the shade's notification number N
//   quit              the end (so is the end of the input)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Device
{
    public static class Program
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(400);
        private static readonly TimeSpan Limit = TimeSpan.FromSeconds(5);

        private static readonly TimeSpan PushLimit = TimeSpan.FromSeconds(3);

        public static int Main(string[] args)
        {
            string data = null;

            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: Device [--data FOLDER]");
                    return 2;
                }
            }

            data = data ?? Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N"));
            Console.Error.WriteLine("data: " + data);

            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;

                while ((line = Console.In.ReadLine()) != null)
                {
                    commands.Add(line);
                }

                commands.Add("quit");
            }) { IsBackground = true }.Start();

            var phone = Phone.Boot(data);
            phone.OnCrash = ex => Console.Error.WriteLine("crash: " + ex);
            var idleSince = DateTime.UtcNow;
            var lastCommand = DateTime.UtcNow;
            var limit = Limit;

            while (true)
            {
                if (phone.RunOnce(TimeSpan.FromMilliseconds(10)))
                {
                    idleSince = DateTime.UtcNow;
                    if (limit == Limit || idleSince - lastCommand < limit)
                    {
                        continue;
                    }
                }

                var now = DateTime.UtcNow;

                if ((now - idleSince < Quiet && now - lastCommand < limit) || !commands.TryTake(out var command))
                {
                    continue;
                }

                if (!Run(phone, command.Trim()))
                {
                    return 0;
                }

                Console.Out.Flush();

                // A look after a push keeps the push's pacing, so a tap on the toast it found comes while the toast is up.
                if (command.Trim() != "screen" || limit != PushLimit)
                {
                    idleSince = lastCommand = DateTime.UtcNow;
                    limit = command.StartsWith("push ") ? PushLimit : Limit;
                }
            }
        }

        /// <summary>Runs one command; false for quit.</summary>
        private static bool Run(Phone phone, string command)
        {
            var parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length == 0)
            {
                return true;
            }

            var activity = phone.TopActivity;

            switch (parts[0])
            {
                case "quit":
                    return false;
                case "screen":
                    Console.Write(Screen.Dump(activity) + Screen.Shade(phone));
                    break;
                case "back":
                    phone.Back();
                    break;
                case "open" when parts.Length > 1:
                    phone.Open(command.Substring(command.IndexOf(parts[1], StringComparison.Ordinal)).Trim());
                    break;
                case "screenshot":
                    phone.Screenshot();
                    break;
                case "home":
                    phone.Home();
                    break;
                case "push" when parts.Length > 1:
                    phone.Push(Regex.Matches(command.Substring(4), @"(\w+)=(.*?)(?=\s+\w+=|$)").Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value.Trim())));
                    break;
                case "notification" when parts.Length == 2:
                    var shade = phone.Shade;

                    if (int.TryParse(parts[1], out var number) && number >= 0 && number < shade.Count)
                    {
                        phone.TapNotification(shade[number]);
                    }
                    else
                    {
                        Console.WriteLine("no notification " + parts[1] + " in the shade");
                    }

                    break;
                case "tap" when parts.Length == 2 || (parts.Length == 3 && parts[2].Split(' ').Length == 2):
                case "swipe" when parts.Length == 3:
                case "clear" when parts.Length == 2:
                case "type" when parts.Length == 3:
                    var view = Screen.Find(activity, parts[1]);

                    if (view == null)
                    {
                        Console.WriteLine("no view " + parts[1] + " on screen");
                    }
                    else if (parts[0] == "tap")
                    {
                        var at = parts.Length == 3 ? Array.ConvertAll(parts[2].Split(' '), float.Parse) : new[] { 0.5f, 0.5f };
                        Screen.Tap(phone, activity, view, at[0], at[1]);
                    }
                    else if (parts[0] == "swipe")
                    {
                        Screen.Swipe(phone, activity, view, parts[2]);
                    }
                    else if (!Screen.Type(phone, activity, view, parts[0] == "clear" ? "" : parts[2], parts[0] == "clear"))
                    {
                        Console.WriteLine("view " + parts[1] + " takes no text");
                    }

                    break;
                default:
                    Console.WriteLine("commands: screen | tap ID [X Y] | swipe ID TOWARD | type ID TEXT | clear ID | back | home | open URL | screenshot | push K=V ... | notification N | quit");
                    break;
            }

            return true;
        }
    }
}
