using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace M2AF.Tests
{
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// Runs one App as Program.Main does, on a thread of its own under Xvfb, with virtual
    /// controllers on PlayerIndex.One and Two. The Guide's terminal reads a queue of answers and
    /// its output is kept. Steps run on the game thread, between frames.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly string Folder = Directory.CreateTempSubdirectory("m2af-tests").FullName;
        public string SaveFolder { get { return Path.Combine(Folder, "save"); } }
        public string Container { get { return Path.Combine(SaveFolder, "M2AF - Groups"); } }
        public readonly string Profile = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "profile.txt"));
        internal App App;

        readonly Thread thread;
        readonly ConcurrentQueue<Action> steps = new ConcurrentQueue<Action>();
        readonly ConcurrentQueue<Func<string>> answers = new ConcurrentQueue<Func<string>>();
        readonly StringWriter output = new StringWriter();
        int frame;
        IntPtr[] pads;

        public GameFixture()
        {
            Environment.SetEnvironmentVariable("M2AF_PROFILE", Path.Combine(Folder, "profile.txt"));
            Environment.SetEnvironmentVariable("M2AF_STORAGE", SaveFolder);
            Console.SetIn(new Answers(answers));
            Console.SetOut(output);
            thread = new Thread(() =>
            {
                using (App game = new App())
                {
                    App = game;
                    game.Components.Add(new Driver(this, game));
                    game.Run();
                }
            });
            thread.Start();
            Until(() => GamePad.GetState(PlayerIndex.Two).IsConnected);
        }

        public void Dispose()
        {
            if (thread.IsAlive)
                Do(() => App.Exit());
            thread.Join(TimeSpan.FromSeconds(10));
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// The game ran the steps of the exit tests in this process; 0 when it then ended by
        /// itself.
        /// </summary>
        public static int Main(string[] args)
        {
            GameFixture game = new GameFixture();
            try
            {
                if (args[0] == "exit")
                {
                    game.SignIn();
                    game.Press(Buttons.DPadDown);
                    game.Type("exit");
                }
                else
                    game.Press(Buttons.Back);
            }
            catch (Exception)
            {
                // The steps stop where the game ends.
            }
            int code = game.thread.Join(TimeSpan.FromSeconds(20)) ? 0 : 1;
            Directory.Delete(game.Folder, true);
            return code;
        }

        /// <summary>
        /// Runs Main's steps in a process of its own, since a process runs one App; its exit code.
        /// </summary>
        public static int RunAlone(string steps)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(GameFixture).Assembly.Location + "\" " + steps);
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        #region The game thread
        /// <summary>
        /// Runs the steps in its Update; counts frames in its Draw, since one Draw follows the
        /// controller's state being read afresh, and several Updates may not.
        /// </summary>
        class Driver : DrawableGameComponent
        {
            GameFixture fixture;

            public Driver(GameFixture fixture, Game game) : base(game)
            {
                this.fixture = fixture;
            }

            public override void Update(GameTime gameTime)
            {
                if (fixture.pads == null)
                    fixture.pads = new[] { Sdl.SDL_JoystickOpen(Sdl.SDL_JoystickAttachVirtual(1, 6, 15, 0)), Sdl.SDL_JoystickOpen(Sdl.SDL_JoystickAttachVirtual(1, 6, 15, 0)) };
                Action step;
                while (fixture.steps.TryDequeue(out step))
                    step();
            }

            public override void Draw(GameTime gameTime)
            {
                Interlocked.Increment(ref fixture.frame);
            }
        }

        public T Get<T>(Func<T> f)
        {
            T result = default(T);
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            steps.Enqueue(() =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done.Wait(20))
                Assert.True(thread.IsAlive && DateTime.Now < end, "The game has ended or stopped.");
            if (error != null)
                throw new Exception("Step failed on the game thread", error);
            return result;
        }

        public void Do(Action a)
        {
            Get(() => { a(); return 0; });
        }

        public void Frames(int n)
        {
            int end = Volatile.Read(ref frame) + n;
            while (Volatile.Read(ref frame) < end)
            {
                Assert.True(thread.IsAlive, "The game has ended.");
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Checks the condition once a frame, for 20 seconds at most.
        /// </summary>
        public void Until(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Get(condition))
                Assert.True(DateTime.Now < end, "Timed out waiting for the game.");
        }
        #endregion

        #region The controller
        static readonly Buttons[] sdlButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start, Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        /// <summary>
        /// Button, or stick direction or trigger as SDL's axis and value, held down or let go, on
        /// controller One or, with player 1, Two.
        /// </summary>
        public void Hold(Buttons b, bool down, int player = 0)
        {
            IntPtr pad = pads[player];
            int button = Array.IndexOf(sdlButtons, b);
            Do(() =>
            {
                if (button >= 0)
                    Sdl.SDL_JoystickSetVirtualButton(pad, button, (byte)(down ? 1 : 0));
                else
                {
                    int axis = b == Buttons.LeftThumbstickLeft || b == Buttons.LeftThumbstickRight ? 0 : b == Buttons.LeftThumbstickUp || b == Buttons.LeftThumbstickDown ? 1 : b == Buttons.RightThumbstickUp || b == Buttons.RightThumbstickDown ? 3 : b == Buttons.LeftTrigger ? 4 : 5;
                    int sign = b == Buttons.LeftThumbstickLeft || b == Buttons.LeftThumbstickUp || b == Buttons.RightThumbstickUp ? -1 : 1;
                    // A trigger at rest is SDL's lowest value, a stick's is 0.
                    Sdl.SDL_JoystickSetVirtualAxis(pad, axis, (short)(down ? sign * 32767 : axis >= 4 ? short.MinValue : 0));
                }
            });
            Frames(2);
        }

        public void Press(params Buttons[] buttons)
        {
            foreach (Buttons b in buttons)
            {
                Hold(b, true);
                Hold(b, false);
            }
        }

        static class Sdl
        {
            /// <summary>
            /// The SDL that MonoGame loaded: a second copy would never see this pad.
            /// </summary>
            static Sdl()
            {
                NativeLibrary.SetDllImportResolver(typeof(Sdl).Assembly, (name, assembly, path) =>
                    NativeLibrary.Load(File.ReadLines("/proc/self/maps").Where(l => l.Contains("libSDL2")).Select(l => l.Substring(l.IndexOf('/'))).First()));
            }

            [DllImport("SDL2")]
            public static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
            [DllImport("SDL2")]
            public static extern IntPtr SDL_JoystickOpen(int deviceIndex);
            [DllImport("SDL2")]
            public static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
            [DllImport("SDL2")]
            public static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
            [DllImport("SDL2")]
            public static extern void SDL_JoystickUpdate();
        }
        #endregion

        #region The terminal
        class Answers : TextReader
        {
            ConcurrentQueue<Func<string>> lines;

            public Answers(ConcurrentQueue<Func<string>> lines)
            {
                this.lines = lines;
            }

            public override string ReadLine()
            {
                Func<string> line;
                return lines.TryDequeue(out line) ? line() : null;
            }
        }

        /// <summary>
        /// Lines for the Guide's next dialogs; a dialog with none left is dismissed.
        /// </summary>
        public void Answer(params string[] lines)
        {
            foreach (string line in lines)
                answers.Enqueue(() => line);
        }

        /// <summary>
        /// The next dialog's line, typed once the player has let go of the button, as at a
        /// terminal; SDL takes the pad's new state at once, so the rest of the frame sees it.
        /// </summary>
        public void AnswerAfterLettingGo(Buttons b, string line)
        {
            answers.Enqueue(() =>
            {
                Sdl.SDL_JoystickSetVirtualButton(pads[0], Array.IndexOf(sdlButtons, b), 0);
                Sdl.SDL_JoystickUpdate();
                return line;
            });
        }

        /// <summary>
        /// What the game wrote since the last call.
        /// </summary>
        public string Output()
        {
            lock (output)
            {
                string s = output.ToString();
                output.GetStringBuilder().Clear();
                return s;
            }
        }
        #endregion

        #region The player
        internal Component Focused { get { return Get(() => Field<Component>(App, "focusedComponent")); } }
        internal Tabs Tabs { get { return Part<Tabs>("tabs"); } }

        /// <summary>
        /// One of the App's components, by the name after "component_".
        /// </summary>
        internal T Part<T>(string name)
        {
            return Field<T>(App, "component_" + name);
        }

        /// <summary>
        /// Back to the start screen, then A with the stand-in's profile and a save folder of its own,
        /// until loading ends on the M2AF tab, the Guide's dialogs on the way answered as given.
        /// Full version unless trial is asked for.
        /// </summary>
        public void SignIn(bool trial = false, bool keepSave = false, params string[] dialogs)
        {
            SignOut();
            File.WriteAllText(Path.Combine(Folder, "profile.txt"), Profile);
            if (!keepSave && Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
            Guide.SimulateTrialMode = trial;
            Answer(dialogs);
            Output();
            Press(Buttons.A);
            Until(() => GameHelper.User != null && !GameHelper.IsLoading && !GameHelper.IsSaving);
        }

        public void SignOut()
        {
            while (Get(() => GameHelper.User != null && Field<Component>(App, "focusedComponent").isLocked))
                Press(Buttons.B);
            if (Get(() => GameHelper.User != null))
                Press(Buttons.Back);
            Until(() => GameHelper.User == null && !GameHelper.IsSaving);
            Guide.SimulateTrialMode = true;
            while (answers.TryDequeue(out _)) ;
        }

        /// <summary>
        /// A on the focused message field, and the text typed in the keyboard dialog.
        /// </summary>
        public void Type(string text)
        {
            Answer(text);
            Press(Buttons.A);
        }

        /// <summary>
        /// Signs out and leaves a save of these files: name, then content, in turn.
        /// </summary>
        public void Seed(params string[] files)
        {
            SignOut();
            if (Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
            for (int i = 0; i < files.Length; i += 2)
            {
                string path = Path.Combine(Container, files[i].Replace('\\', '/'));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, files[i + 1]);
            }
        }

        internal string Message()
        {
            return Get(() => App.message.GetMessage());
        }

        internal string[] GroupNames()
        {
            return Get(() => App.component_Groups_groupList.Groups.Select(g => g.Group.GroupName).ToArray());
        }

        /// <summary>
        /// Group lists still drawn on the background or given saves and loads, beside those of the
        /// groups that the group list holds.
        /// </summary>
        internal int StrayGroupLists()
        {
            return Get(() =>
            {
                GroupList list = App.component_Groups_groupList;
                List<object> own = list.Groups.Concat<object>(Field<IEnumerable>(list, "groupEditlists").Cast<object>()).ToList();
                return ViewHelper.backgroundDrawingComponents.Concat<object>(Static<List<IStorageClient>>(typeof(GameHelper), "observers"))
                    .Count(c => (c is GroupFriendList || c is GroupEditList) && !own.Contains(c));
            });
        }

        /// <summary>
        /// Until a track plays in its first seconds. MonoGame 3.8.3's OggStreamer keeps one "finish
        /// pending" flag for all songs: a song stopped in its last second, once decoded to its end,
        /// leaves it set, and the next song then ends after half a second. So tests stop the music
        /// only early in a track.
        /// </summary>
        public void TrackStarted()
        {
            Until(() => MediaPlayer.State == MediaState.Playing && !Static<bool>(typeof(MusicController), "MusicStartIsRequested") && MediaPlayer.PlayPosition.TotalSeconds < 4);
        }

        public void SaveDone()
        {
            Until(() => !GameHelper.IsSaving);
        }

        public string ReadSave(string name)
        {
            return File.ReadAllText(Path.Combine(Container, name));
        }
        #endregion

        #region Reading the game's own state
        public static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        public static T Static<T>(Type type, string name)
        {
            return (T)type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        /// <summary>
        /// The texts that a Button draws.
        /// </summary>
        internal List<string> Texts(Button button)
        {
            return Get(() => Field<IEnumerable>(button, "text").Cast<object>().Select(t => Field<string>(t, "text")).ToList());
        }
        #endregion
    }
}
