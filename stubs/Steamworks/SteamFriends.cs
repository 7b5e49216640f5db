// Stands in for Steamworks.NET's SteamFriends, SteamUtils and SteamApps: user names, blank avatar images, the app id and the game language.
using System;

namespace Steamworks {
	public static class SteamFriends {
		/// <summary>The user's name, or "" for a user Steam does not know.</summary>
		public static string GetFriendPersonaName(CSteamID steamIDFriend) {
			SteamState.RequireInit();
			var user = SteamState.FindUser(steamIDFriend);
			return user != null ? user._name : "";
		}

		/// <summary>Image handle of the user's 64x64 avatar, or 0 when there is none.</summary>
		public static int GetMediumFriendAvatar(CSteamID steamIDFriend) {
			SteamState.RequireInit();
			var user = SteamState.FindUser(steamIDFriend);
			return user != null ? user._avatar : 0;
		}
	}

	public static class SteamUtils {
		public static AppId_t GetAppID() {
			SteamState.RequireInit();
			return new AppId_t(SteamState._appId);
		}

		public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight) {
			SteamState.RequireInit();
			var known = SteamState.FindUserByAvatar(iImage) != null;
			pnWidth = known ? (uint)SteamState.AVATAR_SIZE : 0;
			pnHeight = pnWidth;
			return known;
		}

		/// <summary>Fills pubDest with the image as RGBA bytes (avatars are blank: all zero); false if the image is unknown or does not fit.</summary>
		public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) {
			SteamState.RequireInit();
			var size = SteamState.AVATAR_SIZE * SteamState.AVATAR_SIZE * 4;
			if (SteamState.FindUserByAvatar(iImage) == null || pubDest == null || nDestBufferSize < size || pubDest.Length < size) {
				return false;
			}
			Array.Clear(pubDest, 0, size);
			return true;
		}
	}

	public static class SteamApps {
		/// <summary>The language Steam runs the game in, as Steam names it ("english", "german", ...).</summary>
		public static string GetCurrentGameLanguage() {
			SteamState.RequireInit();
			return SteamState._language;
		}
	}
}
