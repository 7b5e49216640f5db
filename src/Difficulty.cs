/*
 * Asset describing a difficulty by name, abbreviation and color.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Difficulty", menuName = "Difficulty")]
public class Difficulty : ScriptableObject
{
    public string _name;
    public string _abbreviation;
    public Color _color;
}
