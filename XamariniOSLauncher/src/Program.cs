using System;
using System.Runtime.CompilerServices;
using Ixtarex;
using Ixtarex.Engine;


namespace XamariniOSLauncher{
        public class Program{

		/// <summary>
		/// The arguments of the command line, as the application reads them.
		/// </summary>
		static GameApplication.Arguments arguments;

		/// <summary>
		/// NoInlining keeps this constructor a separate, callable method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Program(){
		}

		/// <summary>
		/// Starts the program on the native engine, runs its frames until the engine stops
		/// (ENGINE_FRAMES, a signal, or the game), then ends it: 0 when it ran.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static int Main (string[] args){
			int result = Start(args);
			if (result != 0)
				return result;
			Run();
			End();
			return 0;
        }

		/// <summary>
		/// Reads the command line and starts the native engine, which calls OnStarted: the
		/// application, its game definition, the world and the first level. 0 when it started.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Start(string[] args){
			arguments = ApplicationArguments.Parse(new GameApplication.Arguments(), args);
			Log.Info("Launcher: starting the engine");
			return MainLoop.Start(args, MainLoop.ModeType.DotNetHostsNative, OnStarted);
		}

		[MonoTouch.MonoPInvokeCallback(typeof(MainLoop.OnStartedFunction))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		static int OnStarted(string argument){
			try {
				GameApplication application = new GameApplication(arguments);
				application.Initialize(null, null);
				application.LoadGameDefinition();

				Log.Info("Launcher: creating the world");
				World world = new World(arguments.Headless, true, arguments.Server);

				string level = arguments.Level ?? World.FIRST_LEVEL;
				Log.Info("Launcher: loading the level " + level);
				world.LoadLevel(level);
				Log.Info("Launcher: running the frames");
				return 0;
			}
			catch (Exception e) {
				Log.Fatal("Launcher: the program did not start: " + e);
				return 1;
			}
		}

		/// <summary>
		/// Turns the native main loop until it stops; each turn is one frame of the worlds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Run(){
			while (MainLoop.IsStarted)
				MainLoop.Loop();
		}

		/// <summary>
		/// Ends the native main loop, which disposes the application, its worlds and objects.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void End(){
			Log.Info("Launcher: ending");
			MainLoop.End();
			Log.Info("Launcher: ended");
		}
  }
}
