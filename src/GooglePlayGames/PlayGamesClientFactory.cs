/*
 * Returns a DummyClient inside the editor and, on devices, a NativeClient wrapping an
 * AndroidClient, built from the given configuration.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;
using Logger = GooglePlayGames.OurUtils.Logger;

namespace GooglePlayGames
{
	internal class PlayGamesClientFactory
	{
		internal static IPlayGamesClient GetPlatformPlayGamesClient(PlayGamesClientConfiguration config)
		{
            if (Application.isEditor)
			{
				//dummy
				Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
				return new DummyClient();
			}
			Logger.d("Creating Android IPlayGamesClient Client");
			return  new GooglePlayGames.Native.NativeClient(config, new GooglePlayGames.Android.AndroidClient());
		}
	}
}
