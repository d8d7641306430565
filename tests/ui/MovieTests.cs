using UnityEngine;
using Xunit;

namespace tests.uiparts
{
	[Collection("Engine")]
	public class MovieTests
	{
		// A script started on the app's script manager, with the movie installed as the download leaves it.
		static Scriptor Play(string script)
		{
			World.Reset();
			World.InstallCpk("mv_prologue.cpk");
			World.StartApp();
			Scriptor s = TSingleton<ScriptorMgr>.getInstance.createScriptor("movie");
			s.autoDestroy(false);
			Assert.True(s.setScript(script));
			s.start();
			return s;
		}

		static bool Done(Scriptor s) { return s.getValue("done") != null; }

		[Fact]
		public void MovieStartedByTheScriptReachesItsEnd()
		{
			Scriptor s = Play("MoviePlayer mov\nmov Play \"mv_prologue.cpk\"\nWait mov\nInt done = 1\n");
			World.Run(1f);
			MoviePlayer_forMana movie = TSingleton<MoviePlayer_forMana>.getInstance;
			Assert.True(movie.isPlaying());
			World.Run(1f);
			Assert.False(Done(s));						// the script waits while the movie plays
			World.RunUntil(() => Done(s), 3f);
			Assert.True(movie.isEnd());
			Assert.Null(movie.movie_player);			// its player and picture are let go
		}

		[Fact]
		public void StoppedOrMissingMoviesLetTheScriptGoOn()
		{
			Scriptor s = Play("MoviePlayer mov\nmov Play \"mv_prologue.cpk\"\nWait 1.5\nmov Stop\nWait mov\nInt done = 1\n");
			World.Run(1.9f);
			Assert.True(Done(s));						// before the movie's own end
			s = Play("MoviePlayer mov\nmov Play \"no_movie.cpk\"\nWait mov\nInt done = 1\n");
			World.Run(0.2f);
			Assert.True(Done(s));
			s = Play("MoviePlayer mov\nmov Play \"mv_opening.cpk\"\nWait mov\nInt done = 1\n");	// listed, not downloaded
			World.Run(0.2f);
			Assert.True(Done(s));
		}
	}
}
