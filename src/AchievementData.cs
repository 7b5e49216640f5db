/*
 * Asset holding an achievement's key, image, hidden flag and progress stat with its maximum value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Achievement Data", menuName = "Achievements/Achievement Data")]
public class AchievementData : ScriptableObject
{
    public string _key;
    public Sprite _image;
    public bool _hidden;

    [Header("Progress stat")]
    public string _progressStat;
    public int _statMaxValue;
}
