/*
 * Replaces the goal and secret goal placeholders in a spawned stage with the prefabs
 * StageController holds, once in Start.
 */
using UnityEngine;

public class InstantiatedStage : MonoBehaviour
{
    public PlayerIndex _playerIndex;
    public Vector3 _basePosition;

    private void Start()
    {
        ReplaceGoal("Goal", StageController._controller._newGoalPrefab);
        ReplaceGoal("Secret Goal", StageController._controller._newSecretGoalPrefab);
    }

    /// <summary>
    /// The first tagged object marks its parent as the placeholder; the new goal goes under the
    /// placeholder's parent at the same world pose, then the placeholder is destroyed. Without a
    /// tagged object nothing changes.
    /// </summary>
    private void ReplaceGoal(string goalTag, Goal newGoalPrefab)
    {
        Transform goalPlaceholder = null;
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            if (t.CompareTag(goalTag))
            {
                goalPlaceholder = t.parent;
                break;
            }
        }

        if (goalPlaceholder == null)
        {
            return;
        }

        Transform newGoalTransform = Instantiate(newGoalPrefab, goalPlaceholder.parent).transform;
        newGoalTransform.position = goalPlaceholder.position;
        newGoalTransform.rotation = goalPlaceholder.rotation;

        Destroy(goalPlaceholder.gameObject);
    }
}
