/*
 * Plain holder for one leaderboard row's rank, name, score and avatar.
 */
using UnityEngine;

public class LeaderboardEntry
{
    public Texture2D _avatar;
    public int _rank;
    public string _name;
    public int _score;
}
