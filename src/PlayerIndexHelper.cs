public static class PlayerIndexHelper
{
	/// <summary>
	/// Any maps to 0, the same as the first player.
	/// </summary>
	public static int PlayerIndexToInt(this PlayerIndex playerIndex)
	{
		int result;
		if (playerIndex == PlayerIndex.Any)
		{
			result = 0;
		}
		else
		{
			result = (int)playerIndex - 1;
		}
		return result;
	}

	/// <summary>
	/// Inverse of PlayerIndexToInt for valid players: id 0 becomes the enum value 1.
	/// </summary>
	public static PlayerIndex IntToPlayerIndex(int playerId)
	{
		return (PlayerIndex)(playerId + 1);
	}
}
