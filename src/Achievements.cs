/*
 * Keeps the saved achievement state as plain public fields: one unlock flag per achievement and
 * integer counters for fallouts and for gold and platinum medal tallies. It is Serializable and
 * implements ISavable, so the whole object goes through whatever save code handles ISavable types.
 * No code in this class sets or reads any field, and no flag is tied to a counter here, so every
 * change of state comes from callers.
 */
using System;
using UnityEngine;

[Serializable]
public class Achievements : ISavable
{
	/// <summary>
	/// Every flag starts false and changes only when outside code sets it.
	/// </summary>
	public bool ACH_CLEAR_NOVICE;

	public bool ACH_CLEAR_INTERMEDIATE;

	public bool ACH_CLEAR_EXPERT;

	public bool ACH_CLEAR_CHAMPION;

	public bool ACH_CLEAR_W1;

	public bool ACH_CLEAR_W2;

	public bool ACH_CLEAR_W3;

	public bool ACH_CLEAR_W4;

	public bool ACH_CLEAR_W5;

	public bool ACH_CLEAR_W6;

	public bool ACH_CLEAR_W7;

	public bool ACH_CLEAR_W8;

	public bool ACH_CLEAR_W9;

	public bool ACH_CLEAR_W10;

	public bool ACH_CLEAR_W11;

	public bool ACH_CLEAR_NOVICE_ENCORE;

	public bool ACH_CLEAR_INTERMEDIATE_ENCORE;

	public bool ACH_CLEAR_EXPERT_ENCORE;

	public bool ACH_CLEAR_CHAMPION_ENCORE;

	public bool ACH_FALLOUT_1000_TIMES;

	public bool ACH_FALLOUT_10000_TIMES;

	public bool ACH_PLATINUM;

	public bool ACH_ALL_PLATINUM;

	public bool ACH_WARP_GOAL;

	public bool ACH_SKIP;

	public bool ACH_FALLOUT_76000_TIMES;

	public bool ACH_CLEAR_SECRET_SPY;

	public bool ACH_CLEAR_DEEP_SEA;

	public bool ACH_CLEAR_CHERRY_SKY;

	public bool ACH_CLEAR_W12;

	public bool ACH_CLEAR_W13;

	public bool ACH_CLEAR_W14;

	public bool ACH_CLEAR_SECRET_SPY_ENCORE;

	public bool ACH_CLEAR_DEEP_SEA_ENCORE;

	public bool ACH_CLEAR_CHERRY_SKY_ENCORE;

	public bool ACH_ALL_PLATINUM_DLC;

	public bool ACH_CHEESED_PLATINUM;

	public bool ACH_CLEAR_SUNFLOWER_FIELDS;

	public bool ACH_CLEAR_W15;

	public bool ACH_CLEAR_W16;

	public bool ACH_CLEAR_W17;

	public bool ACH_CLEAR_W18;

	public bool ACH_CLEAR_SUNFLOWER_FIELDS_ENCORE;

	public bool ACH_ALL_PLATINUM_EXTRA;

	public bool ACH_ALL_PLATINUM_DELUXE;

	/// <summary>
	/// Counters start at zero. They are signed 32-bit ints, so a count past int.MaxValue would wrap
	/// to a negative value.
	/// </summary>
	public int Fallouts;

	public int W1GoldMedals;

	public int W2GoldMedals;

	public int W3GoldMedals;

	public int W4GoldMedals;

	public int W5GoldMedals;

	public int W6GoldMedals;

	public int W7GoldMedals;

	public int W8GoldMedals;

	public int W9GoldMedals;

	public int W10GoldMedals;

	public int W11GoldMedals;

	public int PlatinumMedals;

	public int W12GoldMedals;

	public int W13GoldMedals;

	public int W14GoldMedals;

	public int DLCPlatinumMedals;

	public int W15GoldMedals;

	public int W16GoldMedals;

	public int W17GoldMedals;

	public int W18GoldMedals;

	public int ExtraPlatinumMedals;

	public int DeluxePlatinumMedals;

	/// <summary>
	/// The body is empty, so the ISavable update hook leaves loaded values exactly as read. Unlike
	/// GameData, this class has no arrays to resize after a load.
	/// </summary>
	public void UpdateData()
	{
	}
}
