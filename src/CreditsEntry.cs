/*
 * Serializable credits line: its text, header flag and platforms it shows on.
 */
using System;
using UnityEngine;

[Serializable]
public class CreditsEntry
{
    public string _text;
    public bool _isHeader;
    public RuntimePlatform[] _onlyShowOn;
}
