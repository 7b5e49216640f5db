/*
 * Asset holding the Coco sprites for winning and losing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Coco Art", menuName = "Coco Art")]
public class CocoArt : ScriptableObject
{
    public Sprite _cocoWin;
    public Sprite _cocoLose;
}
