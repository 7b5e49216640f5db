/*
 * Finds the _achievements entry whose _key equals an AchievementId's name, or null if there is
 * none; each Awake overwrites _helper.
 */
using UnityEngine;
using System.Linq;

public class AchievementHelper : MonoBehaviour
{
    public static AchievementHelper _helper;
    public AchievementData[] _achievements;

    private void Awake()
    {
        _helper = this;

        DontDestroyOnLoad(this);
    }

    public AchievementData GetAchievement(AchievementId achievementId)
    {
        return _achievements.FirstOrDefault(o => o._key == achievementId.ToString());
    }
}
